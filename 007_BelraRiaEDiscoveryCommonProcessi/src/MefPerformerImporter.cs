/*
 * Loads performer types from plug-in assemblies with MEF and hands out new performer instances.
 * For each assembly path, MefPerformerImporter builds a PerformerFactory whose own container reads
 * that assembly's catalog and uses the host container as parent export provider. All factories
 * from one importer share its lockObject while loading the assembly and building their container,
 * and each factory serializes its own compositions with composeLock. Performers are imported as
 * NonShared export factories and unwrapped by GetExportValue, which refuses null and IDisposable
 * values. The importer keeps no reference to the factories it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class MefPerformerImporter : DisposableBase, IPerformerImporter
    {
        /// <summary>
        /// Host container: the parent export provider of every factory container, and disposed with
        /// the importer.
        /// </summary>
        private readonly CompositionContainer mainAppContainer;
        /// <summary>
        /// Passed to every factory constructor, so assembly loading and container setup run one at
        /// a time across factories.
        /// </summary>
        private readonly object lockObject = new object();
        private int isDisposed;

        public MefPerformerImporter(CompositionContainer mainAppContainer)
        {
            this.mainAppContainer = mainAppContainer;
        }

        /// <summary>
        /// Each call builds a new factory and its container for the path; nothing is cached here.
        /// </summary>
        public IPerformerFactory GetPerformerFactoryFromAssembly(string assemblyPath)
        {
            ThrowIfDisposed();

            return new PerformerFactory(mainAppContainer, assemblyPath, lockObject);
        }

        /// <summary>
        /// Interlocked.Exchange flips isDisposed from 0 to 1, so only the first call disposes the
        /// host container, even when calls overlap.
        /// </summary>
        protected override void DisposeOverride()
        {
            if (Interlocked.Exchange(ref isDisposed, 1) == 0)
            {
                mainAppContainer.DisposeSafe();
            }
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed == 1)
            {
                throw new ObjectDisposedException(nameof(MefPerformerImporter));
            }
        }

        private sealed class PerformerFactory : DisposableBase, IPerformerFactory
        {
            private readonly string performerAssemblyPath;
            private readonly CompositionContainer compositionContainer;
            private readonly ComposablePartCatalog catalog;
            private readonly object composeLock = new object();

            /// <summary>
            /// initLock is the importer's shared lock. On any failure, including a guard failure or
            /// a load error, the partly built factory disposes itself and rethrows.
            /// </summary>
            public PerformerFactory(CompositionContainer mainAppContainer, string performerAssemblyPath, object initLock)
            {
                try
                {
                    Guard.NotNull(mainAppContainer, nameof(mainAppContainer));
                    Guard.NotNullOrEmpty(performerAssemblyPath, nameof(performerAssemblyPath));

                    this.performerAssemblyPath = performerAssemblyPath;

                    lock (initLock)
                    {
                        var assembly = LoadAssemblyFrom(performerAssemblyPath);
                        catalog = new AssemblyCatalog(assembly);
                        compositionContainer = new CompositionContainer(catalog, mainAppContainer);
                    }
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Satisfies a single NonShared export factory import. MEF fails composition when no
            /// export or more than one export matches, or when the only match is Shared; that
            /// failure surfaces as InvalidOperationException with the hint.
            /// </summary>
            public TPerformer Create<TPerformer>()
            {
                var importResults = new PerformerCompositionResult<TPerformer>();

                try
                {
                    lock (composeLock)
                    {
                        compositionContainer.SatisfyImportsOnce(importResults);
                    }
                }
                catch (CompositionException ex)
                {
                    throw new InvalidOperationException(
                      "Failed to find or create performer of type " + typeof(TPerformer).FullName + " from assembly '" +
                      performerAssemblyPath + "'. Check that it's not marked with '[PartCreationPolicy(CreationPolicy.Shared)]'", ex);
                }

                return GetExportValue(importResults.Factory);
            }

            /// <summary>
            /// Keeps one performer per runtime type, the first produced; exports of types A, A, B
            /// yield one A and one B. Composition runs at the call, but Select and Distinct are
            /// deferred, so instances are created while enumerating, and each new enumeration
            /// creates new ones.
            /// </summary>
            public IEnumerable<TPerformer> CreateAll<TPerformer>()
            {
                var importedMany = ImportMany<TPerformer>();
                return importedMany?.Distinct(new TypeEqualityComparer<TPerformer>());
            }

            private IEnumerable<TPerformer> ImportMany<TPerformer>()
            {
                var importResults = new PerformerCompositionResults<TPerformer>();

                lock (composeLock)
                {
                    compositionContainer.SatisfyImportsOnce(importResults);
                }

                return importResults.Factories.Select(GetExportValue);
            }

            protected override void DisposeOverride()
            {
                compositionContainer.DisposeSafe();
                catalog.DisposeSafe();
            }

            /// <summary>
            /// Creates one export and returns its value only after the using block has disposed the
            /// export context, so the returned performer is no longer tracked by MEF. Null and
            /// IDisposable values raise InvalidOperationException.
            /// </summary>
            private TPerformer GetExportValue<TPerformer>(ExportFactory<TPerformer> performerExportFactory)
            {
                Guard.NotNull(performerExportFactory, nameof(performerExportFactory));

                using (var exportResult = performerExportFactory.CreateExport())
                {
                    if (exportResult.Value == null)
                    {
                        throw new InvalidOperationException(
                          "Failed to find or create performer of type " + typeof(TPerformer).FullName +
                          " from assembly '" + performerAssemblyPath + "'.");
                    }

                    // NOTE: ExportLifetime<T>.Dispose probably has a bug and will try to dispose the value even if it's not IDisposable
                    if (exportResult.Value is IDisposable)
                    {
                        throw new InvalidOperationException(
                          "Failed to create performer of type " + typeof(TPerformer).FullName +
                          " from assembly '" + performerAssemblyPath + "': IDisposable instances are not supported.");
                    }

                    var result = exportResult.Value;
                    return result;
                }
            }

            /// <summary>
            /// A missing file gives FileNotFoundException. A FileNotFoundException from LoadFrom
            /// itself, such as for a missing dependency, ends the process through
            /// Environment.FailFast instead of propagating. Other load errors, such as
            /// BadImageFormatException, propagate.
            /// </summary>
            private static Assembly LoadAssemblyFrom(string path)
            {
                if (!System.IO.File.Exists(path))
                {
                    throw new System.IO.FileNotFoundException("Assembly " + path + " is not accessible");
                }

                Assembly result = null;
                try
                {
                    result = Assembly.LoadFrom(path);
                }
                catch (FileNotFoundException)
                {
                    Environment.FailFast("Can't load assembly " + path);
                }

                return result;
            }

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible",
              Justification = "Required for MEF container")]
            [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses",
              Justification = "Required for MEF container")]
            private class PerformerCompositionResult<T>
            {
                /// <summary>
                /// NonShared, so each CreateExport gives a new instance.
                /// </summary>
                [Import(RequiredCreationPolicy = CreationPolicy.NonShared)]
                public ExportFactory<T> Factory { get; set; }
            }

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible",
              Justification = "Required for MEF container")]
            [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses",
              Justification = "Required for MEF container")]
            private class PerformerCompositionResults<T>
            {
                /// <summary>
                /// Collects every NonShared export of T visible to the factory's container,
                /// including those from the host container.
                /// </summary>
                [ImportMany(RequiredCreationPolicy = CreationPolicy.NonShared)]
                public IEnumerable<ExportFactory<T>> Factories { get; set; }
            }

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible",
              Justification = "Internal implementation")]
            private class TypeEqualityComparer<T> : IEqualityComparer<T>
            {
                /// <summary>
                /// Two performers match when they are the same reference, or both non-null with the
                /// same runtime type; GetHashCode uses that type's hash, and 0 for null, to stay
                /// consistent.
                /// </summary>
                public bool Equals(T x, T y)
                {
                    if (ReferenceEquals(x, y))
                    {
                        return true;
                    }

                    if (x is null || y is null)
                    {
                        return false;
                    }

                    return Equals(x.GetType(), y.GetType());
                }

                public int GetHashCode(T obj)
                {
                    if (obj is null)
                    {
                        return 0;
                    }

                    return obj.GetType().GetHashCode();
                }
            }
        }
    }
}
