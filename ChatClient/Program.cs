/*
 * Connects over TCP to port 3000 on the local machine, sends two text lines and prints the
 * server's reply after each one. The shared stream field lets Response read from the same
 * connection that Main writes to.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;

namespace ChatClient
{
    class Program
    {
        private static NetworkStream clientStream;

        static void Main(string[] args)
        {
            try
            {
                TcpClient client = new TcpClient("127.0.0.1", 3000);
                Console.WriteLine("Connection Established");

                clientStream = client.GetStream();
                StreamWriter sw = new StreamWriter(clientStream);

                sw.WriteLine("Hello");
                // The writer buffers text, so without Flush the line might not be sent before
                // Response blocks waiting for a reply.
                sw.Flush();

                Response();

                sw.WriteLine("World");
                sw.Flush();

                Response();
            }
            catch(Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
            Console.ReadKey();
        }

        private static void Response()
        {
            byte[] recv = new byte[1024];
            // Read blocks until bytes arrive, and only the count it returns is decoded.
            int bytes = clientStream.Read(recv, 0, recv.Length);
            string fromServer = Encoding.ASCII.GetString(recv, 0, bytes);

            Console.WriteLine(fromServer);
        }
    }
}
