/*
 * An IDisposable whose Dispose does nothing, usable wherever a using block needs some disposable
 * object.
 */
using System;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	public class DummyIDisposable : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
