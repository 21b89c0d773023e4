/*
 * Tests ClientXmlSocket against a real TcpListener on a loopback port that the system picks, with
 * the stream of the accepted connection acting as the peer. Connect attaches handlers before
 * connecting, and they copy each received element and each Closed event into blocking collections,
 * so a test waits up to five seconds for each item it expects instead of sleeping. xUnit builds a
 * new instance for each test, so the constructor starts a fresh listener and Dispose disposes the
 * last client and stops the listener.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Networking;
using Windows.Networking.Sockets;
using Xunit;

namespace XmlSockets.Tests
{
    public class ClientXmlSocketTests : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Handlers fill these as events fire, and the test thread takes from them through Next,
        /// which blocks until an item arrives or the wait runs out.
        /// </summary>
        private readonly BlockingCollection<XElement> received = new BlockingCollection<XElement>();
        private readonly BlockingCollection<ClientXmlSocketCloseEventArgs> closed = new BlockingCollection<ClientXmlSocketCloseEventArgs>();
        private ClientXmlSocket client;
        private NetworkStream peer;

        public ClientXmlSocketTests()
        {
            listener.Start();
        }

        private int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The accept starts before ConnectAsync and is awaited after it, so peer is the server end
        /// of the connection this client made; a null info means the default buffer sizes.
        /// </summary>
        private async Task Connect(XmlSocketCreateInfo info = null, SynchronizationContext context = null)
        {
            client = new ClientXmlSocket(info ?? new XmlSocketCreateInfo(), context);
            Watch(client);
            var accept = listener.AcceptTcpClientAsync();
            await client.ConnectAsync("127.0.0.1", Port);
            peer = (await accept).GetStream();
        }

        private void Watch(ClientXmlSocket socket)
        {
            socket.Received += e => { foreach (var m in e.Messages) received.Add(m); };
            socket.Closed += e => closed.Add(e);
        }

        private void PeerSends(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            peer.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Fails the test with "nothing arrived" after 5000 ms, so a missing message or close event
        /// cannot hang the run.
        /// </summary>
        private static T Next<T>(BlockingCollection<T> items)
        {
            T item;
            Assert.True(items.TryTake(out item, 5000), "nothing arrived");
            return item;
        }

        /// <summary>
        /// Reads exactly as many bytes as expected takes in UTF-8, looping because one Read may
        /// return fewer; for "&lt;a&gt;é&lt;/a&gt;\0" that is 10 bytes, since é takes two. The
        /// five-second ReadTimeout turns bytes that never come into an exception rather than a
        /// hang.
        /// </summary>
        private void AssertPeerReads(string expected)
        {
            var bytes = new byte[Encoding.UTF8.GetByteCount(expected)];
            peer.ReadTimeout = 5000;
            for (var read = 0; read < bytes.Length;)
                read += peer.Read(bytes, read, bytes.Length - read);
            Assert.Equal(expected, Encoding.UTF8.GetString(bytes));
        }

        public void Dispose()
        {
            if (client != null) client.Dispose();
            listener.Stop();
        }

        [Fact]
        public async Task ConnectReportsBothEndPoints()
        {
            await Connect();
            Assert.True(client.Connected);
            Assert.Equal("127.0.0.1", client.RemorteEndPoint.Address);
            Assert.Equal(Port.ToString(), client.RemorteEndPoint.Port);
            Assert.Equal("127.0.0.1", client.LocalEndPoint.Address);
            Assert.NotEqual("0", client.LocalEndPoint.Port);
        }

        [Fact]
        public async Task SendsStringElementAndHandlerEachEndedByZero()
        {
            await Connect();
            await client.SendAsync("<a>é</a>");
            await client.SendAsync(new XElement("b", new XAttribute("x", 1)));
            await client.SendAsync(writer => writer.WriteElementString("c", "3"));
            // The expected bytes require the XElement to go out without an XML declaration and its
            // empty element as "<b x=\"1\" />", with a space before the slash.
            AssertPeerReads("<a>é</a>\0<b x=\"1\" />\0<c>3</c>\0");
        }

        [Fact]
        public async Task ReceivesEachCompleteMessageAsElement()
        {
            await Connect();
            PeerSends("<a>1</a>\0<b/>\0");
            Assert.Equal("<a>1</a>", Next(received).ToString());
            Assert.Equal("b", Next(received).Name.LocalName);
        }

        [Fact]
        public async Task MessageSplitOverReadsWaitsForTheRest()
        {
            // With at most three bytes per read, the 19 bytes of "<long>text</long>\0<" take at
            // least seven reads, so the first message is rebuilt from pieces and the trailing "<"
            // must be held until "b/>\0" completes "<b/>".
            await Connect(new XmlSocketCreateInfo { RecieveTmpBuffer = 3 });
            PeerSends("<long>text</long>\0<");
            Assert.Equal("text", Next(received).Value);
            PeerSends("b/>\0");
            Assert.Equal("b", Next(received).Name.LocalName);
        }

        [Fact]
        public async Task NotXmlMessageIsSkipped()
        {
            await Connect();
            // The text before the first zero byte is not XML; it must be dropped without closing
            // the connection, so "<a/>" still arrives and nothing else does.
            PeerSends("not xml\0<a/>\0");
            Assert.Equal("a", Next(received).Name.LocalName);
            Assert.Empty(received);
        }

        [Fact]
        public async Task TooLargeMessageClosesWithIOException()
        {
            // The 17 bytes of "<a>0123456789</a>" exceed the limit of 8, so the connection must
            // close with an IOException before any element is delivered.
            await Connect(new XmlSocketCreateInfo { MaxMessageSize = 8 });
            PeerSends("<a>0123456789</a>\0");
            Assert.IsType<IOException>(Next(closed).Exception);
            Assert.Empty(received);
        }

        [Fact]
        public async Task CloseDisposeAndServerClosing()
        {
            await Connect();
            client.Close();
            var args = Next(closed);
            Assert.Equal("general close", args.Reason);
            Assert.Null(args.Exception);
            Assert.False(client.Connected);

            await Connect();
            peer.Close();
            Assert.IsType<IOException>(Next(closed).Exception);

            await Connect();
            client.Dispose();
            Assert.False(client.Connected);
            // Dispose must not raise Closed; the test waits 300 ms to be sure none comes.
            Assert.False(closed.TryTake(out args, 300));
        }

        [Fact]
        public async Task WrongStateThrows()
        {
            client = new ClientXmlSocket(new XmlSocketCreateInfo(), null);
            await Assert.ThrowsAsync<InvalidOperationException>(() => client.SendAsync("<a/>"));
            await Connect();
            await Assert.ThrowsAsync<InvalidOperationException>(() => client.ConnectAsync("127.0.0.1", Port));
        }

        [Fact]
        public async Task WrapsConnectedStreamSocketOrXmlSocket()
        {
            // Both ends connect before the socket is wrapped, so ClientXmlSocket takes over an
            // open connection; the handler keeps only the first message of each event, which is
            // enough because the peer sends one at a time.
            var accept = listener.AcceptTcpClientAsync();
            var socket = new StreamSocket();
            await socket.ConnectAsync(new HostName("127.0.0.1"), Port.ToString());
            peer = (await accept).GetStream();
            client = ClientXmlSocket.Create(socket, e => received.Add(e.Messages[0]));
            PeerSends("<a/>\0");
            Assert.Equal("a", Next(received).Name.LocalName);

            accept = listener.AcceptTcpClientAsync();
            socket = new StreamSocket();
            await socket.ConnectAsync(new HostName("127.0.0.1"), Port.ToString());
            peer = (await accept).GetStream();
            client = ClientXmlSocket.Create(XmlSocket.Create(socket), e => received.Add(e.Messages[0]));
            await client.SendAsync("<b/>");
            AssertPeerReads("<b/>\0");
            PeerSends("<c/>\0");
            Assert.Equal("c", Next(received).Name.LocalName);
        }

        [Fact]
        public async Task ReceivedIsPostedThroughTheSynchronizationContext()
        {
            // CountingContext runs each posted callback at once on the posting thread and counts
            // it, so one message must cost exactly one Post.
            var context = new CountingContext();
            await Connect(null, context);
            PeerSends("<a/>\0");
            Assert.Equal("a", Next(received).Name.LocalName);
            Assert.Equal(1, context.Posts);
        }

        private class CountingContext : SynchronizationContext
        {
            public int Posts;

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref Posts);
                d(state);
            }
        }
    }
}
