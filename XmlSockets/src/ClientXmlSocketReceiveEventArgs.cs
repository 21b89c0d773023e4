using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace XmlSockets
{
	public sealed class ClientXmlSocketReceiveEventArgs : EventArgs
	{
		public ClientXmlSocketReceiveEventArgs(ClientXmlSocket socket)
		{
			Socket = socket;
		}

		public ClientXmlSocket Socket { get; private set; }

		/// <summary>
		/// The complete messages of one read, in the order they arrived.
		/// </summary>
		public IList<XElement> Messages { get; set; }
	}
}
