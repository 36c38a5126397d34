/*
 * A WCF service behaviour attaches one log4net error handler to each channel dispatcher of the
 * host when dispatch behaviour is applied. The handler logs every unhandled service exception and
 * leaves the fault message untouched.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools.ErrorsHandling
{
	public class ErrorServiceBehavior : System.ServiceModel.Description.IServiceBehavior
	{
		public void Validate(
			System.ServiceModel.Description.ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase)
		{
		}

		public void AddBindingParameters(
			System.ServiceModel.Description.ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase,
			System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints,
			BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(
			System.ServiceModel.Description.ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase)
		{
			// One handler instance is shared by all dispatchers; it keeps no state but the static
			// logger.
			var errorHandler = new Log4NetErrorHandler();

			foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
			{
				channelDispatcher.ErrorHandlers.Add(errorHandler);
			}
		}
	}

	public class Log4NetErrorHandler : IErrorHandler
	{
		static readonly ILog Logger = LogManager.GetLogger("ErrorHandler");

		public void ProvideFault(
			Exception error,
			MessageVersion version,
			ref Message fault)
		{
		}

		public bool HandleError(Exception exception)
		{
			Logger.Error("Unhandled exception in WCF service: ", exception);

			// Returning false tells WCF the error is not handled, so its default handling of the
			// session and instance context goes on.
			return false;
		}
	}
}
