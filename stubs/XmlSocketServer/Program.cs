// Stand-in for an XML-socket server: listens on 127.0.0.1 at the port on its command line (0 lets
// the system pick one) and sends every byte, and so each zero-ended message, back to its sender.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace XmlSocketServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 0);
            listener.Start();
            Console.WriteLine("Listening on " + listener.LocalEndpoint);
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                Echo(client);
            }
        }

        private static async void Echo(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    await stream.CopyToAsync(stream);
                }
                catch (System.IO.IOException)
                {
                    // The client went away mid-read.
                }
            }
        }
    }
}
