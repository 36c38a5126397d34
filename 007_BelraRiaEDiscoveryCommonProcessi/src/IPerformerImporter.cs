using System;

namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// A performer importer is used to retrieve performer factories on demand.
	/// All performer factories are freed when disposed of.
	/// </summary>
	public interface IPerformerImporter : IDisposable
	{
		/// <summary>
		/// Factories returned here are released when the importer is disposed.
		/// </summary>
		IPerformerFactory GetPerformerFactoryFromAssembly(string assemblyPath);
	}
}
