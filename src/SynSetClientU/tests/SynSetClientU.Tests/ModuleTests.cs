/*
 * Drives Module1's start-up and shutdown directly rather than through a run of the host program.
 * The exit-handler tests first reset the module with Restart, register handlers through _atexit_m
 * that append to the shared Calls list, then end the default domain and check which calls were
 * recorded and in what order. The other tests check that a failing start step surfaces as a
 * ModuleLoadException carrying its cause, and how IsUNCPath treats leading backslashes.
 */
using System.Collections.Generic;
using AcSettingSync;
using Xunit;

namespace SynSetClientU.Tests
{
    public unsafe class ModuleTests
    {
        /// <summary>
        /// Static and shared by every test in the class. It is only sound because Session.cs turns
        /// off parallel test runs for the whole assembly, and because Restart clears it.
        /// </summary>
        private static readonly List<string> Calls = new List<string>();

        private static void First() => Calls.Add("first");

        private static void Next() => Calls.Add("next");

        private static void Last() => Calls.Add("last");

        /// <summary>Ends the default domain as the last domain's unload does, and starts the module again.</summary>
        private static void Restart()
        {
            Module1.DefaultDomainUninitialize();
            // Ending the default domain is expected to leave the module needing native
            // initialization again; the Initialize below must clear that flag, as the second
            // assertion checks.
            Assert.True(Module1.NeedsNativeInitialization());
            AcSettingSync.d.LanguageSupport support;
            Module1.LanguageSupportConstruct(&support);
            Module1.Initialize(&support);
            Module1.LanguageSupportDestruct(&support);
            Assert.False(Module1.NeedsNativeInitialization());
            // The uninitialize above runs any handlers still registered, which append to Calls, so
            // the list is emptied only after it and the test sees only its own calls.
            Calls.Clear();
        }

        [Fact]
        public void ExitHandlersRunOnceAtTheEndLastRegisteredFirst()
        {
            Restart();
            // Runs the program once with no commands, so the host closes it at its first tick; the
            // test expects this to leave a manager proxy behind for the uninitialize to release.
            new Session().Run();
            Module1._atexit_m(&First);
            Module1._atexit_m(&Last);
            Assert.True(Module1.ManagerProxy != null);
            Module1.DefaultDomainUninitialize();
            // A second uninitialize must not run the handlers again: Calls still holds exactly two
            // entries afterwards.
            Module1.DefaultDomainUninitialize();
            // Handlers run in reverse order of registration: Last was registered second, so "last"
            // comes first.
            Assert.Equal(new[] { "last", "first" }, Calls);
            Assert.True(Module1.ManagerProxy == null && Module1.Provider == null);
        }

        [Fact]
        public void ExitListGrowsPastItsFirstSize()
        {
            Restart();
            Module1._atexit_m(&First);
            // With First, 40 Next and Last, 42 handlers are registered. Each registration must
            // return 0, and running them gives Calls[0] "last" and Calls[41] "first".
            for (int index = 0; index < 40; index++)
            {
                Assert.Equal(0, Module1._atexit_m(&Next));
            }
            Module1._atexit_m(&Last);
            Module1.DefaultDomainUninitialize();
            Assert.Equal(42, Calls.Count);
            Assert.Equal("last", Calls[0]);
            Assert.Equal("first", Calls[41]);
        }

        [Fact]
        public void FailedStartStepThrowsModuleLoadExceptionWithTheCause()
        {
            // Creates a GCHandle inside another application domain and keeps its pointer there as
            // domain data.
            var other = System.AppDomain.CreateDomain("other", null, System.AppDomain.CurrentDomain.SetupInformation);
            other.DoCallBack(() => System.AppDomain.CurrentDomain.SetData("lock", System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new object()))));
            void* lockHandle = Module1.LockHandle;
            // Swaps that foreign handle in as the module's lock handle, so Initialize's start step
            // is expected to fail with an ArgumentException.
            Module1.LockHandle = ((System.IntPtr)other.GetData("lock")).ToPointer();
            AcSettingSync.d.LanguageSupport* support = Module1.LanguageSupportConstruct((AcSettingSync.d.LanguageSupport*)System.Runtime.InteropServices.Marshal.AllocHGlobal(8));
            var exception = Record.Exception(() => Module1.Initialize(support));
            // The original handle is put back before any assertion, so a failing assertion cannot
            // leave the foreign handle in place for later tests.
            Module1.LockHandle = lockHandle;
            Module1.LanguageSupportDestruct(support);
            Assert.IsAssignableFrom<AcSettingSync.d.ModuleLoadException>(exception);
            Assert.IsType<System.ArgumentException>(exception.InnerException);
        }

        [Fact]
        public void OnlyTwoLeadingBackslashesMakeANetworkPath()
        {
            // Pins both literals for char* use: one leading backslash is only a rooted path, while
            // two make a network path.
            fixed (char* rooted = @"\Support\acad.cuix", network = @"\\server\share")
            {
                Assert.False(Module1.IsUNCPath(rooted));
                Assert.True(Module1.IsUNCPath(network));
            }
        }
    }
}
