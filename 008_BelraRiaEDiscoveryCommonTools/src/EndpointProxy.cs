/*
 * Makes each call over a fresh channel: Execute builds a factory from the named endpoint
 * configuration, opens a channel to the stored address, runs the callback and then closes the
 * factory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BelraRia.EDiscovery.Common.Tools
{
	public abstract class EndpointProxy<TContract>
	{
		private readonly EndpointAddress endpointAddress;
		private readonly string endpointConfigurationName;

		protected EndpointProxy(string endpointUri, string endpointConfigurationName)
		{
			endpointAddress = new EndpointAddress(endpointUri);
			this.endpointConfigurationName = endpointConfigurationName;
		}

		protected void Execute(Action<TContract> func)
		{
			Execute(channel =>
			{
				func.Invoke(channel);
				return 0;
			});
		}

		protected TResult Execute<TResult>(Func<TContract, TResult> func)
		{
			ChannelFactory<TContract> factory = null;
			try
			{
				factory = new ChannelFactory<TContract>(endpointConfigurationName);
				var result = func.Invoke(factory.CreateChannel(endpointAddress));
				factory.Close();
				return result;
			}
			catch (Exception)
			{
				// The factory is aborted rather than closed after any failure, including one in
				// Close; null means the factory constructor itself threw.
				factory?.Abort();
				throw;
			}
		}
	}
}
