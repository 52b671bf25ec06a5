using System;
using System.Net.Sockets;



namespace ChatServer
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Chat Server Started");
            // Constructing the server starts its listening thread, so no further call is needed.
            var server = new Server();
            Console.ReadKey(); //Keep the server application window open
        }
    }
}
