using System.Collections.Generic;
using System.Xml;

namespace XmlSockets
{
	public delegate void XmlSocketReceiveHandler(IEnumerable<XmlMessage> messages);

	/// <summary>
	/// Writes one message; the zero byte that ends it is added after the writer is closed.
	/// </summary>
	public delegate void XmlSocketSendHandler(XmlWriter writer);

	public delegate void ClientXmlSocketReceiveHandler(ClientXmlSocketReceiveEventArgs args);

	public delegate void ClientXmlSocketCloseHandler(ClientXmlSocketCloseEventArgs args);
}
