/*
 * Creates a transparent remoting proxy that implements the service contract T, where every call
 * opens a fresh channel to the endpoint configured for T, invokes the method on it and disposes
 * the channel. The endpoint is read once from client configuration when the proxy is created.
 * Calling a method named Dispose cancels the token source shared by the channel creations and
 * marks the proxy disposed, after which every other call throws ObjectDisposedException. CanCastTo
 * lets the proxy be cast to IDisposable as well as to T's types, so callers can dispose it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools
{
    ///<summary>
    /// Simple wrapper of typed WCF client channel.
    /// Each method call of the created proxy object is executed through a newly created service channel.
    ///</summary>
    public static class WcfProxyWrapper
    {
        public static T Create<T>() where T : class
        {
            return (T) new ProxyProvider<T>().GetTransparentProxy();
        }

        private class ProxyProvider<T> : RealProxy, IDisposable, IRemotingTypeInfo
            where T : class
        {
            private volatile bool isDisposed;
            private readonly ServiceEndpoint endpoint;
            /// <summary>
            /// Passed to every channel creation and cancelled on Dispose.
            /// </summary>
            private readonly CancellationTokenSource tokenSource = new CancellationTokenSource();

            public ProxyProvider() : base(typeof (T))
            {
                // The "*" name lets WCF pick the configured endpoint for T; the factory is used
                // only to read that endpoint and is disposed right away.
                using (var channelFactory = new ChannelFactory<T>("*"))
                {
                    endpoint = channelFactory.Endpoint;
                }
            }

            public void Dispose()
            {
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;
                tokenSource.Cancel();
            }

            public override IMessage Invoke(IMessage call)
            {
                var methodCall = call as IMethodCallMessage;
                if (methodCall != null)
                {
                    // Any method named Dispose is matched by name alone, whatever interface
                    // declares it, and returns with no value.
                    if (methodCall.MethodName == "Dispose")
                    {
                        Dispose();
                        return new ReturnMessage(null, null, 0, methodCall.LogicalCallContext, methodCall);
                    }

                    if (isDisposed)
                    {
                        throw new ObjectDisposedException("ProxyProvider");
                    }

                    return InvokeServiceMethod(methodCall);
                }

                if (isDisposed)
                {
                    throw new ObjectDisposedException("ProxyProvider");
                }

                // Messages that are not method calls are returned unchanged.
                return call;
            }

            private IMessage InvokeServiceMethod(IMethodCallMessage methodCall)
            {
                try
                {
                    using (ServiceProxy<T> serviceProxy = ServiceUtil.CreateChannel<T>(endpoint.Address, endpoint.Binding, tokenSource.Token))
                    {
                        // The contract method is invoked by reflection on this call's channel and
                        // its return value is passed back with no out arguments.
                        return new ReturnMessage(methodCall.MethodBase.Invoke(serviceProxy.Proxy, methodCall.InArgs), null, 0, methodCall.LogicalCallContext, methodCall);
                    }
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps exceptions thrown by the service call, so the inner one is
                    // thrown to give callers the service's own exception.
                    throw e.InnerException ?? e;
                }
            }

            public bool CanCastTo(Type fromType, object o)
            {
                // Also allows casts to any type assignable from IDisposable, which is what makes
                // casting the proxy to IDisposable succeed.
                return fromType.IsAssignableFrom(typeof (T)) || fromType.IsAssignableFrom(typeof(IDisposable));
            }

            public string TypeName
            {
                get { return GetProxiedType().FullName; }
                set { throw new NotSupportedException(); }
            }
        }
    }
}
