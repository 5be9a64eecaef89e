/*
 * Checks uploads, downloads and full syncs through runs of the host program. Files are compared by
 * modification time: a Write with +60 seconds makes one side newer. Each item's Enabled and
 * Selected flags in the Session configuration decide which items take part, and a transfer must
 * fail without copying before sign-in or without a configuration.
 */
using System.IO;
using Xunit;

namespace SynSetClientU.Tests
{
    public class TransferTests
    {
        [Fact]
        public void UploadOfOneIdCopiesOnlyThatItemsNewerFiles()
        {
            var session = new Session();
            var lines = session.Run("login", "upload", "Workspaces");
            // The upload notifications with 1 and then 0 bracket the transfer, and both come
            // before the upload's own reply.
            Assert.Equal(new[] { "> login: 1", "< 1174 (upload) 0 1", "< 1174 (upload) 0 0", "> upload Workspaces: 1" }, lines.FindAll(line => line.StartsWith(">") || line.StartsWith("< 1174")));
            Assert.Equal("first Support/acad.cuix", File.ReadAllText(session.Cloud("Support/acad.cuix")));
            // Only the requested item is copied, so the Aliases file is not in storage.
            Assert.False(File.Exists(session.Stored("Support/acad.pgp")));
            // The log is written in the user folder, beside the configuration.
            Assert.Contains("SyncFinished", File.ReadAllText(session.User("AcSettingSync.log")));
        }

        [Fact]
        public void DownloadBringsBackAFileChangedInStorage()
        {
            var session = new Session();
            session.Run("login", "upload");
            // The stored copy is made newer than the user's file, so the download has something to
            // bring back.
            Session.Write(session.Stored("Support/acad.pgp"), "changed", 60);
            var lines = session.Run("download", "Aliases");
            Assert.Equal(new[] { "< 1178 (download) 0 0", "< 1176 (refresh) 0 0", "> download Aliases: 1" }, lines.GetRange(1, 3));
            Assert.Equal("changed", File.ReadAllText(session.User("Support/acad.pgp")));
            // The cloud folder receives the same content as storage.
            Assert.Equal("changed", File.ReadAllText(session.Cloud("Support/acad.pgp")));
        }

        [Fact]
        public void SyncAllDownloadsThenUploadsTheSelectedItems()
        {
            var session = new Session();
            session.Run("login", "upload");
            // A newer stored Workspaces file is downloaded and a newer user Aliases file is
            // uploaded. Fonts is edited as well, but it is not selected, so the sync leaves its
            // stored copy as it was.
            Session.Write(session.Stored("Support/acad.cuix"), "stored", 60);
            Session.Write(session.User("Support/acad.pgp"), "edited", 60);
            Session.Write(session.User("Fonts/romans.shx"), "edited", 60);
            var lines = session.Run("sync");
            Assert.Equal(new[] { "< 1175 (sync) 0 1", "< 1176 (refresh) 0 0", "< 1175 (sync) 0 0", "> sync: 1" }, lines.GetRange(1, 4));
            Assert.Equal("stored", File.ReadAllText(session.User("Support/acad.cuix")));
            Assert.Equal("edited", File.ReadAllText(session.Cloud("Support/acad.pgp")));
            Assert.Equal("first Fonts/romans.shx", File.ReadAllText(session.Stored("Fonts/romans.shx")));
        }

        [Fact]
        public void UploadOfAllSkipsDisabledItemsAndDownloadSkipsOlderFiles()
        {
            var session = new Session();
            session.Run("login", "upload");
            // Uploading all items stores Fonts, which is enabled though not selected, but not
            // Plotters, which is disabled.
            Assert.True(File.Exists(session.Stored("Support/acad.cuix")) && File.Exists(session.Stored("Fonts/romans.shx")));
            Assert.False(File.Exists(session.Stored("Plotters/dwf.pc3")));
            // The user's file is now newer than the stored one, so the download succeeds but keeps
            // the user's edit.
            Session.Write(session.User("Support/acad.cuix"), "edited", 60);
            Assert.Contains("> download: 1", session.Run("download"));
            Assert.Equal("edited", File.ReadAllText(session.User("Support/acad.cuix")));
        }

        [Fact]
        public void TransferBeforeSignInOrWithoutConfigurationFailsWithoutCopying()
        {
            var session = new Session();
            Assert.Equal(new[] { "> upload: 0", "> download: 0", "> sync: 0" }, session.Run("upload", "download", "sync").FindAll(line => line.StartsWith(">")));
            // Deleting the configuration leaves sign-in working, but every transfer answers 0 and
            // the cloud folder stays empty.
            File.Delete(session.ConfigPath);
            Assert.Equal(new[] { "> login: 1", "> upload: 0", "> sync: 0" }, session.Run("login", "upload", "sync").FindAll(line => line.StartsWith(">")));
            Assert.Empty(Directory.GetFiles(Path.Combine(session.Folder, "cloud"), "*", SearchOption.AllDirectories));
        }
    }
}
