using System;

namespace XmlSockets
{
	public sealed class ClientXmlSocketCloseEventArgs : EventArgs
	{
		public ClientXmlSocketCloseEventArgs(ClientXmlSocket socket)
		{
			Socket = socket;
		}

		public ClientXmlSocket Socket { get; private set; }

		public string Reason { get; set; }

		/// <summary>
		/// The read failure that closed the socket; null for Close().
		/// </summary>
		public Exception Exception { get; set; }
	}
}
