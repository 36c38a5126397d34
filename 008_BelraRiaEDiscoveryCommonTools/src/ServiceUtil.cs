/*
 * Creates ServiceProxy<T> client proxies for WCF contracts from a URI, address, endpoint or
 * configuration, over bindings built once as shared static instances. The
 * CreateCustomBindingChannel overloads pick a binary-encoded binding from the URI scheme through
 * ConstructBinding. The CreateChannel overloads use the basic HTTP DefaultBinding, a
 * caller-supplied binding, or the endpoint declared in configuration. Every built-in binding
 * raises message-size limits and reader quotas to int.MaxValue and uses the same 121-minute open,
 * close, send and receive timeouts.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Xml;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class ServiceUtil
	{
		/// <summary>
		/// SOAP over plain HTTP with Windows authentication at the transport level and no TLS.
		/// These binding objects are shared by every proxy made from them, so changing a property
		/// affects all later channels.
		/// </summary>
		public static readonly Binding DefaultBinding = new BasicHttpBinding
		{
			Security = new BasicHttpSecurity
			{
				Mode = BasicHttpSecurityMode.TransportCredentialOnly,
				Transport = new HttpTransportSecurity
				{
					ClientCredentialType = HttpClientCredentialType.Windows
				}
			},
			MaxReceivedMessageSize = int.MaxValue,
			MaxBufferSize = int.MaxValue,
			MaxBufferPoolSize = int.MaxValue,
			ReaderQuotas = new XmlDictionaryReaderQuotas
			{
				MaxDepth = int.MaxValue,
				MaxArrayLength = int.MaxValue,
				MaxBytesPerRead = int.MaxValue,
				MaxStringContentLength = int.MaxValue,
				MaxNameTableCharCount = int.MaxValue
			},
			OpenTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			CloseTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			SendTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			ReceiveTimeout = TimeSpan.FromMinutes(TimeoutInMinutes)
		};

		/// <summary>
		/// Binary message encoding over HTTP with Negotiate authentication, so the service must
		/// expose a matching binary-encoded binding.
		/// </summary>
		public static readonly Binding CustomClientBinding = new CustomBinding(new BinaryMessageEncodingBindingElement
			{
				MaxSessionSize = int.MaxValue,
				ReaderQuotas = new XmlDictionaryReaderQuotas
				{
					MaxDepth = int.MaxValue,
					MaxArrayLength = int.MaxValue,
					MaxBytesPerRead = int.MaxValue,
					MaxNameTableCharCount = int.MaxValue,
					MaxStringContentLength = int.MaxValue
				}
			},
			new HttpTransportBindingElement
			{
				MaxReceivedMessageSize = int.MaxValue,
				AuthenticationScheme = AuthenticationSchemes.Negotiate
			})
		{
			OpenTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			CloseTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			SendTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			ReceiveTimeout = TimeSpan.FromMinutes(TimeoutInMinutes)
		};

		/// <summary>
		/// Same as CustomClientBinding but over HTTPS; it is chosen for https URIs.
		/// </summary>
		public static readonly Binding SecureCustomClientBinding = new CustomBinding(new BinaryMessageEncodingBindingElement
			{
				MaxSessionSize = int.MaxValue,
				ReaderQuotas = new XmlDictionaryReaderQuotas
				{
					MaxDepth = int.MaxValue,
					MaxArrayLength = int.MaxValue,
					MaxBytesPerRead = int.MaxValue,
					MaxNameTableCharCount = int.MaxValue,
					MaxStringContentLength = int.MaxValue
				}
			},
			new HttpsTransportBindingElement
			{
				MaxReceivedMessageSize = int.MaxValue,
				AuthenticationScheme = AuthenticationSchemes.Negotiate,
				ManualAddressing = false
			})
		{
			OpenTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			CloseTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			SendTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			ReceiveTimeout = TimeSpan.FromMinutes(TimeoutInMinutes)
		};

		/// <summary>
		/// Used for net.tcp URIs. The security, encoding and transport elements are listed in the
		/// stack order WCF requires, with the transport last.
		/// </summary>
		public static readonly Binding NetTcpCustomClientBinding = new CustomBinding(
			new WindowsStreamSecurityBindingElement(),
			new BinaryMessageEncodingBindingElement
			{
				MaxSessionSize = int.MaxValue,
				ReaderQuotas = new XmlDictionaryReaderQuotas
				{
					MaxDepth = int.MaxValue,
					MaxArrayLength = int.MaxValue,
					MaxBytesPerRead = int.MaxValue,
					MaxNameTableCharCount = int.MaxValue,
					MaxStringContentLength = int.MaxValue
				}
			},
			new TcpTransportBindingElement
			{
				MaxReceivedMessageSize = int.MaxValue
			})
		{
			OpenTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			CloseTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			SendTimeout = TimeSpan.FromMinutes(TimeoutInMinutes),
			ReceiveTimeout = TimeSpan.FromMinutes(TimeoutInMinutes)
		};

		/// <summary>
		/// With useEmptyServiceIdentity set, the method attaches an SPN identity with an empty name
		/// to the address instead of passing the plain URI.
		/// </summary>
		public static ServiceProxy<T> CreateCustomBindingChannel<T>(string uriString, bool useEmptyServiceIdentity = false) where T : class
		{
			if (!useEmptyServiceIdentity)
			{
				return new ServiceProxy<T>(uriString, ConstructBinding(uriString), CancellationToken.None);
			}

			var identity = new SpnEndpointIdentity(string.Empty);
			return new ServiceProxy<T>(new EndpointAddress(new Uri(uriString), identity), ConstructBinding(uriString), CancellationToken.None);
		}

		public static ServiceProxy<T> CreateCustomBindingChannel<T>(string uriString, CancellationToken token) where T : class
		{
			return new ServiceProxy<T>(uriString, ConstructBinding(uriString), token);
		}

		public static ServiceProxy<T> CreateChannel<T>(CancellationToken token) where T : class
		{
			// The name "*" takes the client endpoint for T from configuration. Only its address
			// and binding outlive the factory, which is disposed here.
			using (var factory = new ChannelFactory<T>("*"))
			{
				return new ServiceProxy<T>(factory.Endpoint.Address, factory.Endpoint.Binding, token);
			}
		}

		public static ServiceProxy<T> CreateChannel<T>(string uriString) where T : class
		{
			// Unlike CreateCustomBindingChannel, this ignores the scheme and always uses the basic
			// HTTP binding.
			return new ServiceProxy<T>(uriString, DefaultBinding, CancellationToken.None);
		}

		public static ServiceProxy<T> CreateChannel<T>(string uriString, CancellationToken token) where T : class
		{
			return new ServiceProxy<T>(uriString, DefaultBinding, token);
		}

		public static ServiceProxy<T> CreateChannel<T>(string uriString, Binding binding, CancellationToken token) where T : class
		{
			return new ServiceProxy<T>(uriString, binding, token);
		}

		public static ServiceProxy<T> CreateChannel<T>(EndpointAddress endpointAddress, Binding binding, CancellationToken token) where T : class
		{
			return new ServiceProxy<T>(endpointAddress, binding, token);
		}

		public static ServiceProxy<T> CreateChannel<T>(ServiceEndpoint endpoint, CancellationToken token) where T : class
		{
			return new ServiceProxy<T>(endpoint, token);
		}

		private static Binding ConstructBinding(string uriString)
		{
			var scheme = new Uri(uriString).Scheme;
			if (scheme == Uri.UriSchemeHttps)
			{
				return SecureCustomClientBinding;
			}

			if (scheme == Uri.UriSchemeNetTcp)
			{
				return NetTcpCustomClientBinding;
			}

			return CustomClientBinding;
		}

		/// <summary>
		/// Because this is a const, the static initializers above can use it regardless of
		/// declaration order.
		/// </summary>
		private const int TimeoutInMinutes = 121;
	}
}
