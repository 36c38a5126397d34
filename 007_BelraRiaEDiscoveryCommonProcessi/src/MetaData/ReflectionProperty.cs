/*
 * Reads a value from an object by following a chain of property names taken from the Name
 * attribute and split on semicolons or spaces. When a step yields a collection, the rest of the
 * path is applied to each non-null item and the non-null results are joined with "; ".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public class ReflectionProperty<T> : Property<T>
	{
		private string[] path;

		/// <summary>
		/// True for a non-generic ICollection or any constructed ICollection&lt;&gt;.
		/// </summary>
		private static Boolean isCollection(object o)
		{
			return typeof(System.Collections.ICollection).IsAssignableFrom(o.GetType()) ||

				o.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>));
		}

		private IEnumerable<string> GetValues(IEnumerable items, IEnumerable<string> path)
		{
			foreach (var source in items)
				if (source != null)
					yield return GetValue(source, path);
		}

		protected virtual string GetValue(Object source, IEnumerable<string> path)
		{
			Object value = source;
			Int32 skipCount = 0;
			foreach (var prop in path)
			{
				// A missing property or a null step ends the walk with null, so Exists is false.
				var propInfo = value.GetType().GetProperty(prop);
				if (propInfo == null)
					return null;

				value = propInfo.GetValue(value, null);
				if (value == null)
					return null;

				// skipCount counts the names already consumed so items get only the rest; for
				// example, path "Items Name" over two items gives "x; y".
				skipCount++;

				if (isCollection(value))
					return string.Join(
						"; ",
						GetValues((IEnumerable)value, path.Skip(skipCount))
							.Where(v => v != null)
					);
			}
			return GetStringValue(value);
		}

		public override string GetValue(T source)
		{
			return GetValue(source, path);
		}

		public ReflectionProperty(XElement property) : base(property)
		{
			path = this.Name.Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
