/*
 * Checks that requests from the host's command line reach the program's communication window and
 * get answers, and that the run ends once the commands run out.
 */
using Xunit;

namespace SynSetClientU.Tests
{
    public class StartTests
    {
        [Fact]
        public void CommandLineReachesTheCommunicationWindowAndCloseEndsTheLoop()
        {
            var lines = new Session().Run("initialized", "has-config");
            Assert.Equal(new[] { "> initialized: 1", "> has-config: 1" }, lines.FindAll(line => line.StartsWith(">")));
        }
    }
}
