/*
 * Holds an endpoint's address and port as strings, both set once by the constructor.
 */
using XmlSockets.Internal.AbSystem;

namespace XmlSockets.Internal
{
	sealed class SocketEndPoint : IEndPoint
	{
		public SocketEndPoint(string address, string port)
		{
			Address = address;
			Port = port;
		}

		public string Address { get; private set; }

		public string Port { get; private set; }
	}
}
