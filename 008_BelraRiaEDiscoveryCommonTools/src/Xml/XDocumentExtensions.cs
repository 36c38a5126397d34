using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Tools.Xml
{
	public static class XDocumentExtensions
	{
		public static XElement GetOrCreate(this XElement node, params string[] pathElements)
		{
			Guard.Assert(node != null, "Null is unexpected");
			XElement currentElement = node;

			int i = 0;
			for (; i < pathElements.Length; i++)
			{
				// Each name is searched among the descendants of the last match, so the matched
				// chain is nested.
				XElement foundElement = currentElement.Descendants(pathElements[i]).FirstOrDefault();
				if (foundElement == null)
				{
					break;
				}
				currentElement = foundElement;
			}

			// From the first name not found, the rest of the path is created as a nested chain
			// under the last element found.
			for (; i < pathElements.Length; i++)
			{
				XElement newNode = new XElement(pathElements[i]);
				currentElement.Add(newNode);
				currentElement = newNode;
			}

			return currentElement;
		}
	}
}
