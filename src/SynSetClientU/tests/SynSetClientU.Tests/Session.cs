/*
 * Builds a fresh set of folders for one test under the temp directory: the user's settings files
 * with a configuration beside them, and the sync service's root and cloud folders. It points the
 * program at them through environment variables and runs the host program with a list of commands,
 * collecting every line the host prints. The environment variables and Module1's proxy and
 * provider are process-wide, so the assembly attribute below turns off parallel test runs and each
 * constructor resets them. The path helpers give where a file sits for the user, in storage and in
 * the cloud.
 */
using System.Collections.Generic;
using System.IO;
using AcSettingSync;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SynSetClientU.Tests
{
    /// <summary>A user's folders for one test: the settings files beside a configuration, the
    /// sync service's root and cloud folders; runs the program through AutoCAD's stand-in.</summary>
    internal sealed class Session
    {
        /// <summary>
        /// The four items cover the flag combinations the tests rely on. Workspaces and Aliases are
        /// enabled and selected. Fonts is enabled but not selected: an upload of all items stores
        /// it, but a sync leaves it out. Plotters is disabled and is never stored.
        /// </summary>
        internal const string Config = @"<DataSyncSetting>
  <Item Id=""Workspaces"" Enabled=""1"" Selected=""1""><Source Id=""cuix"" Path=""Support/acad.cuix""/></Item>
  <Item Id=""Aliases"" Enabled=""1"" Selected=""1""><Source Id=""pgp"" Path=""Support/acad.pgp""/></Item>
  <Item Id=""Fonts"" Enabled=""1"" Selected=""0""><Source Id=""shx"" Path=""Fonts/romans.shx""/></Item>
  <Item Id=""Plotters"" Enabled=""0"" Selected=""1""><Source Id=""pc3"" Path=""Plotters/dwf.pc3""/></Item>
</DataSyncSetting>";

        /// <summary>
        /// A random folder name keeps each Session's files apart from every earlier one.
        /// </summary>
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "acsettingsync-" + Path.GetRandomFileName());
        internal readonly Dictionary<string, System.Action> OnLine = new Dictionary<string, System.Action>();

        /// <summary>
        /// A null user removes WEBSERVICES_USER, which SignInTests uses for a sign-in that is
        /// cancelled.
        /// </summary>
        internal Session(string user = "jane.doe")
        {
            Directory.CreateDirectory(Path.Combine(Folder, "root"));
            Directory.CreateDirectory(Path.Combine(Folder, "cloud"));
            foreach (string file in new[] { "Support/acad.cuix", "Support/acad.pgp", "Fonts/romans.shx", "Plotters/dwf.pc3" })
            {
                // Each file is dated a minute in the past, so a later Write with +60 seconds makes
                // a copy that is newer than it.
                Write(User(file), "first " + file, -60);
            }
            // The loop above has already created the user folder, so WriteAllText, which creates
            // no folders, can write the configuration there.
            File.WriteAllText(ConfigPath, Config);
            System.Environment.SetEnvironmentVariable("SYNCSERVICES_ROOT", Path.Combine(Folder, "root"));
            System.Environment.SetEnvironmentVariable("SYNCSERVICES_CLOUD", Path.Combine(Folder, "cloud"));
            // Clears a quota that an earlier test set, because environment variables outlive the
            // test.
            System.Environment.SetEnvironmentVariable("SYNCSERVICES_QUOTA", null);
            System.Environment.SetEnvironmentVariable("WEBSERVICES_USER", user);
            // Drops any proxy and provider left by an earlier run in this process.
            Module1.ReleaseProxyAndProvider();
        }

        internal string ConfigPath => Path.Combine(Folder, "user", "AcSettingSync.xml");

        internal string User(string file) => Path.Combine(Folder, "user", file);

        /// <summary>
        /// Stored and Cloud hard-code the default user name, so they only find files for a Session
        /// built with the default user.
        /// </summary>
        internal string Stored(string file) => Path.Combine(Folder, "root", "AutoCAD", "Settings", "jane.doe", file);

        internal string Cloud(string file) => Path.Combine(Folder, "cloud", "AutoCAD", "Settings", "jane.doe", file);

        /// <summary>Writes the file with a modification time the given seconds from now.</summary>
        internal static void Write(string path, string text, int seconds)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // Set after writing, because the write itself stamps the file with the current time.
            File.SetLastWriteTimeUtc(path, System.DateTime.UtcNow.AddSeconds(seconds));
        }

        /// <summary>Runs the program with AutoCAD's commands; returns what AutoCAD's window saw.</summary>
        internal List<string> Run(params string[] commands)
        {
            var output = new Output(OnLine);
            // Any exit code other than 0 from the program fails the test here.
            Xunit.Assert.Equal(0, AutoCAD.Program.Run(ConfigPath, commands, output));
            return output.Lines;
        }

        /// <summary>
        /// Only WriteLine(string) is overridden, and that is the only call the host makes. The hook
        /// runs inside the host's window procedure, so a test can send a message at exactly the
        /// moment a given line is printed.
        /// </summary>
        private sealed class Output : StringWriter
        {
            internal readonly List<string> Lines = new List<string>();
            private readonly Dictionary<string, System.Action> onLine;

            internal Output(Dictionary<string, System.Action> onLine)
            {
                this.onLine = onLine;
            }

            public override void WriteLine(string value)
            {
                Lines.Add(value);
                // The whole printed line must match the key exactly.
                if (onLine.TryGetValue(value, out System.Action action))
                {
                    action();
                }
            }
        }
    }
}
