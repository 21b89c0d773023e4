/*
 * Defines the socket behind the library: async connect, receive and send of XML socket content,
 * plus both endpoints.
 */
namespace XmlSockets.Internal.AbSystem
{
    using System;
    using System.Threading.Tasks;

    interface IInternalSocket : IDisposable
    {
        /// <summary>
        /// The port is an int here, while IEndPoint reports ports as strings.
        /// </summary>
        Task ConnectAsync(string hostName, int port);
        Task<IXmlSocketReceiveContent> ReceiveAsync(int size);
        Task SendAsync(IXmlSocketSendContent content);
        IEndPoint LocalEndPoint { get; }
        IEndPoint RemorteEndPoint { get; }
    }
}
