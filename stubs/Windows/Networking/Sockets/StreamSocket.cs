// Stand-in for the Windows Runtime API: Windows.Networking.Sockets.StreamSocket, a TCP client
// socket handed on to System.Net.Sockets. Its streams are plain System.IO streams.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Windows.Networking.Sockets
{
    public sealed class StreamSocket : IDisposable
    {
        private readonly TcpClient client = new TcpClient();

        public StreamSocket()
        {
            Information = new StreamSocketInformation(client);
        }

        public StreamSocketInformation Information { get; private set; }

        public Stream InputStream
        {
            get { return client.GetStream(); }
        }

        public Stream OutputStream
        {
            get { return client.GetStream(); }
        }

        public Task ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            // Only a numeric port works here, because int.Parse throws FormatException on a
            // service name such as "http", which Windows accepts.
            return client.ConnectAsync(remoteHostName.RawName, int.Parse(remoteServiceName, CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }

    public sealed class StreamSocketInformation
    {
        private readonly TcpClient client;

        internal StreamSocketInformation(TcpClient client)
        {
            this.client = client;
        }

        public HostName LocalAddress
        {
            get { return Address(client.Client.LocalEndPoint); }
        }

        public string LocalPort
        {
            get { return ((IPEndPoint)client.Client.LocalEndPoint).Port.ToString(CultureInfo.InvariantCulture); }
        }

        public HostName RemoteAddress
        {
            get { return Address(client.Client.RemoteEndPoint); }
        }

        public string RemotePort
        {
            get { return ((IPEndPoint)client.Client.RemoteEndPoint).Port.ToString(CultureInfo.InvariantCulture); }
        }

        // The socket is dual-mode, so an IPv4 peer shows as an IPv4-mapped IPv6 address.
        private static HostName Address(EndPoint endPoint)
        {
            var address = ((IPEndPoint)endPoint).Address;
            return new HostName((address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString());
        }
    }
}
