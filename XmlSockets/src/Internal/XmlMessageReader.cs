using System;
using System.IO;
using System.Xml;

namespace XmlSockets.Internal
{
	/// <summary>
	/// Splits received bytes at zero bytes. The part of a message that has no zero byte yet waits in
	/// stream for the next read.
	/// </summary>
	sealed class XmlMessageReader
	{
		internal readonly MemoryStream stream;

		public XmlMessageReader(XmlSocketCreateInfo createInfo)
		{
			MaxMessageSize = createInfo.MaxMessageSize;
			ReceiveTmpBufferSize = createInfo.RecieveTmpBuffer;
			stream = new MemoryStream(createInfo.RecieveBuffer);
		}

		public int MaxMessageSize { get; private set; }

		public int ReceiveTmpBufferSize { get; private set; }

		/// <summary>
		/// Reads from offset up to and including the next zero byte, or to the end of data, and moves
		/// offset past what was read. message is set only when the state is Completed.
		/// </summary>
		public MessageReadState Read(byte[] data, ref int offset, out XmlMessage message)
		{
			message = null;
			var end = Array.IndexOf(data, (byte)0, offset);
			var count = (end < 0 ? data.Length : end) - offset;
			if (stream.Length + count > MaxMessageSize) {
				throw new IOException("The message is larger than " + MaxMessageSize + " bytes");
			}
			stream.Write(data, offset, count);
			if (end < 0) {
				offset = data.Length;
				return MessageReadState.NotCompleted;
			}
			offset = end + 1;
			var bytes = stream.ToArray();
			stream.SetLength(0);
			if (!isXml(bytes)) {
				return MessageReadState.NotXmlMessage;
			}
			message = new XmlMessage(bytes);
			return MessageReadState.Completed;
		}

		private static bool isXml(byte[] bytes)
		{
			try {
				using (var reader = XmlReader.Create(new MemoryStream(bytes))) {
					while (reader.Read()) {
					}
				}
				return true;
			} catch (XmlException) {
				return false;
			}
		}
	}
}
