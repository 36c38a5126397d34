using System.Security.Cryptography;
using System.Text;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class HashCalculation
	{
		/// <summary>
		/// The 16-byte MD5 hash of the text's UTF-8 bytes.
		/// </summary>
		public static byte[] HashMD5String(string value)
		{
			using (var md5 = MD5.Create())
			{
				return md5.ComputeHash(Encoding.UTF8.GetBytes(value));
			}
		}
	}
}
