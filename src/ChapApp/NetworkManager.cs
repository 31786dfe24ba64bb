/*
 * Sends and receives one text message per TCP connection on a fixed port. Recive listens on all
 * interfaces, accepts a single connection, decodes its UTF-16 bytes until the sender closes, and
 * prints the text. Send opens a new connection, writes the encoded message and closes it. The
 * closing is what ends the message, so each message needs its own connection. Both sides must use
 * the same port and encoding.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ChapAppF
{
    class NetworkManager
    {
        //Create Objects
        private TcpListener listener;
        private TcpClient client;
        private int port;

        public NetworkManager()
        {
            port = 7779;
            listener = new TcpListener(IPAddress.Any, port);
        }

        //Accepts one client and prints its message
        public void Recive()
        {
            listener.Start();
            client = listener.AcceptTcpClient();

            var buffer = new byte[256];
            var decoder = Encoding.Unicode.GetDecoder();
            // Sized with GetMaxCharCount so that decoding one full buffer always fits in this
            // array.
            var chars = new char[Encoding.Unicode.GetMaxCharCount(buffer.Length)];
            int size;
            // Read returns 0 once the sender closes its side, which ends the message.
            while ((size = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
            {
                // The decoder keeps state between reads, so a character split across reads is
                // still decoded correctly. For example, if 255 bytes arrive and then 1, the odd
                // byte is held until its partner comes; false means more input may follow.
                int count = decoder.GetChars(buffer, 0, size, chars, 0, false);
                Console.Write(chars, 0, count);
            }
            // Passing true flushes any partial character still held by the decoder.
            int rest = decoder.GetChars(buffer, 0, 0, chars, 0, true);
            Console.Write(chars, 0, rest);
            Console.WriteLine();

            client.Close();
            // The listener is stopped here and started again by the next call.
            listener.Stop();
        }

        //Sends a message to a IP destination
        public void Send(string ipDestination, string message)
        {
            //Parse IP not string
            IPAddress destinationIP = IPAddress.Parse(ipDestination);
            //Reference to Server
            client = new TcpClient();
            client.NoDelay = true;
            //Connect to server
            client.Connect(destinationIP, port);

            if (client.Connected)
            {
                //Encode message as Unicode
                var bytes = Encoding.Unicode.GetBytes(message);
                //Write message to server
                client.GetStream().Write(bytes, 0, bytes.Length);
                client.Close();
            }
        }
    }
}
