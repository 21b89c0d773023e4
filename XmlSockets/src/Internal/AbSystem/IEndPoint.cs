/*
 * Describes one end of a connection as an address and port, both strings.
 */
namespace XmlSockets.Internal.AbSystem
{
    public interface IEndPoint
    {
        string Address { get; }
        string Port { get; }
    }
}
