/*
 * Tests server discovery over UDP port 4705 and ping timing, with the server address taken from an
 * environment variable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace fenterel.Tests
{
    [Collection("程序")]
    public class 服务器Tests
    {
        [Fact]
        public void getServerIP找到应答的服务器_无应答为空()
        {
            Environment.SetEnvironmentVariable("FENTEREL_SERVER_ADDRESS", "127.0.0.1");
            try
            {
                // Nothing is listening on port 4705 yet, so discovery finds no server and returns
                // an empty string.
                Assert.Equal("", new SYDJS().getServerIP());
                using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 4705)))
                {
                    // Answers a single datagram by echoing it to its sender, as the discovery stub
                    // does.
                    new Thread(() =>
                    {
                        var sender = new IPEndPoint(IPAddress.Any, 0);
                        byte[] datagram = server.Receive(ref sender);
                        server.Send(datagram, datagram.Length, sender);
                    }) { IsBackground = true }.Start();
                    Assert.Equal("127.0.0.1", new SYDJS().getServerIP());
                }
            }
            finally
            {
                // Cleared in finally so the address does not carry over into other tests.
                Environment.SetEnvironmentVariable("FENTEREL_SERVER_ADDRESS", null);
            }
        }

        [Fact]
        public void ping本机有时间_空地址为负一()
        {
            Assert.True(new SYDJS().ping("127.0.0.1") >= 0);
            // A null address is answered with -1 rather than a time.
            Assert.Equal(-1, new SYDJS().ping(null));
        }
    }
}
