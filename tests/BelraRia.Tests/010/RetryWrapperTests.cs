using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BelraRia.EDiscovery.Common.Workflow;
using Xunit;

namespace BelraRia.Tests.Workflow
{
	public class RetryWrapperTests
	{
		public interface ICounter { int Next(Exception error); }
		public interface IOther { }

		class Counter : ICounter, IOther
		{
			public int Calls;
			public int Next(Exception error) { if (++Calls < 3 && error != null) throw error; return Calls; }
		}

		class DisposableCounter : Counter, IDisposable
		{
			public bool Disposed;
			public void Dispose() { Disposed = true; }
		}

		[Fact]
		public void WrappedServiceCallsAreRetried()
		{
			var service = new DisposableCounter();
			var proxy = RetryWrapper.Wrap<ICounter>(service, 5, TimeSpan.FromMilliseconds(1), CancellationToken.None);
			Assert.Equal(3, proxy.Next(new IOException()));

			service.Calls = 0;
			Assert.Throws<InvalidOperationException>(() => proxy.Next(new InvalidOperationException()));
			Assert.Equal(1, service.Calls);

			((IDisposable)proxy).Dispose();
			Assert.True(service.Disposed);
			Assert.Throws<ObjectDisposedException>(() => proxy.Next(null));
		}

		[Fact]
		public void ProxyCastsOnlyToWhatTheServiceIs()
		{
			object proxy = RetryWrapper.Wrap<ICounter>(new Counter(), 1, TimeSpan.FromMilliseconds(1), CancellationToken.None);
			Assert.True(proxy is IOther);
			Assert.True(proxy is IDisposable);
			Assert.False(proxy is IEnumerator<int>);
		}
	}
}
