/*
 * Reads a process definition from an XML string, optionally overriding its configuration, and
 * writes one to an XElement.
 */
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing
{
	public interface IProcessDefinitionSerializer
	{
		IProcessDefinition FromXml(string xDefinition, IProcessorsConfiguration overrideConfiguration = null);
		XElement ToXml(IProcessDefinition definition);
	}
}
