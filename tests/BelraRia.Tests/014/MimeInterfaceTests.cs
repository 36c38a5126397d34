using System;
using BelraRia.Mime.Interface;
using Xunit;

namespace BelraRia.Tests.Mime
{
	public class MimeInterfaceTests
	{
		class Factory : MimeDetectorFactory
		{
			public bool FailInitialize;
			protected override void DoInitialize() { if (FailInitialize) throw new InvalidOperationException("boom"); }
			protected override void DoRelease() { }
			/// <summary>
			/// CreateDetector accepts a null detector here without throwing.
			/// </summary>
			protected override IMimeDetector DoCreateDetector() { return null; }
		}

		[Fact]
		public void FactoryLifeCycle()
		{
			var factory = new Factory();
			Assert.Throws<InvalidOperationException>(() => factory.CreateDetector());
			factory.Initialize();
			factory.CreateDetector();
			// A second Initialize before Release throws.
			Assert.Throws<InvalidOperationException>(() => factory.Initialize());
			factory.Release();
			Assert.Throws<InvalidOperationException>(() => factory.CreateDetector());
			// After Release the factory can be initialized again.
			factory.Initialize();
		}

		[Fact]
		public void FailedInitializeCanBeRetried()
		{
			var factory = new Factory { FailInitialize = true };
			Assert.Throws<InvalidOperationException>(() => factory.Initialize());
			// A failed DoInitialize leaves the factory uninitialized, so detector creation still
			// throws and Initialize may be retried.
			Assert.Throws<InvalidOperationException>(() => factory.CreateDetector());
			factory.FailInitialize = false;
			factory.Initialize();
			factory.CreateDetector();
		}

		[Fact]
		public void BestResultIsFirstIdentified()
		{
			var results = new[] { new MimeResult { MimeType = "text/plain" }, new MimeResult { MimeType = "text/html" } };
			Assert.Equal("text/plain", new MimeProcessResult { Identified = true, Results = results }.BestResult);
			// Results are ignored when Identified is false.
			Assert.Null(new MimeProcessResult { Identified = false, Results = results }.BestResult);
		}
	}
}
