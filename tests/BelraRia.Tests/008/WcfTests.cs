using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.ErrorsHandling;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace BelraRia.Tests.Tools
{
	[ServiceContract]
	public interface IEchoBase
	{
		[OperationContract]
		string Echo(string text);
	}

	[ServiceContract]
	public interface IEchoService : IEchoBase
	{
		[OperationContract]
		void Fail(string message);
	}

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class EchoService : IEchoService
	{
		public string Echo(string text) => "echo:" + text;
		public void Fail(string message) => throw new InvalidOperationException(message);
	}

	public sealed class EchoHost : IDisposable
	{
		public readonly ServiceHost Host;
		public readonly string Url;

		public EchoHost()
		{
			Url = $"http://127.0.0.1:{LocalServer.FreePort()}/echo";
			Host = new ServiceHost(new EchoService(), new Uri(Url));
			Host.AddServiceEndpoint(typeof(IEchoService), new BasicHttpBinding(), "");
			Host.Description.Behaviors.Add(new ErrorServiceBehavior());
			Host.Open();
		}

		public void Dispose() => Host.Abort();
	}

	public class WcfTests : IClassFixture<EchoHost>
	{
		private readonly EchoHost host;

		public WcfTests(EchoHost host) => this.host = host;

		[Fact]
		public void ServiceProxyCallsAndFaults()
		{
			var repository = (Hierarchy)LogManager.GetRepository(typeof(Log4NetErrorHandler).Assembly);
			var log = new MemoryAppender();
			((Logger)repository.GetLogger("ErrorHandler")).AddAppender(log);
			repository.Configured = true;
			using (var proxy = ServiceUtil.CreateChannel<IEchoService>(host.Url, new BasicHttpBinding(), CancellationToken.None))
			{
				Assert.Equal("echo:a", proxy.Proxy.Echo("a"));
				Assert.Equal(new Uri(host.Url), proxy.Uri);
				Assert.Throws<FaultException>(() => proxy.Proxy.Fail("boom"));
			}

			// The host's error behaviour logs the service's exception.
			Assert.True(CacheTests.WaitUntil(() => log.GetEvents().Any(e => e.LoggerName == "ErrorHandler" && e.ExceptionObject?.GetBaseException().Message == "boom")));
			((Logger)repository.GetLogger("ErrorHandler")).RemoveAppender(log);
		}

		[Fact]
		public void CancellingTheTokenAbortsTheChannel()
		{
			var cts = new CancellationTokenSource();
			using (var proxy = ServiceUtil.CreateChannel<IEchoService>(host.Url, new BasicHttpBinding(), cts.Token))
			{
				Assert.Equal("echo:a", proxy.Proxy.Echo("a"));
				var channel = (IClientChannel)proxy.Proxy;
				cts.Cancel();
				Assert.Throws<OperationCanceledException>(() => proxy.Proxy);
				Assert.True(CacheTests.WaitUntil(() => channel.State == CommunicationState.Closed));
			}
		}

		[Fact]
		public void DisposeSurvivesAFailingChannelClose()
		{
			var proxy = ServiceUtil.CreateChannel<IEchoService>(host.Url, new BasicHttpBinding(), CancellationToken.None);
			Assert.Equal("echo:a", proxy.Proxy.Echo("a"));
			((IClientChannel)proxy.Proxy).Closing += (sender, e) => throw new InvalidOperationException("close fails");
			Assert.Null(Record.Exception(() => proxy.Dispose()));
		}

		private static void CallThroughWrapper()
		{
			var proxy = WcfProxyWrapper.Create<IEchoService>();
			// The proxy serves T and IDisposable, not other channel interfaces.
			var text = $"{((IEchoBase)proxy).Echo("w")} {proxy is IClientChannel}";
			((IDisposable)proxy).Dispose();
			AppDomain.CurrentDomain.SetData("result", text);
		}

		[Fact]
		public void WrapperCallsThroughConfiguredEndpoint()
		{
			Assert.Equal("echo:w False", ToolsTempFolder.RunWithConfig($@"<system.serviceModel><client>
<endpoint address=""{host.Url}"" binding=""basicHttpBinding"" contract=""{typeof(IEchoService).FullName}"" name=""echo"" />
</client></system.serviceModel>", CallThroughWrapper));
		}
	}
}
