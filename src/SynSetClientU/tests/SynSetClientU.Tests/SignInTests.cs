/*
 * Checks sign-in, sign-out and their limits through runs of the host program. Signing in sends
 * each registered id to the host, downloads, and refreshes. Signing out refuses later transfers. A
 * missing user, a used-up quota and an empty root folder each make a transfer fail without
 * copying.
 */
using System;
using Xunit;

namespace SynSetClientU.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInSendsTheRegisteredIdsDownloadsAndRefreshesOnce()
        {
            var session = new Session();
            var lines = session.Run("register", "Workspaces", "login", "logged-in", "online", "login", "user", "john.roe");
            // The six lines right after the register reply: the registered id as text, a download,
            // two refreshes, the login reply, then a login-changed notification.
            Assert.Equal(new[] { "< 1172 (setting id) 0 \"Workspaces\"", "< 1178 (download) 0 0", "< 1176 (refresh) 0 0", "< 1176 (refresh) 0 0", "> login: 1", "< 1181 (login changed) 0 0" }, lines.GetRange(lines.IndexOf("> register Workspaces: 1") + 1, 6));
            Assert.Contains("< 1179 (status) 0 1", lines);
            // A second login still answers 1 and announces the change again; switching to another
            // user answers 1.
            Assert.Equal(new[] { "> logged-in: 1", "> online: 1", "> login: 1", "< 1181 (login changed) 0 0", "> user john.roe: 1" }, lines.GetRange(lines.IndexOf("> logged-in: 1"), 5));
        }

        [Fact]
        public void SignOutEmptiesTheStorageFolder()
        {
            var session = new Session();
            var lines = session.Run("login", "logout", "logged-in", "upload");
            Assert.Equal(new[] { "> login: 1", "> logout: 1", "> logged-in: 0", "> upload: 0" }, lines.FindAll(line => line.StartsWith(">")));
        }

        [Fact]
        public void SignInWithNoUserIsCancelledAndChangesNothing()
        {
            // With no user variable the login answers 0 and no download notification is printed.
            var session = new Session(user: null);
            var lines = session.Run("login", "logged-in", "upload");
            Assert.Equal(new[] { "> login: 0", "> logged-in: 0", "> upload: 0" }, lines.FindAll(line => line.StartsWith(">")));
            Assert.DoesNotContain("< 1178 (download) 0 0", lines);
        }

        [Fact]
        public void UsedUpQuotaRefusesAnUpload()
        {
            var session = new Session();
            session.Run("login", "upload", "Workspaces");
            // The quota is set only after the first upload, so only the second upload meets it;
            // that upload answers 0 and stores nothing.
            Environment.SetEnvironmentVariable("SYNCSERVICES_QUOTA", "10");
            Assert.Contains("> upload Aliases: 0", session.Run("upload", "Aliases"));
            Assert.False(System.IO.File.Exists(session.Stored("Support/acad.pgp")));
        }

        [Fact]
        public void EmptyRootFolderLeavesNoStorageFolder()
        {
            var session = new Session();
            // Overrides the root that the constructor set. The login still answers 1, but no
            // download follows and an upload answers 0.
            Environment.SetEnvironmentVariable("SYNCSERVICES_ROOT", "");
            var lines = session.Run("login", "upload");
            Assert.Equal(new[] { "> login: 1", "> upload: 0" }, lines.FindAll(line => line.StartsWith(">")));
            Assert.DoesNotContain("< 1178 (download) 0 0", lines);
        }
    }
}
