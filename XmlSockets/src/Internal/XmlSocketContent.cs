/*
 * Wraps one byte array, kept as given without a copy, as content for both sending and receiving.
 */
using XmlSockets.Internal.AbSystem;

namespace XmlSockets.Internal
{
	sealed class XmlSocketContent : IXmlSocketReceiveContent, IXmlSocketSendContent
	{
		public XmlSocketContent(byte[] data)
		{
			Data = data;
		}

		public byte[] Data { get; private set; }
	}
}
