using System.Net.Sockets;
using System.Text;
using Xunit;

namespace ChapAppF.Tests
{
    public class ServerTests
    {
        //One connection a message, Unicode text, as a client sends it
        private static void Send(string message)
        {
            Terminal.WaitForServer();
            using var client = new TcpClient("127.0.0.1", 7779);
            var bytes = Encoding.Unicode.GetBytes(message);
            client.GetStream().Write(bytes, 0, bytes.Length);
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
            server.WaitFor("\n" + first + "\n");
            Send(second);
            server.WaitFor("\n" + second + "\n");
        }
    }
}
