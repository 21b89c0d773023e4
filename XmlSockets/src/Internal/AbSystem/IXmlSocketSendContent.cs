namespace XmlSockets.Internal.AbSystem
{
    /// <summary>
    /// The bytes to send, zero bytes included.
    /// </summary>
    interface IXmlSocketSendContent
    {
        byte[] Data { get; }
    }
}
