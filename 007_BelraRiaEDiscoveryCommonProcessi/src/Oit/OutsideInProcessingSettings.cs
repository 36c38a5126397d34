/*
 * Builds Outside In processing settings from a document's common metadata. The version string is
 * taken as it is and may be null. The in-process flag defaults to true when its property is
 * absent.
 */
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.Oit
{
	/// <summary>
	/// The settings to be used for processing with Oit.
	/// </summary>
	public class OutsideInProcessingSettings
	{
		public OutsideInProcessingSettings(string oitVersion, bool runInProc)
		{
			OitVersion = oitVersion;
			RunInProc = runInProc;
		}

		public string OitVersion { get; }
		public bool RunInProc { get; }

		public static OutsideInProcessingSettings GetOutsideInSettings(DocumentMetaData metadata)
		{
			var oitVersion = metadata.Common.GetPropValue(DocumentViewer.OitVersionKey, null);
			var runInProc = true;
			var processingValue = metadata.Common.GetPropValue(DocumentViewer.OitProcessingType, null);

			// A present value that bool.TryParse rejects throws instead of falling back; the
			// failed parse would otherwise have left the flag false.
			if (processingValue != null && !bool.TryParse(processingValue, out runInProc))
				throw new System.ArgumentException("Property 'doc_viewer_processing' has unexpected value:'" +
				                                   processingValue + "'.Expecteed boolean value");

			return new OutsideInProcessingSettings(oitVersion, runInProc);
		}
	}
}
