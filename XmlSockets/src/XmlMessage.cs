using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace XmlSockets
{
	/// <summary>
	/// One received message, without its zero byte.
	/// </summary>
	public sealed class XmlMessage
	{
		internal XmlMessage(byte[] message)
		{
			Reader = XmlReader.Create(new MemoryStream(message));
		}

		/// <summary>
		/// Reads the message once; whoever reads it disposes it.
		/// </summary>
		public XmlReader Reader { get; private set; }

		public XElement ToXElement()
		{
			return XElement.Load(Reader);
		}
	}
}
