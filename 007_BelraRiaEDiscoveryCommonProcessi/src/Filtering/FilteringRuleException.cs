/*
 * Signals an invalid filter rule definition found during validation.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class FilteringRuleException : Exception
	{
		public FilteringRuleException(string message) : base(message)
		{
		}
	}
}
