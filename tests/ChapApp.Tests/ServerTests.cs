using Xunit;

namespace ChapAppF.Tests
{
    public class ServerTests
    {
        //Sent as a client sends it, once the server listens
        private static void Send(string message)
        {
            Terminal.WaitForServer();
            new NetworkManager().Send("127.0.0.1", message);
        }

        [Fact]
        public void PrintsEachMessageOnItsOwnLine()
        {
            using var server = new Terminal();
            server.Choose("\r");
            string first = "<bob>: hello";
            //The emoji's two halves fall on either side of the 256-byte read
            string second = "<bob>: " + new string('é', 120) + "😀 你好 " + new string('ü', 100);

            Send(first);
            // Newlines on both sides: a message split across lines, or joined to the next, would
            // not match
            server.WaitFor("\n" + first + "\n");
            Send(second);
            server.WaitFor("\n" + second + "\n");
        }
    }
}
