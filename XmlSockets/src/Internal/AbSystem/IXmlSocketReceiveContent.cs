namespace XmlSockets.Internal.AbSystem
{
    /// <summary>
    /// The bytes of one read; none means the peer closed the connection.
    /// </summary>
    interface IXmlSocketReceiveContent
    {
        byte[] Data { get; }
    }
}
