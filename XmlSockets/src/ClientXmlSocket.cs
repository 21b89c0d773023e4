/*
 * Wraps an XmlSocket as a client that sends XML and raises events. It either connects a fresh
 * socket or adopts one that is already connected, then runs a background receive loop. The loop
 * turns each batch of XmlMessage values into XElements and raises Received, posting through the
 * SynchronizationContext when one is set. close() disposes XmlSocket and sets it to null, which
 * makes Connected false and ends the loop. Close raises Closed before that disposal, and an
 * IOException during receiving closes with that exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using XmlSockets.Internal;
using Windows.Networking.Sockets;
using XmlSockets.Internal.AbSystem;



namespace XmlSockets
{
	public sealed class ClientXmlSocket : IDisposable
	{
		/// <summary>
		/// Captures the calling thread's SynchronizationContext.Current, so Received handlers are
		/// posted there when one exists; with none, they run on the receive thread.
		/// </summary>
		public ClientXmlSocket() : this(new XmlSocketCreateInfo(), SynchronizationContext.Current){}

		public ClientXmlSocket(XmlSocketCreateInfo createInfo, SynchronizationContext synchronizationContext)
		{
			XmlSocket = null;
			this.closed = null;
			this.receive = null;

			this.receiveLoopTask = null;

			SocketCreateInfo = createInfo;
			this.synchronizationContext = synchronizationContext;
		}

		/// <summary>
		/// Dispose returns at once when XmlSocket is already null, so finalizing a closed instance
		/// does nothing.
		/// </summary>
		~ClientXmlSocket()
		{
			Dispose();
		}

        private ClientXmlSocketCloseHandler closed;
        private ClientXmlSocketReceiveHandler receive;
        
		Task receiveLoopTask;
		private SynchronizationContext synchronizationContext;

		public event ClientXmlSocketCloseHandler Closed
		{
			add
			{
				// Compare-and-swap loop: combine onto a snapshot and publish only if the field
				// still holds that snapshot, otherwise retry, so concurrent subscribers never
				// overwrite each other's handlers.
				while (true)
				{
					ClientXmlSocketCloseHandler original = this.closed;
					ClientXmlSocketCloseHandler updated = (ClientXmlSocketCloseHandler)Delegate.Combine(original, value);
					ClientXmlSocketCloseHandler previous = Interlocked.CompareExchange(ref this.closed, updated, original);
					if (ReferenceEquals(previous, original))
					{
						return;
					}
				}
			}
			remove
			{
				// Same retry loop using Delegate.Remove; removing a handler that is not subscribed
				// leaves the list unchanged.
				while (true)
				{
					ClientXmlSocketCloseHandler original = this.closed;
					ClientXmlSocketCloseHandler updated = (ClientXmlSocketCloseHandler)Delegate.Remove(original, value);
					ClientXmlSocketCloseHandler previous = Interlocked.CompareExchange(ref this.closed, updated, original);
					if (ReferenceEquals(previous, original))
					{
						return;
					}
				}
			}
		}

		public event ClientXmlSocketReceiveHandler Received
		{
			add
			{
				// Same lock-free pattern as Closed, applied to the receive handler list.
				while (true)
				{
					ClientXmlSocketReceiveHandler original = this.receive;
					ClientXmlSocketReceiveHandler updated = (ClientXmlSocketReceiveHandler)Delegate.Combine(original, value);
					ClientXmlSocketReceiveHandler previous = Interlocked.CompareExchange(ref this.receive, updated, original);
					if (ReferenceEquals(previous, original))
					{
						return;
					}
				}
			}
			remove
			{
				while (true)
				{
					ClientXmlSocketReceiveHandler original = this.receive;
					ClientXmlSocketReceiveHandler updated = (ClientXmlSocketReceiveHandler)Delegate.Remove(original, value);
					ClientXmlSocketReceiveHandler previous = Interlocked.CompareExchange(ref this.receive, updated, original);
					if (ReferenceEquals(previous, original))
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Reads through XmlSocket, so it is only usable between a successful connect or Create and
		/// the next close.
		/// </summary>
		public IEndPoint LocalEndPoint
		{
			get
			{
				return XmlSocket.LocalEndPoint;
			}
		}

		public XmlSocket XmlSocket { get; private set; }

		public IEndPoint RemorteEndPoint
		{
			get
			{
				return XmlSocket.RemorteEndPoint;
			}
		}

		public XmlSocketCreateInfo SocketCreateInfo {
			get;
			private set;
		}

		/// <summary>
		/// A disconnected leftover socket is disposed and replaced with one built from
		/// SocketCreateInfo. The receive loop starts only after the connect completes, so a failed
		/// connect throws to the caller without starting it.
		/// </summary>
		public async Task ConnectAsync(string hostName, int port)
		{
			if (this.XmlSocket != null && this.XmlSocket.Connected)
			{
				throw new InvalidOperationException("Already connected");
			}
			close();
			this.XmlSocket = new XmlSocket(
				InternalSocket.Create(), 
				this.SocketCreateInfo);

			await this.XmlSocket.ConnectAsync(hostName, port).ConfigureAwait(false);
            receiveLoopStart();
		}
		
		public async Task SendAsync(string message)
		{
			await mustConnectedFunc(async () =>
			{
				await XmlSocket.SendAsync(message).ConfigureAwait(false);
			}).ConfigureAwait(false);		
		}
		
		public async Task SendAsync(XElement message)
		{
			await mustConnectedFunc(async () =>
			{
				await XmlSocket.SendAsync(message).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}

		public async Task SendAsync(XmlSocketSendHandler handler)
		{

			await mustConnectedFunc(async () =>
			{
				await XmlSocket.SendAsync(handler).ConfigureAwait(false);
			}).ConfigureAwait(false);	
		}
		
		/// <summary>
		/// Raises Closed with no exception and the reason "general close", even when nothing is
		/// connected.
		/// </summary>
		public void Close()
		{
			Close(null, "general close");
		}

		/// <summary>
		/// Closed handlers run synchronously on the caller's thread, not posted to the context, and
		/// before disposal, so they still see XmlSocket set.
		/// </summary>
		internal void Close(Exception e, string message)
		{
			onClose(e, message);
			close();	
		}

		public bool Connected {
			get {
                return (this.XmlSocket!=null)? this.XmlSocket.Connected : false;
			}
		}

		/// <summary>
		/// Unlike Close, raises no Closed event but drops every subscriber. The early return means
		/// that after a Close the handlers are kept.
		/// </summary>
		public void Dispose()
		{
			lock (this) {
				if (this.XmlSocket == null) {
					return;
				}
				close();
				this.closed = null;
				this.receive = null;
				this.receiveLoopTask = null;
			}
		}

		/// <summary>
		/// Throws IOException unless the socket is connected. It copies the reader's message size
		/// and buffer sizes into a new SocketCreateInfo so a later ConnectAsync reuses them, then
		/// subscribes the handler and starts receiving at once.
		/// </summary>
		public static ClientXmlSocket Create(XmlSocket xmlSocket, ClientXmlSocketReceiveHandler receiveHandler, SynchronizationContext synchronizationContext = null)
		{
			if (!xmlSocket.Connected) {
				throw new IOException("Socket is Not connected");
			}

			var o = new ClientXmlSocket(new XmlSocketCreateInfo(), synchronizationContext);

			o.XmlSocket = xmlSocket;
            o.SocketCreateInfo = new XmlSocketCreateInfo();
            o.SocketCreateInfo.MaxMessageSize = xmlSocket.Reader.MaxMessageSize;
            o.SocketCreateInfo.RecieveBuffer = xmlSocket.Reader.stream.Capacity;
            o.SocketCreateInfo.RecieveTmpBuffer = xmlSocket.Reader.ReceiveTmpBufferSize;
            
			o.Received += receiveHandler;
			o.receiveLoopStart();

			return o;
		}

		public static ClientXmlSocket Create(StreamSocket socket, ClientXmlSocketReceiveHandler receiveHandler, SynchronizationContext synchronizationContext = null)
		{
			return Create(XmlSockets.XmlSocket.Create(socket), receiveHandler, synchronizationContext);
		}

		
		
		
		/// <summary>
		/// The loop task is stored, not awaited, so the caller returns while receiving continues.
		/// </summary>
		void receiveLoopStart()
		{
			this.receiveLoopTask = receiveStartAsync();
		}

		private async Task receiveStartAsync()
		{
			await receiveLoop().ConfigureAwait(false);
		}

		private void onReceive(ClientXmlSocketReceiveEventArgs args)
		{
			this.receive?.Invoke(args);
		}

		private void onClose(Exception e, string reason)
		{
			var args = new ClientXmlSocketCloseEventArgs(this);
			args.Reason = reason;
			args.Exception = e;
			this.closed?.Invoke(args);
		}

		private async Task receiveLoop()
		{
			try {
				await mustConnectedFunc(async () =>
				{
					// StartNew with an async lambda yields a Task<Task>; Unwrap makes the await
					// wait for the whole receive loop, not just its start.
					await Task.Factory.StartNew(async () =>
					{
						XmlSocketReceiveHandler handler = null;
						// All messages in a batch are converted, and each Reader disposed, before
						// any handler runs; with a context, args are handled later on that
						// context.
						handler = (IEnumerable<XmlMessage> messages) =>
						{
							IList<XElement> elements = null;

							var args = new ClientXmlSocketReceiveEventArgs(this);
							elements = new List<XElement>();

							foreach (var e in messages) {
								using (e.Reader) {
									elements.Add(e.ToXElement());
								}
							}
							args.Messages = elements;
							if (this.synchronizationContext != null) {
								this.synchronizationContext.Post((sender) =>
								{
									this.onReceive(args);
								}, this);
							} else {
								this.onReceive(args);
							}
						};
						// Receiving repeats until Connected turns false, which includes Close or
						// Dispose clearing XmlSocket, even between the check and the next read.
						do {
							await (XmlSocket?.ReceiveAsync(handler) ?? Task.CompletedTask).ConfigureAwait(false);
						} while (Connected);
					}).Unwrap().ConfigureAwait(false);
				}).ConfigureAwait(false);
			} catch (System.IO.IOException e) {
				// Close clears XmlSocket, so a read failure caused by an explicit Close raises no
				// second Closed event. Other exception types are not caught and stay in
				// receiveLoopTask.
				if (this.Connected) {
					this.Close(e, e.Message);
				}
			}
		}

		/// <summary>
		/// Repeated calls are harmless because XmlSocket is null after the first.
		/// </summary>
		private void close()
		{
			if (XmlSocket != null) {
				XmlSocket.Dispose();
				this.XmlSocket = null;
			}
		}

		/// <summary>
		/// Connection is checked once before the action starts; a close during the action is not
		/// detected here.
		/// </summary>
		private async Task mustConnectedFunc(Func<Task> action)
		{
			if(!this.Connected){
				throw new InvalidOperationException("Socket is Not connected");
			}
						
			await action().ConfigureAwait(false);
		}
	}
}
