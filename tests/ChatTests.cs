using System.Linq;
using Xunit;

namespace Tests
{
    public class ChatTests
    {
        [Fact]
        public void ServerEchoesWhatTheClientSends()
        {
            using (var server = ProgramRun.Mono("ChatServer.exe"))
            {
                Assert.True(server.WaitFor("Chat Server Started"));
                ProgramRun.WaitForListener(3000);
                string client;
                using (var run = ProgramRun.Mono("ChatClient.exe"))
                {
                    Assert.True(run.WaitFor("World"), run.Output);
                    client = run.Finish();
                }
                Assert.Equal(new[] { "Connection Established", "Hello", "World" },
                    client.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
                Assert.True(server.WaitFor("World"), server.Output);
                Assert.Equal("Chat Server Started\nNew Client Joined\nHello\nWorld\n", server.Output.Replace("\r", ""));
            }
        }

        [Fact]
        public void ClientPrintsTheConnectionErrorWithNoServer()
        {
            using (var run = ProgramRun.Mono("ChatClient.exe"))
            {
                var output = run.Finish().Trim();
                Assert.DoesNotContain("Connection Established", output);
                Assert.Contains("refused", output.ToLowerInvariant());
            }
        }
    }
}
