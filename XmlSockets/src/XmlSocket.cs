using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Windows.Networking.Sockets;
using XmlSockets.Internal;
using XmlSockets.Internal.AbSystem;

namespace XmlSockets
{
	/// <summary>
	/// Sends and receives messages of UTF-8 XML text, each ended by one zero byte.
	/// </summary>
	public sealed class XmlSocket : IDisposable
	{
		private readonly IInternalSocket socket;

		internal XmlSocket(IInternalSocket socket, XmlSocketCreateInfo createInfo)
		{
			this.socket = socket;
			Reader = new XmlMessageReader(createInfo);
		}

		/// <summary>
		/// True from the connection until Dispose, also after the peer has closed.
		/// </summary>
		public bool Connected { get; private set; }

		public IEndPoint LocalEndPoint
		{
			get
			{
				return socket.LocalEndPoint;
			}
		}

		public IEndPoint RemorteEndPoint
		{
			get
			{
				return socket.RemorteEndPoint;
			}
		}

		internal XmlMessageReader Reader { get; private set; }

		public async Task ConnectAsync(string hostName, int port)
		{
			await socket.ConnectAsync(hostName, port).ConfigureAwait(false);
			Connected = true;
		}

		public async Task SendAsync(string message)
		{
			await socket.SendAsync(new XmlSocketContent(Encoding.UTF8.GetBytes(message + "\0"))).ConfigureAwait(false);
		}

		public async Task SendAsync(XElement message)
		{
			await SendAsync(writer => message.WriteTo(writer)).ConfigureAwait(false);
		}

		public async Task SendAsync(XmlSocketSendHandler handler)
		{
			var stream = new MemoryStream();
			var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true };
			using (var writer = XmlWriter.Create(stream, settings)) {
				handler(writer);
			}
			stream.WriteByte(0);
			await socket.SendAsync(new XmlSocketContent(stream.ToArray())).ConfigureAwait(false);
		}

		/// <summary>
		/// Reads once and hands the messages completed by that read to handler, which is not called
		/// when none completed. Throws IOException when the peer has closed or a message is too large.
		/// </summary>
		public async Task ReceiveAsync(XmlSocketReceiveHandler handler)
		{
			var data = (await socket.ReceiveAsync(Reader.ReceiveTmpBufferSize).ConfigureAwait(false)).Data;
			if (data.Length == 0) {
				throw new IOException("The connection was closed by the remote host");
			}
			var messages = new List<XmlMessage>();
			var offset = 0;
			while (offset < data.Length) {
				XmlMessage message;
				if (Reader.Read(data, ref offset, out message) == MessageReadState.Completed) {
					messages.Add(message);
				}
			}
			if (messages.Count > 0) {
				handler(messages);
			}
		}

		/// <summary>
		/// Wraps a StreamSocket that is already connected.
		/// </summary>
		public static XmlSocket Create(StreamSocket socket)
		{
			var o = new XmlSocket(InternalSocket.Create(socket), new XmlSocketCreateInfo());
			o.Connected = true;
			return o;
		}

		public void Dispose()
		{
			Connected = false;
			socket.Dispose();
		}
	}
}
