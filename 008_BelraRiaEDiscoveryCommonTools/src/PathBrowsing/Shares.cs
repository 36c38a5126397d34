/*
 * Lists the shares a server publishes by calling NetShareEnum at level 1 and copying each
 * SHARE_INFO_1 record out of the unmanaged buffer. EnumNetShares first cuts the server name so it
 * starts at its first double backslash. It then makes one call with the largest preferred length,
 * walks entriesread records by struct size, frees the buffer and returns the list. SHARE_TYPE and
 * NetError name values used by that API.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	public class Shares
	{
		/// <summary>
		/// The low values name a kind of share, while STYPE_SPECIAL is a high bit that can be ORed
		/// onto one of them, so a special disk share has the value 0x80000000.
		/// </summary>
		[Flags]
		public enum SHARE_TYPE : uint
		{
			/// <summary>
			/// Disk drive 
			/// </summary>
			STYPE_DISKTREE = 0,
			/// <summary>
			/// Print queue 
			/// </summary>
			STYPE_PRINTQ = 1,
			/// <summary>
			/// Communication device 
			/// </summary>
			STYPE_DEVICE = 2,
			/// <summary>
			/// Interprocess communication (IPC) 
			/// </summary>
			STYPE_IPC = 3,
			/// <summary>
			/// Special share 
			/// </summary>
			STYPE_SPECIAL = 0x80000000,
		}

		public enum NetError : uint
		{
			NERR_Success = 0,   // Success 
			NERR_BASE = 2100,
			NERR_UnknownDevDir = (NERR_BASE + 16), // Device/directory unknown 
			NERR_DuplicateShare = (NERR_BASE + 18), // Duplicate share already exists 
			NERR_BufTooSmall = (NERR_BASE + 23), // API return buffer too small 
		}

		/// <summary>
		/// Field order and the Unicode charset must match the native record so PtrToStructure reads
		/// the strings correctly; the struct's size is also the step between records in the buffer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHARE_INFO_1
		{
			public string shi1_netname;
			public SHARE_TYPE shi1_type;
			public string shi1_remark;
			public SHARE_INFO_1(string sharename, SHARE_TYPE sharetype, string remark)
			{
				this.shi1_netname = sharename;
				this.shi1_type = sharetype;
				this.shi1_remark = remark;
			}
			public override string ToString()
			{
				return shi1_netname;
			}
		}

		// Shares 
		[DllImport("Netapi32.dll", SetLastError = true)]
		static extern int NetApiBufferFree(IntPtr buffer);
		[DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetShareEnum(
			string serverName,
			int level,
			ref IntPtr bufPtr,
			uint prefmaxlen,
			ref int entriesread,
			ref int totalentries,
			ref int resumeHandle);

		/// <summary>
		/// Asks NetShareEnum to allocate a buffer large enough for all entries in one call.
		/// </summary>
		private const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;
		private const int NERR_Success = 0;

		public static IEnumerable<SHARE_INFO_1> EnumNetShares(string serverName)
		{
			List<SHARE_INFO_1> shareInfos = new List<SHARE_INFO_1>();
			int entriesread = 0;
			int totalentries = 0;
			int resume_handle = 0;
			int nStructSize = Marshal.SizeOf(typeof(SHARE_INFO_1));
			IntPtr bufPtr = IntPtr.Zero;

			// Drops anything before the first double backslash: "x\\fs01" becomes "\\fs01", while
			// a name without one passes unchanged. A null name throws NullReferenceException here.
			var index = serverName.IndexOf(@"\\");
			if (index != -1)
			{
				serverName = serverName.Substring(index);
			}

			// The resume handle is not reused, so only the entries returned by this single call
			// are listed.
			int ret = NetShareEnum(serverName, 1, ref bufPtr, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume_handle);

			// Any nonzero status is thrown with its code and system message.
			if (ret == NERR_Success)
			{
				IntPtr currentPtr = bufPtr;

				for (int i = 0; i < entriesread; i++)
				{
					SHARE_INFO_1 shi1 = (SHARE_INFO_1)Marshal.PtrToStructure(currentPtr, typeof(SHARE_INFO_1));
					shareInfos.Add(shi1);
					// Each record holds a pointer, a uint and a pointer, so it is 24 bytes in a
					// 64-bit process (12 in 32-bit); record 2 starts at bufPtr + 48.
					currentPtr = new IntPtr(currentPtr.ToInt64() + nStructSize);
				}
				// Freeing here is safe for the results because the marshaler has already copied
				// the strings into managed memory.
				NetApiBufferFree(bufPtr);
				return shareInfos;
			}
			else
				throw new Win32Exception(ret);
		}
	}
}
