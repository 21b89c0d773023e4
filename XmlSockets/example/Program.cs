// Connects to an XML-socket server, sends the messages given on the command line, prints each
// element received and the reason the socket closed.
// Usage: dotnet run --project XmlSockets/example -- <host> <port> <message>...
using System;
using System.Threading;
using System.Threading.Tasks;
using XmlSockets;

namespace XmlSockets.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var received = new CountdownEvent(args.Length - 2);
            var socket = new ClientXmlSocket();
            socket.Received += e =>
            {
                foreach (var element in e.Messages)
                {
                    Console.WriteLine("received: " + element);
                    received.Signal();
                }
            };
            socket.Closed += e => Console.WriteLine("closed: " + e.Reason);

            await socket.ConnectAsync(args[0], int.Parse(args[1]));
            Console.WriteLine("connected to " + socket.RemorteEndPoint.Address + ":" + socket.RemorteEndPoint.Port);
            for (var i = 2; i < args.Length; i++)
            {
                await socket.SendAsync(args[i]);
            }
            received.Wait(TimeSpan.FromSeconds(10));
            socket.Close();
        }
    }
}
