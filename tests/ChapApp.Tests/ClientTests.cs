using System;
using Xunit;

namespace ChapAppF.Tests
{
    //A server and a client, each started from the program, the client typed into
    public class ClientTests : IDisposable
    {
        private readonly Terminal server = new Terminal();
        private readonly Terminal client = new Terminal();

        //Not in the constructor: a failing constructor would leave both running
        private void Connect()
        {
            server.Choose("\r");
            // Any key other than Enter picks the client.
            client.Choose("x");
            client.WaitFor("IP: ");
            client.Type("127.0.0.1\r");
            client.WaitFor("Username: ");
            // The username goes through Send because the server announces it on arrival.
            Send("bob");
            server.WaitFor("\n- bob Connected\n");
        }

        //Types a line that the client sends once the server listens
        private void Send(string line)
        {
            Terminal.WaitForServer();
            client.Type(line + "\r");
        }

        [Fact]
        public void SendsEachLineTypedUnderTheUsername()
        {
            Connect();
            Send("hello");
            server.WaitFor("\n<bob>: hello\n");
            Send("how are you?");
            server.WaitFor("\n<bob>: how are you?\n");
        }

        [Fact]
        public void UsernameSetTellsTheServerAndRenamesLaterMessages()
        {
            Connect();
            client.Type("!USERNAMESET\r");
            client.WaitFor("New Username: ");
            Send("alice");
            server.WaitFor("\n- bob changed username to alice\n");
            client.Type("x");
            Send("hi");
            server.WaitFor("\n<alice>: hi\n");
        }

        [Fact]
        public void UsernameShowsTheCurrentName()
        {
            Connect();
            client.Type("!username\r");
            client.WaitFor("Your Current Username: \nbob\n");
        }

        [Fact]
        public void UndefinedCommandSendsNothing()
        {
            Connect();
            client.Type("!nope\r");
            client.WaitFor("Command Undefined");
            client.Type("x");
            Send("after");
            server.WaitFor("\n<bob>: after\n");
            // Proves the undefined command was never forwarded, not just shown after the later
            // message.
            Assert.DoesNotContain("nope", server.Output);
        }

        public void Dispose()
        {
            // Kills the client before the server.
            client.Dispose();
            server.Dispose();
        }
    }
}
