/*
 * Declares empty value types that serve only as pointer targets, plus the enums Module1 passes and
 * a module-unload helper. Explicit sizes appear only where Module1 declares a record by value or
 * steps through one by element. CStringT's 4 bytes account for the 4-byte spacing of the
 * synchronizer's strings and a source's path at offset 4. CFileStatus's 32 bytes cover the fields
 * read at 8 and 24, and AcString's 8 bytes are the element step in AcStringArrayInsertAt.
 */
#pragma warning disable 1591

// The native types that Module1 points at. Objects of the program and of the outside
// libraries are opaque: Module1 reaches their fields by pointer offsets.

namespace AcSettingSync
{
    internal struct AcDataSettingSynchronizer { }
    internal struct AcDataSyncFileInfo { }
    internal struct AcDataSyncFileInfoImp { }
    internal struct AcDataSyncFileSetting { }
    internal struct AcDataSyncFileSettingImp { }
    internal struct AcDataSyncFileSource { }
    internal struct AcDataSyncItemSetting { }
    internal struct AcDataSyncItemSettingImp { }
    internal struct AcDataSynchronizer { }
    internal struct AcDataSyncSetting { }
    internal struct AcDataSyncSettingImp { }
    internal struct AcDataSyncSource { }
    internal struct AcDataSyncSourceImp { }
    /// <summary>
    /// Size 8 makes pointer arithmetic on AcString* step 8 bytes, matching the grownCapacity * 8
    /// allocation in AcStringArrayInsertAt.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct AcString { }
    internal struct AcWebServicesUIObserver { }
    internal struct AdDataSyncProvider { }
    internal struct AdString { }
    internal struct AFX_MSGMAP { }
    internal struct CAcSettingSyncApp { }
    internal struct CAdUiPathname { }
    internal struct CAdUiRegistryAccess { }
    internal struct CAdUiRegistryDeleteAccess { }
    internal struct CAdUiRegistryWriteAccess { }
    internal struct CAdUiVolumeDescriptor { }
    internal struct CArchive { }
    internal struct CDataExchange { }
    internal struct CDataSyncCommWnd { }
    internal struct CFile { }
    internal struct CFileException { }
    /// <summary>
    /// 32 bytes of stack space per status record. GetModifier and CopyNewerFile read 8-byte fields
    /// at offsets 8 and 24, both inside it.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
    internal struct CFileStatus { }
    internal struct CFrameWnd { }
    internal struct ReactorArray { }
    internal struct CRuntimeClass { }
    internal struct CStdioFile { }
    internal struct CStringArray { }
    internal struct CustomDataSyncProvider { }
    internal struct CWinApp { }
    internal struct CWnd { }
    internal struct DataSyncController { }
    internal struct DataSyncError { }
    internal struct DataSyncManagerProxy { }
    internal struct DataSyncProviderReactor { }
    internal struct ItemSettingArray { }
    internal struct AcStringArray { }
    internal struct SourceArray { }
    internal struct PointerArray { }
    internal struct SynchronizerArray { }
    internal struct FileSourceArray { }
    internal struct fq { }
    internal struct HINSTANCE__ { }
    internal struct HKEY__ { }
    internal struct HWND__ { }
    internal struct IAcDataSyncItemSource { }
    internal struct IAcDataSyncProvider { }
    internal struct IUnknown { }
    internal struct QString { }
    internal struct SyncEventHandler { }
    internal struct tagCREATESTRUCTW { }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    internal struct tagMSG { }
    internal struct _ACL { }
    internal struct _EXCEPTION_POINTERS { }
    internal struct _FILETIME { }
    internal struct _GUID { }
    internal struct _RTL_CRITICAL_SECTION { }
    internal struct _s__ThrowInfo { }
    internal struct _SECURITY_ATTRIBUTES { }
    internal struct _ULARGE_INTEGER { }

    internal unsafe delegate int WNDPROC(HWND__* hWnd, uint message, uint wParam, int lParam);

    internal unsafe delegate void ObserverFunction(AcWebServicesUIObserver* observer);

    internal enum __enative_startup_state
    {
        __uninitialized,
        __initializing,
        __initialized
    }

    internal static class AcDataSync
    {
        /// <summary>
        /// TransferItems picks its folders by comparing only with Upload, so any value other than
        /// Upload copies from storage into the user folder.
        /// </summary>
        internal enum TransferType
        {
            Upload,
            Download
        }

        internal enum SyncStatus
        {
            Unknown,
            UpToDate,
            Syncing,
            Error
        }

        internal enum DataSyncEvent
        {
            None
        }
    }

    internal struct AcDataSyncProviderReactor
    {
        /// <summary>
        /// OnProviderEvent tests only LoggedIn; LoggedOut, like any other value, empties the
        /// storage folder.
        /// </summary>
        internal enum SyncProviderEvent
        {
            LoggedIn,
            LoggedOut
        }
    }

    internal struct DataSyncLog
    {
        /// <summary>
        /// LogWriteEvent writes the member's name into each log line, so renaming a member changes
        /// the log text.
        /// </summary>
        internal enum EventType
        {
            SyncStarted,
            SyncFinished
        }
    }

    internal static class AcUdSpecialFolder
    {
        internal enum Folders
        {
            Roaming
        }
    }

    internal static class AcVarLib
    {
        internal enum DataSyncFolderType
        {
            Local
        }
    }

    internal struct AcUtCacheService
    {
        internal struct ValUnion
        {
            internal long Value;
        }
    }

    namespace ATL
    {
        /// <summary>
        /// One 4-byte handle. This is why the synchronizer's strings sit 4 bytes apart and a
        /// source's path string starts at offset 4.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
        internal struct CStringT { }
        /// <summary>
        /// The same size as CStringT, which lets Module1 cast between the two pointer types when it
        /// reads a string's characters.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
        internal struct CSimpleStringT { }
        internal struct CRegKey { }
        internal struct IAtlStringMgr { }
    }

    namespace Autodesk.SyncServices
    {
        internal struct SyncManager { }
        internal struct SyncService { }

        internal static class Global
        {
            internal enum SynchronizationStatus
            {
                Unknown,
                UpToDate,
                Syncing,
                Error
            }
        }
    }

    namespace Autodesk.WebServices
    {
        internal struct WebServicesManager { }
        internal struct WebServicesConfiguration { }

        internal enum Server
        {
            Production
        }
    }

    namespace Autodesk.WebServicesUI
    {
        internal struct WebServicesUIManager { }
        internal struct IWebServicesUIObserver { }
    }

    namespace std
    {
        internal struct exception { }
        internal struct bb { }
        internal struct bc { }
        internal struct bf { internal struct _Node { } }
        internal struct bg { }
        internal struct co { }
        internal struct cp { }
        internal struct cq { }
        internal struct cr { }
        internal struct cs { }
        internal struct ct { }
        internal struct cu { }
        internal struct cv { }
        internal struct cw { }
        internal struct cx { }
        internal struct cy { }
        internal struct cz { }
        internal struct da { }
        internal struct db { }
        internal struct dc { }
        internal struct dd { }
        internal struct de { internal struct _Node { } }
        internal struct df { }
        internal struct dg { }
        internal struct dh { }
        internal struct di { internal struct _Node { } }
        internal struct dj { }
        internal struct dk { }
        internal struct dl { }
    }

    namespace d
    {
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
        internal struct LanguageSupport { }

        internal static class Progress
        {
            internal enum State
            {
                NotStarted,
                Started,
                Completed
            }
        }

        internal sealed class ThisModule { }

        internal class ModuleLoadException : System.Exception
        {
            internal ModuleLoadException(string message) : base(message) { }

            internal ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) { }
        }

        /// <summary>
        /// Carries a second exception in NestedException alongside the inner exception passed to
        /// the base class.
        /// </summary>
        internal sealed class ModuleLoadExceptionHandlerException : ModuleLoadException
        {
            internal System.Exception NestedException;

            internal ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
            {
                NestedException = nestedException;
            }
        }

        /// <summary>Runs the module's uninitializers when the domain unloads or the process exits.</summary>
        internal sealed class ModuleUninitializer
        {
            /// <summary>
            /// Created on first use of the class. Its constructor subscribes one method to both
            /// DomainUnload and ProcessExit, so whichever fires first runs the handlers.
            /// </summary>
            internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

            private readonly System.Collections.Generic.List<System.EventHandler> handlers = new System.Collections.Generic.List<System.EventHandler>();

            private ModuleUninitializer()
            {
                System.AppDomain.CurrentDomain.DomainUnload += SingletonDomainUnload;
                System.AppDomain.CurrentDomain.ProcessExit += SingletonDomainUnload;
            }

            /// <summary>
            /// Registration is locked so handlers can be added from several threads; ones added
            /// after an unload event has run are not called by it.
            /// </summary>
            internal void AddHandler(System.EventHandler handler)
            {
                lock (handlers)
                {
                    handlers.Add(handler);
                }
            }

            /// <summary>
            /// Takes a snapshot and clears the list under the lock, then calls each handler without
            /// holding it. A later second event finds an empty list, and a handler added during the
            /// run is not called in this pass.
            /// </summary>
            private void SingletonDomainUnload(object source, System.EventArgs arguments)
            {
                System.EventHandler[] registered;
                lock (handlers)
                {
                    registered = handlers.ToArray();
                    handlers.Clear();
                }
                // Runs handlers in reverse order, so the last one registered is uninitialized
                // first.
                for (int index = registered.Length - 1; index >= 0; index--)
                {
                    registered[index](source, arguments);
                }
            }
        }
    }
}

#pragma warning restore 1591
