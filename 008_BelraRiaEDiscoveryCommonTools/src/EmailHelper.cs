/*
 * Checks whether text parses as a mail address, logging the reason and returning false instead of
 * throwing when it does not.
 */
using log4net;
using System;
using System.Net.Mail;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class EmailHelper
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(EmailHelper));

		public static bool IsValidEmailAddress(string address)
		{
			try
			{
				// The parsed address is discarded; only whether the constructor throws matters,
				// e.g. null or empty input throws an ArgumentException.
				var addr = new MailAddress(address);
				return true;
			}
			catch (FormatException ex)
			{
				Logger.ErrorFormat("Format exception while validating email {0} ({1})", address, ex.Message);
				return false;
			}
			catch (ArgumentException ex)
			{
				Logger.ErrorFormat("ArgumentException exception while validating email {0} ({1})", address, ex.Message);
				return false;
			}
			catch (Exception ex)
			{
				Logger.ErrorFormat("Unknown exception while validating email {0} ({1})", address, ex.Message);
				return false;
			}
		}
	}
}
