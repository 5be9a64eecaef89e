/*
 * Runs the program through Session with the pending-setting commands and checks the lines the host
 * printed. An id added as pending is uploaded by idle processing once the upload interval has
 * passed, and kept only once until it is removed. While an id is pending, a registered id reports
 * as not synced. A stop is expected to refuse transfers until a restart.
 */
using System.IO;
using AcSettingSync;
using Xunit;

namespace SynSetClientU.Tests
{
    public unsafe class PendingTests
    {
        [Fact]
        public void IdleUploadsThePendingSettingOnceTheIntervalHasPassed()
        {
            var session = new Session();
            // Interval 0 lets idle processing upload the pending id between two commands. The
            // upload notification goes from 1 to 0 before the next "pending" request, which then
            // answers 0.
            var lines = session.Run("login", "interval", "0", "add-pending", "Workspaces", "pending", "Workspaces");
            Assert.Equal(new[] { "> add-pending Workspaces: 1", "< 1174 (upload) 0 1", "< 1174 (upload) 0 0", "> pending Workspaces: 0" }, lines.GetRange(lines.IndexOf("> add-pending Workspaces: 1"), 4));
            Assert.True(File.Exists(session.Stored("Support/acad.cuix")));
        }

        [Fact]
        public void PendingIdIsKeptOnceAndNotUploadedBeforeTheInterval()
        {
            var session = new Session();
            // Adding Workspaces twice is followed by a single removal that empties it, so the id
            // is held once. Removing Aliases, which was never pending, must not disturb
            // Workspaces.
            var lines = session.Run("login", "add-pending", "Workspaces", "add-pending", "Workspaces", "remove-pending", "Aliases", "pending", "Workspaces", "remove-pending", "Workspaces", "pending", "Workspaces");
            Assert.Equal(new[] { "> pending Workspaces: 1", "> remove-pending Workspaces: 1", "> pending Workspaces: 0" }, lines.GetRange(lines.Count - 4, 3));
            // Without an interval command the interval does not pass within the run, so nothing
            // reaches storage.
            Assert.False(File.Exists(session.Stored("Support/acad.cuix")));
        }

        [Fact]
        public void RegisteredSettingIsSyncedWhileNotPending()
        {
            var session = new Session();
            int registerNone = -1;
            // Fires while the host prints the last answer: it sends 1211, the message of the
            // "register" command, with no id text, and expects 0.
            session.OnLine["> synced Aliases: 0"] = () => registerNone = Module1.CommWndOnRequest(null, 1211u, 0u, 0);
            // The second unregister answers 0 because the id was already removed.
            var lines = session.Run("register", "Workspaces", "synced", "Workspaces", "add-pending", "Workspaces", "synced", "Workspaces", "unregister", "Workspaces", "unregister", "Workspaces", "synced", "Aliases");
            Assert.Equal(new[] { "> register Workspaces: 1", "> synced Workspaces: 1", "> add-pending Workspaces: 1", "> synced Workspaces: 0", "> unregister Workspaces: 1", "> unregister Workspaces: 0", "> synced Aliases: 0" }, lines.FindAll(line => line.StartsWith(">")));
            Assert.Equal(0, registerNone);
        }

        [Fact]
        public void StopRefusesTransfersUntilRestart()
        {
            var session = new Session();
            // After the restart, the upload has finished before the next request, so "syncing"
            // answers 0.
            var lines = session.Run("login", "stop", "initialized", "upload", "restart", "initialized", "upload", "syncing", "start");
            Assert.Equal(new[] { "> login: 1", "> stop: 1", "> initialized: 0", "> upload: 0", "> restart: 1", "> initialized: 1", "> upload: 1", "> syncing: 0", "> start: 1" }, lines.FindAll(line => line.StartsWith(">")));
        }
    }
}
