/*
 * Extension methods tie instance lifetimes to a MEF container. RegisterInstance exports an
 * instance as T, and also as IDisposable when it is disposable. The disposal methods dispose every
 * IDisposable export and then the container.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools.Mef
{
	public static class CompositionContainerExtensions
	{
		/// <summary>
		/// Exports the object with all the contracts which it is exporting to under the container's lifetime which
		/// is no longer than the container's
		/// </summary>
		public static void RegisterInstance<T>(this CompositionContainer container, T instance)
		{
			Guard.NotNull(container, nameof(container));
			Guard.NotNull(instance, nameof(instance));

			container.ComposeExportedValue(instance);
			if (instance is IDisposable disposable)
			{
				// The second export is what lets DisposeWithRegisteredInstances find and dispose
				// the instance.
				container.ComposeExportedValue(disposable);
			}
		}

		public static void DisposeWithRegisteredInstances(this CompositionContainer container)
		{
			Guard.NotNull(container, nameof(container));

			foreach (var export in container.GetExportedValues<IDisposable>())
			{
				export.DisposeSafe();
			}

			// The container is disposed only after its disposable exports.
			container.Dispose();
		}

		public static void DisposeFinallyWithRegisteredInstances(this CompositionContainer container, Action<CompositionContainer> action)
		{
			Guard.NotNull(container, nameof(container));
			Guard.NotNull(action, nameof(action));

			try
			{
				action(container);
			}
			finally
			{
				// Runs in finally, so disposal happens even when the action throws.
				container.DisposeWithRegisteredInstances();
			}
		}
	}
}
