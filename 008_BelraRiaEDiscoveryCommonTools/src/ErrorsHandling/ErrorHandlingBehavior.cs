/*
 * Exposes ErrorServiceBehavior as a WCF behavior extension, so service configuration can name it
 * and have it created.
 */
using System;
using System.ServiceModel.Configuration;

namespace BelraRia.EDiscovery.Common.Tools.ErrorsHandling
{
	public class ErrorHandlingBehavior : BehaviorExtensionElement
	{
		protected override object CreateBehavior() => new ErrorServiceBehavior();

		public override Type BehaviorType => typeof(ErrorServiceBehavior);
	}
}
