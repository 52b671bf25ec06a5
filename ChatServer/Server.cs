using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Text;
using System.IO;

namespace ChatServer
{
    class Server
    {
        TcpListener tcpListener;
        int ClientCount = 0;
        Thread listenThread;

        public Server()
        {
            // Binds to port 3000 on every local interface; listening begins only when
            // ListenForClients calls Start.
            tcpListener = new TcpListener(IPAddress.Any, 3000);

            //move ListenForClients off the main thread
            listenThread = new Thread(new ThreadStart(ListenForClients));
            listenThread.Start();
        }
       //Wait for new clients to connect
        void ListenForClients()
        {
            tcpListener.Start();

            while (true)
            {
                //blocks until a client has connected to the server
                TcpClient client = this.tcpListener.AcceptTcpClient();
                Console.WriteLine("New Client Joined");

                //start a new thread for the newly connected client
                Thread clientThread = new Thread(new ParameterizedThreadStart(HandleClientComm));
                // The client is passed as an object and cast back to TcpClient in
                // HandleClientComm.
                clientThread.Start(client);
            }
        }

   
        void HandleClientComm(Object client)
        {

            ClientCount++;
            TcpClient[] tcpClients = new TcpClient[30];
            // The slot wraps within 0 to 29; for example, a count of 31 gives 31 % 30 = 1.
            int clientIndex = ClientCount % tcpClients.Length;

            tcpClients[clientIndex] = (TcpClient)client;
            NetworkStream clientStream = tcpClients[clientIndex].GetStream();
            // Each connection has its own writer, so an echo goes back to the client that sent it.
            StreamWriter writeStream = new StreamWriter(clientStream);

            byte[] message = new byte[4096];
            int bytesRead;
            string theClientMessage = "";

            while (true)
            {
                bytesRead = 0;

                try
                {
                    //blocks until a client sends a message
                    bytesRead = clientStream.Read(message, 0, 1024);
                }
                catch
                {
                    //a socket error has occured
                    break;
                }

                // Read returns 0 only when the remote side has closed its end.
                if (bytesRead == 0)
                {
                    //the client has disconnected from the server
                    break;
                }
                else
                {
                    //convert to a string and remove whitespace
                    ASCIIEncoding encoder = new ASCIIEncoding();
                    // Trim strips surrounding whitespace, including line endings, before WriteLine
                    // adds its own.
                    theClientMessage = encoder.GetString(message, 0, bytesRead).Trim();
                    Console.WriteLine(theClientMessage);

                    writeStream.WriteLine(theClientMessage);
                    // Without Flush the echoed text could stay in the writer's buffer.
                    writeStream.Flush();
                }
            }//while
            // Reached after a disconnect or a read error, and releases the socket.
            tcpClients[clientIndex].Close();
        } //HandleClientComm
    } //server
}
