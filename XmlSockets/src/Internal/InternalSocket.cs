/*
 * Adapts a Windows Runtime StreamSocket to IInternalSocket. It connects by host name and port,
 * reads one chunk per ReceiveAsync into an array cut to the bytes read, and writes and flushes
 * each send. Endpoints are reported as raw address and port strings. Instances come only from the
 * two Create factories: one makes a new unconnected socket, the other wraps a given one.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Windows.Networking;
using Windows.Networking.Sockets;
using XmlSockets.Internal.AbSystem;

namespace XmlSockets.Internal
{
	/// <summary>
	/// IInternalSocket over a Windows Runtime StreamSocket.
	/// </summary>
	sealed class InternalSocket : IInternalSocket
	{
		private readonly StreamSocket socket;

		private InternalSocket(StreamSocket socket)
		{
			this.socket = socket;
		}

		public static InternalSocket Create()
		{
			return new InternalSocket(new StreamSocket());
		}

		/// <summary>
		/// Wraps a socket that is already connected.
		/// </summary>
		public static InternalSocket Create(StreamSocket socket)
		{
			return new InternalSocket(socket);
		}

		public IEndPoint LocalEndPoint
		{
			get
			{
				// Builds a new endpoint object from the socket's information on every access.
				return new SocketEndPoint(socket.Information.LocalAddress.RawName, socket.Information.LocalPort);
			}
		}

		public IEndPoint RemorteEndPoint
		{
			get
			{
				return new SocketEndPoint(socket.Information.RemoteAddress.RawName, socket.Information.RemotePort);
			}
		}

		public async Task ConnectAsync(string hostName, int port)
		{
			// The port is passed as a service name string, formatted with the invariant culture.
			await socket.ConnectAsync(new HostName(hostName), port.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
		}

		public async Task<IXmlSocketReceiveContent> ReceiveAsync(int size)
		{
			var buffer = new byte[size];
			// The read may return fewer than size bytes; a zero-length result becomes an empty
			// array, which means the peer closed.
			var length = await socket.InputStream.ReadAsync(buffer, 0, size).ConfigureAwait(false);
			Array.Resize(ref buffer, length);
			return new XmlSocketContent(buffer);
		}

		public async Task SendAsync(IXmlSocketSendContent content)
		{
			await socket.OutputStream.WriteAsync(content.Data, 0, content.Data.Length).ConfigureAwait(false);
			// Flushing after each write pushes the bytes out before the task completes.
			await socket.OutputStream.FlushAsync().ConfigureAwait(false);
		}

		public void Dispose()
		{
			socket.Dispose();
		}
	}
}
