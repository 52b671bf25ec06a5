/*
 * Runs the chat server and client programs under mono and checks their console output and their
 * traffic on port 3000. The first test compares two logs: the client's lines after its run
 * finishes, and the server's whole log with the join and both messages. The third test skips the
 * client program and opens two raw TCP connections, so each echo can be tied to the socket that
 * sent it.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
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
                // The start message alone does not prove the port accepts connections; without a
                // listener the client fails as in the no-server test.
                ProgramRun.WaitForListener(3000);
                string client;
                using (var run = ProgramRun.Mono("ChatClient.exe"))
                {
                    Assert.True(run.WaitFor("World"), run.Output);
                    client = run.Finish();
                }
                // Blank lines and trailing carriage returns are dropped, so only the three printed
                // lines, in this order, count.
                Assert.Equal(new[] { "Connection Established", "Hello", "World" },
                    client.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
                // Waits again because the server may log the last message after the client has
                // already finished.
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

        [Fact]
        public void EachClientGetsItsOwnEcho()
        {
            using (var server = ProgramRun.Mono("ChatServer.exe"))
            {
                ProgramRun.WaitForListener(3000);
                using (var first = new TcpClient("127.0.0.1", 3000) { ReceiveTimeout = 10000 })
                using (var second = new TcpClient("127.0.0.1", 3000) { ReceiveTimeout = 10000 })
                {
                    Assert.True(server.WaitFor("New Client Joined\nNew Client Joined"));
                    foreach (var client in new[] { first, second })
                    {
                        var writer = new StreamWriter(client.GetStream());
                        writer.WriteLine(client == first ? "from the first" : "from the second");
                        writer.Flush();
                    }
                    // With the 10000 ms ReceiveTimeout, a missing echo fails the read instead of
                    // hanging the test.
                    Assert.Equal("from the first", new StreamReader(first.GetStream()).ReadLine());
                    Assert.Equal("from the second", new StreamReader(second.GetStream()).ReadLine());
                }
            }
        }
    }
}
