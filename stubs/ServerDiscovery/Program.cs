// Stands in for the restaurant server's discovery answer: it listens on UDP 4705 on this machine's
// loopback and answers each datagram to its sender, so that SYDJS.getServerIP finds the server here.
using System;
using System.Net;
using System.Net.Sockets;

namespace ServerDiscovery
{
    static class Program
    {
        static void Main()
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 4705)))
            {
                Console.WriteLine("answering server discovery on 127.0.0.1:4705");
                while (true)
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] datagram = udp.Receive(ref sender);
                    udp.Send(datagram, datagram.Length, sender);
                }
            }
        }
    }
}
