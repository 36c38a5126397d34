/*
 * Base for a configured metadata property. Subclasses supply the lookup and share a formatter that
 * turns values into text, converting dates to UTC first.
 */
using System;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public abstract class Property<T> : XProperty
	{
		public abstract string GetValue(T source);

		protected static string GetStringValue(object value)
		{
			if (value != null)
			{
				if (value is DateTime)
				{
					DateTime propValueDate = (DateTime)value;
					// MinValue and MaxValue dates count as unset and give null, which makes Exists
					// false.
					if (propValueDate > DateTime.MinValue && propValueDate < DateTime.MaxValue)
					{
						return Tools.MetaDataHelper.FromDateTimeToFriendlyTime(ConvertToUtcFromTimezone(propValueDate));
					}

					return null;
				}
				else
				{
					return value.ToString();
				}
			}
			else
			{
				return null;
			}
		}

		private static DateTime ConvertToUtcFromTimezone(DateTime dateTime)
		{
			// A date with no kind is taken as already UTC; local dates are converted.
			return dateTime.Kind == DateTimeKind.Unspecified ? new DateTime(dateTime.Ticks, DateTimeKind.Utc) : dateTime.ToUniversalTime();
		}

		public virtual Boolean Exists(T source)
		{
			return GetValue(source) != null;
		}

		public Property(XElement property) : base(property)
		{
		}
	}
}
