/*
 * Wraps a WCF client channel for contract T, built from an address and binding or from a service
 * endpoint, with an optional cancellation token. Construction raises the serializer's object graph
 * limit, creates the channel and, for a cancellable token, starts a watcher that aborts the
 * channel on cancellation. Proxy hands out the channel until disposal or cancellation; Dispose
 * stops the watcher and closes the channel, then the factory.
 */
using log4net;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class ServiceProxy<T> : IServiceProxy<T>, IDisposable
		where T : class
	{
		private static readonly ILog Logger = LogManager.GetLogger("ServiceProxy");

		private readonly CancellationToken token;

		private readonly ChannelFactory<T> factory;

		private readonly T channel;
		private bool isDisposed;

		public T Proxy
		{
			get
			{
				if (isDisposed)
				{
					throw new ObjectDisposedException("ServiceProxy");
				}
				// After the caller's token is cancelled, each access throws
				// OperationCanceledException.
				token.ThrowIfCancellationRequested();
				return channel;
			}
		}
		/// <summary>
		/// Null for the testing constructor, which sets no factory.
		/// </summary>
		public Uri Uri => factory?.Endpoint.Address?.Uri;

		private readonly CancellationTokenSource waitForCancellationToken = new CancellationTokenSource();

		//used for testing purposes
		protected ServiceProxy(T channel)
		{
			this.channel = channel;
		}

		public ServiceProxy(string uriString, Binding binding, CancellationToken token)
			: this(new EndpointAddress(new Uri(uriString)), binding, token)
		{ }

		public ServiceProxy(ServiceEndpoint endpoint, CancellationToken token)
			: this(() => new ChannelFactory<T>(endpoint), token)
		{ }

		public ServiceProxy(EndpointAddress endpointAddress, Binding binding, CancellationToken token)
			: this(() => new ChannelFactory<T>(binding, endpointAddress), token)
		{ }

		private ServiceProxy(Func<ChannelFactory<T>> factoryBuilder, CancellationToken token)
		{
			this.token = token;
			factory = factoryBuilder();

			//we need this at the moment because of the long running data stream proxies
			// WCF does not handle interruption well, so when we stop executing our
			// FilePathPiper the floodgates are closed and our next call will fail
			// the entire service. We need to do this in another way.
			foreach (var operation in factory.Endpoint.Contract.Operations)
			{
				var dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
				if (dataContractBehavior != null)
				{
					// Lifts the limit on how many objects one message may carry, for operations
					// that use the data contract serializer.
					dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
				}
			}
			channel = factory.CreateChannel();

			// Without a cancellable token, no watcher is started.
			if (token == CancellationToken.None)
			{
				return;
			}

			Task.Factory.StartNew(() =>
			{
				try
				{
					// Index 0 is the caller's token; index 1 is the internal source that Dispose
					// cancels, which just ends the task.
					int index = WaitHandle.WaitAny(new[] { token.WaitHandle, waitForCancellationToken.Token.WaitHandle });
					if (index == 0)
					{
						((IClientChannel)channel).Abort();
					}
				}
				catch (Exception ex)
				{
					Logger.Error("Error occured during service proxy cancellation - service type: " + typeof(T).FullName, ex);
				}
			}).DummyContinueWith();
		}

		public virtual void Dispose()
		{
			if (isDisposed)
				return;

			isDisposed = true;
			// Wakes the watcher so it exits without aborting the channel.
			waitForCancellationToken.Cancel();

			CloseCommunication((IClientChannel)channel);
			CloseCommunication(factory);
		}

		private static void CloseCommunication(ICommunicationObject obj)
		{
			switch (obj.State)
			{
				// A faulted object cannot be closed, only aborted.
				case CommunicationState.Faulted:
					obj.Abort();
					return;
				case CommunicationState.Opening:
				case CommunicationState.Opened:
				case CommunicationState.Closing:
					// A failed graceful close falls back to Abort, so the object is still
					// released.
					try
					{
						obj.Close();
					}
					catch (Exception ex)
					{
						Logger.Warn("Error during communication object closing - service type: " + typeof(T).FullName, ex);
						obj.Abort();
					}
					return;
				case CommunicationState.Closed:
				case CommunicationState.Created:
					return; //no action required
				default:
					// Reached only for a value outside the six defined states.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
