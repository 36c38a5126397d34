namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    using Contracts.V1;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;

    /// <summary>
    /// WSDL generation based utilities for the web service.
    /// </summary>
    public static class WebServiceUtils
    {
        /// <summary>
        /// Channels based on server URL and optionally credentials are cached here
        /// </summary>
        private static readonly IDictionary<string, ChannelFactory> ChannelFactoryCache = new Dictionary<string, ChannelFactory>();

        /// <summary>
        /// Default operation timeout when no custom operation timeout is provided.
        /// </summary>
        private static readonly TimeSpan DefaultOperationTimout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Helper object to prevent concurrent access to the cache.
        /// </summary>
        private static readonly object LockerObject = new object();

        /// <summary>
        /// Create a service client instance
        /// </summary>
        /// <typeparam name="T">Service contract</typeparam>
        /// <param name="serviceUrl">Url of the service, i.e. http://localhost/MyWebService.Host/TextAnalyticsService.svc</param>
        /// <param name="credential">Credentials to be used for the service (or <see langword="null"/> for the default credentials).</param>
        /// <param name="operationTimeoutOverride">Optional parameter to override the default operation timeout, default is 5 minutes</param>
        /// <returns>Client that can call  the web service</returns>
        public static T CreateService<T>(string serviceUrl, NetworkCredential credential = null, TimeSpan? operationTimeoutOverride = null)
        {
            // The shared Dictionary cache is not thread-safe, so lookup, insert and channel
            // creation all happen under this lock.
            lock (LockerObject)
            {
                // An empty URL is also rejected, with the same exception type as a null one.
                if (string.IsNullOrEmpty(serviceUrl))
                {
                    throw new ArgumentNullException(nameof(serviceUrl));
                }

                // With no override, the timeout is five minutes.
                TimeSpan operationTimeout = operationTimeoutOverride ?? DefaultOperationTimout;

                T client = CreateChannelFactoryWithCache<T>(serviceUrl, credential).CreateChannel();

                // The timeout is set per channel, not per cached factory, so calls that share a
                // factory can still use different timeouts.
                if (client is IContextChannel context)
                {
                    context.OperationTimeout = operationTimeout;
                }

                return client;
            }
        }

        /// <summary>
        /// Create a channel factory for a given service, URL and credentials
        /// </summary>
        /// <typeparam name="T">Service contract</typeparam>
        /// <param name="serviceUri">Url of the service, i.e. http://localhost/MyWebService.Host/TextAnalyticsService.svc</param>
        /// <param name="credential">Credentials to be used for the service (or <see langword="null"/> for the default credentials).</param>
        /// <returns>Client that can call  the web service</returns>
        private static ChannelFactory<T> CreateChannelFactoryWithCache<T>(
            string serviceUri,
            NetworkCredential credential = null)
        {
            ChannelFactory<T> channelFactory;
            string cacheKey = credential != null
                ? typeof(T).Name + ":" + serviceUri + ":" + credential.Domain + "\\" + credential.UserName + ":" + credential.Password
                : typeof(T).Name + ":" + serviceUri + ":" + System.Threading.Thread.CurrentPrincipal.Identity.Name;

            // A factory found here was built for this key, and the key starts with the contract
            // type name, so the cast holds.
            if (ChannelFactoryCache.TryGetValue(cacheKey, out ChannelFactory channelFactoryObj))
            {
                channelFactory = (ChannelFactory<T>)channelFactoryObj;
            }
            else
            {
                channelFactory = CreateChannelFactory<T>(serviceUri, credential);
                ChannelFactoryCache.Add(cacheKey, channelFactory);
            }

            return channelFactory;
        }

        /// <summary>
        /// Create a channel factory for a given service, URL and credentials
        /// </summary>
        /// <typeparam name="T">Service contract</typeparam>
        /// <param name="serviceUrl">Url of the service, i.e. http://localhost/MyWebService.Host/TextAnalyticsService.svc</param>
        /// <param name="credential">Credentials to be used for the service (or <see langword="null"/> for the default credentials).</param>
        /// <returns>Client that can call  the web service</returns>
        private static ChannelFactory<T> CreateChannelFactory<T>(
            string serviceUrl,
            NetworkCredential credential = null)
        {
            Uri uri = new Uri(serviceUrl);

            HttpTransportBindingElement httpBindingElement = string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase)
                ? new HttpsTransportBindingElement()
                : new HttpTransportBindingElement();

            // Both limits are raised to the maximum so large document pages are not rejected for
            // size.
            httpBindingElement.MaxReceivedMessageSize = int.MaxValue;
            httpBindingElement.MaxBufferSize = int.MaxValue;
            // NTLM means the service authenticates the caller's Windows identity rather than
            // anonymous or basic credentials.
            httpBindingElement.AuthenticationScheme = AuthenticationSchemes.Ntlm;

            CustomBinding customBinding = new CustomBinding(
                new BindingElementCollection
                {
                    // The reader quotas are raised too, or one long string or byte array value
                    // would still fail a whole page.
                    new BinaryMessageEncodingBindingElement { ReaderQuotas = { MaxStringContentLength = int.MaxValue, MaxArrayLength = int.MaxValue } },
                    httpBindingElement
                });

            var channelFactory = new ChannelFactory<T>(
                customBinding,
                new EndpointAddress(uri));

            // Without an explicit credential the factory keeps its default Windows credentials.
            if (channelFactory.Credentials != null && credential != null)
            {
                channelFactory.Credentials.Windows.ClientCredential = credential;
            }
            // Mono's HTTP channel takes the NTLM user from UserName and refuses an empty one, as
            // the default credentials have there, so the current user's name stands in for it.
            channelFactory.Credentials.UserName.UserName = string.IsNullOrEmpty(credential?.UserName) ? Environment.UserName : credential.UserName;
            channelFactory.Credentials.UserName.Password = credential?.Password;

            return channelFactory;
        }
    }
}
