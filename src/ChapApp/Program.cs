/*
 * Console chat entry point. Pressing Enter makes this process a server, which prints incoming
 * messages forever. Any other key makes it a client: it asks for an IP and a username, announces
 * itself, then loops over typed lines. Lines starting with "!" are handled locally as commands.
 * All other lines are sent with the username prefixed, and each send opens its own connection.
 */
using System;

namespace ChapAppF
{
    class Program
    {
        static void Main(string[] args)
        {
            //Set Up Server
            Console.Title = "Setup";
            Console.BackgroundColor = ConsoleColor.Black;
            Console.ForegroundColor = ConsoleColor.White;
            Console.Clear();
            NetworkManager netMan = new NetworkManager();

            Console.Clear();
            Console.WriteLine("Press Enter to set up Server");
            Console.WriteLine("Press Any other key to set up Client");
            ConsoleKeyInfo key = Console.ReadKey();
            if (key.Key == ConsoleKey.Enter)
            {
                Console.Title = "Server";
                Console.Clear();
                // The server never leaves this loop. Each iteration accepts one connection and
                // prints one message.
                while (true)
                {
                    netMan.Recive();
                }
            }

            //Client User
            Console.Title = "Client";
            Console.Clear();
            Console.WriteLine("IP: ");
            string ipDestination = Console.ReadLine();
            Console.Clear();
            Console.WriteLine("Username: ");
            string UserName = Console.ReadLine();
            Console.Title = "Client '" + UserName + "' connected to " + ipDestination;

            // Lets the server show that this client joined.
            netMan.Send(ipDestination, "- " + UserName + " Connected");

            //Command user
            while (true)
            {
                Console.Clear();
                Console.Write("Message: ");
                string msgSend = Console.ReadLine();

                // Any line beginning with "!" is handled here and is never sent as chat.
                if (msgSend.StartsWith("!"))
                {
                    //Command mode
                    Console.Clear();
                    Console.WriteLine("Commands: ");
                    Console.WriteLine("!USERNAME");
                    Console.WriteLine("!USERNAMESET");
                    // ToUpper makes commands case-insensitive, so "!username" matches "!USERNAME".
                    switch (msgSend.ToUpper())
                    {
                        case "!USERNAME":
                            Console.WriteLine("Your Current Username: ");
                            Console.WriteLine(UserName);
                            break;
                        case "!USERNAMESET":
                            string formerUserName = UserName;
                            Console.WriteLine("New Username: ");
                            UserName = Console.ReadLine();
                            // The old name is kept so the announcement can show both names.
                            netMan.Send(ipDestination, "- " + formerUserName + " changed username to " + UserName);
                            break;
                        default:
                            Console.WriteLine("Command Undefined");
                            break;
                    }
                    // Waits for a key so the output stays visible before the Clear at the top of
                    // the loop.
                    Console.ReadKey();
                    continue;
                }

                // For example, user "Ann" typing "hi" sends "<Ann>: hi".
                netMan.Send(ipDestination, "<" + UserName + ">: " + msgSend);
            }
        }
    }
}
