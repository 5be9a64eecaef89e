/*
 * Checks the per-setting commands through runs of the host program: how many of an item's files
 * differ from storage, removing stored files, resetting storage from the user's copy, the
 * configuration check, cancelling a running sync, and shutdown. Several tests hook a printed line
 * to send a request in the middle of a run, or to change files between two requests.
 */
using System.IO;
using AcSettingSync;
using Xunit;

namespace SynSetClientU.Tests
{
    public unsafe class SettingTests
    {
        [Fact]
        public void ModifierCountsTheFilesThatDifferFromTheStoredCopy()
        {
            var session = new Session();
            // Straight after Workspaces is uploaded, none of its files differ from the stored
            // copy.
            Assert.Contains("> modifier Workspaces: 0", session.Run("login", "upload", "Workspaces", "modifier", "Workspaces"));
            Session.Write(session.User("Support/acad.cuix"), "edited", 60);
            var lines = session.Run("modifier", "Workspaces", "modifier", "Aliases", "modifier", "Nothing", "stop", "modifier", "Workspaces");
            // Aliases answers 1 because only Workspaces was uploaded, so its file has no stored
            // copy. An unknown id answers -1, and so does any id after a stop.
            Assert.Equal(new[] { "> modifier Workspaces: 1", "> modifier Aliases: 1", "> modifier Nothing: -1", "> stop: 1", "> modifier Workspaces: -1" }, lines.FindAll(line => line.StartsWith(">")));
        }

        [Fact]
        public void RemoveDeletesTheStoredFilesAndTheCloudFollows()
        {
            var session = new Session();
            int removeAll = -1;
            // After the reply for an unknown id, sends 1204, the message of the "remove" command,
            // with no id text; it is expected to answer 1 and empty the cloud folder entirely.
            session.OnLine["> remove Nothing: 0"] = () => removeAll = Module1.CommWndOnRequest(null, 1204u, 0u, 0);
            var lines = session.Run("login", "upload", "remove", "Workspaces", "has-config", "remove", "Nothing");
            Assert.Contains("> remove Workspaces: 1", lines);
            Assert.Contains("> has-config: 1", lines);
            // The cloud copy disappears together with the stored one.
            Assert.False(File.Exists(session.Cloud("Support/acad.cuix")));
            Assert.Equal(1, removeAll);
            Assert.Empty(Directory.GetFiles(Path.Combine(session.Folder, "cloud"), "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void ResetReplacesTheStoredCopyWithTheUsersFile()
        {
            var session = new Session();
            session.Run("login", "upload");
            // The damaged stored copy is newer than the user's file, yet a reset must still
            // replace it with the user's content, in both storage and the cloud.
            Session.Write(session.Stored("Support/acad.cuix"), "damaged", 60);
            Assert.Contains("> reset Workspaces: 1", session.Run("reset", "Workspaces"));
            Assert.Equal("first Support/acad.cuix", File.ReadAllText(session.Stored("Support/acad.cuix")));
            Assert.Equal("first Support/acad.cuix", File.ReadAllText(session.Cloud("Support/acad.cuix")));
        }

        [Fact]
        public void HasConfigurationFailsOnceTheFileIsDeleted()
        {
            var session = new Session();
            // The file is deleted as soon as the first answer is printed, so the second request
            // finds no configuration.
            session.OnLine["> has-config: 1"] = () => File.Delete(session.ConfigPath);
            Assert.Equal(new[] { "> has-config: 1", "> has-config: 0" }, session.Run("has-config", "has-config").FindAll(line => line.StartsWith(">")));
        }

        [Fact]
        public void CancelStopsASyncBeforeItsNextFile()
        {
            var session = new Session();
            session.Run("login", "upload");
            // A newer user file gives the sync something to upload.
            Session.Write(session.User("Support/acad.pgp"), "edited", 60);
            int cancelled = -1;
            // The refresh notification arrives while the sync is running: the cancel sent then
            // answers 1, the sync then answers 0, and the later upload still works. The earlier
            // cancel, with nothing running, answers 0.
            session.OnLine["< 1176 (refresh) 0 0"] = () => cancelled = Module1.CommWndOnRequest(null, 1205u, 0u, 0);
            Assert.Equal(new[] { "> cancel: 0", "> sync: 0", "> upload: 1" }, session.Run("cancel", "sync", "upload").FindAll(line => line.StartsWith(">")));
            Assert.Equal(1, cancelled);
        }

        [Fact]
        public void ShutdownRefusesEveryLaterTransfer()
        {
            var session = new Session();
            var lines = session.Run("login", "shutdown", "upload", "download", "has-config");
            // After shutdown even the configuration check answers 0.
            Assert.Equal(new[] { "> login: 1", "> shutdown: 1", "> upload: 0", "> download: 0", "> has-config: 0" }, lines.FindAll(line => line.StartsWith(">")));
            Assert.False(File.Exists(session.Stored("Support/acad.cuix")));
        }
    }
}
