/*
 * Disposable factory creating one performer or all performers of a type.
 */
using System;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Processing
{
	public interface IPerformerFactory : IDisposable
	{
		TPerformer Create<TPerformer>();

		IEnumerable<TPerformer> CreateAll<TPerformer>();
	}
}
