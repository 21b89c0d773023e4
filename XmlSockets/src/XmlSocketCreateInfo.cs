namespace XmlSockets
{
	/// <summary>
	/// Sizes, in bytes, of the buffers that an XmlSocket reads with.
	/// </summary>
	public sealed class XmlSocketCreateInfo
	{
		public XmlSocketCreateInfo()
		{
			MaxMessageSize = 1024 * 1024;
			RecieveBuffer = 4096;
			RecieveTmpBuffer = 4096;
		}

		/// <summary>
		/// A message longer than this, without its zero byte, ends the connection.
		/// </summary>
		public int MaxMessageSize { get; set; }

		/// <summary>
		/// Initial capacity of the buffer that holds a message until its zero byte arrives.
		/// </summary>
		public int RecieveBuffer { get; set; }

		/// <summary>
		/// Most bytes taken from the socket in one read.
		/// </summary>
		public int RecieveTmpBuffer { get; set; }
	}
}
