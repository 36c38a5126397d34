/*
 * Metadata property whose value is set at construction and returned for every source.
 */
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public class ConstantProperty<T> : Property<T>
	{
		private string value;

		public override string GetValue(T source)
		{
			return value;
		}

		public ConstantProperty(XElement property, string value) : base(property)
		{
			this.value = value;
		}
	}
}
