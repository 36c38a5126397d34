/*
 * Wraps the Windows NetServerEnum call to list the names of machines or domains visible to the
 * network browse service. GetComputerList asks for level-100 records in one call, copies each name
 * out of the unmanaged buffer into a managed list, and frees the buffer in a finally block even
 * when it throws. Status codes named in ERROR_CODE become a Win32Exception whose message includes
 * the code's name, access denied becomes an UnauthorizedAccessException instead, and any other
 * nonzero status becomes a Win32Exception with a generic message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	public sealed class NetworkBrowser
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(NetworkBrowser));

		/// <summary>
		/// Status values that NetServerEnum can return; here they only decide which exception and
		/// message a failure produces.
		/// </summary>
		public enum ERROR_CODE : int
		{
			ERROR_ACCESS_DENIED = 5,
			ERROR_INVALID_PARAMETER = 87,
			ERROR_MORE_DATA = 234,
			ERROR_NO_BROWSER_SERVERS_FOUND = 6118,
			ERROR_NOT_SUPPORTED = 50,
			NERR_ServerNotStarted = 2114,
			NERR_ServiceNotInstalled = 2184,
			NERR_WkstaNotStarted = 2138
		}

		/// <summary>
		/// Filter passed as dwServerType; values can be combined with OR, as NetworkBrowserService
		/// does with WORKSTATION | SERVER. XENIX_SERVER and SERVER_UNIX share the same bit.
		/// </summary>
		[Flags]
		public enum SV_101_TYPES : uint
		{
			WORKSTATION = 0x00000001,
			SERVER = 0x00000002,
			SQLSERVER = 0x00000004,
			DOMAIN_CTRL = 0x00000008,
			DOMAIN_BAKCTRL = 0x00000010,
			TIME_SOURCE = 0x00000020,
			AFP = 0x00000040,
			NOVELL = 0x00000080,
			DOMAIN_MEMBER = 0x00000100,
			PRINTQ_SERVER = 0x00000200,
			DIALIN_SERVER = 0x00000400,
			XENIX_SERVER = 0x00000800,
			SERVER_UNIX = 0x00000800,
			NT = 0x00001000,
			WFW = 0x00002000,
			SERVER_MFPN = 0x00004000,
			SERVER_NT = 0x00008000,
			POTENTIAL_BROWSER = 0x00010000,
			BACKUP_BROWSER = 0x00020000,
			MASTER_BROWSER = 0x00040000,
			DOMAIN_MASTER = 0x00080000,
			SERVER_OSF = 0x00100000,
			SERVER_VMS = 0x00200000,
			WINDOWS = 0x00400000,
			DFS = 0x00800000,
			CLUSTER_NT = 0x01000000,
			TERMINALSERVER = 0x02000000,
			CLUSTER_VS_NT = 0x04000000,
			DCE = 0x10000000,
			ALTERNATE_XPORT = 0x20000000,
			LOCAL_LIST_ONLY = 0x40000000,
			DOMAIN_ENUM = 0x80000000,
			ALL = 0xFFFFFFFF
		}

		/// <summary>
		/// Layout must match the native level-100 record, an int followed by a pointer to a wide
		/// string, because records are read from the API's buffer by offset.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct _SERVER_INFO_100
		{
			internal int sv100_platform_id;
			[MarshalAs(UnmanagedType.LPWStr)]
			internal string sv100_name;
		}

		#region DLL Imports

		/// <remarks>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370903(v=vs.85).aspx
		/// </remarks>
		[DllImport("Netapi32", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		private static extern int NetServerEnum([MarshalAs(UnmanagedType.LPWStr)] string ServerName, // must be null
		    int dwLevel, ref IntPtr pBuf, int dwPrefMaxLen, out int dwEntriesRead, out int dwTotalEntries,
		    SV_101_TYPES dwServerType, [MarshalAs(UnmanagedType.LPWStr)] string domain, // null for login domain
		    out int dwResumeHandle);
 
		/// <remarks>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370901(v=vs.85).aspx
		/// </remarks>
		[DllImport("Netapi32", SetLastError = true), SuppressUnmanagedCodeSecurity]
		private static extern int NetApiBufferFree(IntPtr pBuf);

		#endregion


		/// <summary>
		/// Makes a single call and ignores the resume handle, so a partial answer such as
		/// ERROR_MORE_DATA is thrown as a Win32Exception rather than returned.
		/// </summary>
		public static IEnumerable<string> GetComputerList(string domain, SV_101_TYPES serverType)
		{
			IList<string> serverInfo = new List<string>();
 
			IntPtr bufPtr = IntPtr.Zero;
			// Step between consecutive records in the buffer; with an int and a pointer this is 16
			// bytes in a 64-bit process (4, padding, 8) and 8 in a 32-bit one.
			int serverInfo100Size = Marshal.SizeOf(typeof(_SERVER_INFO_100));
			int entriesRead;
			int totalEntries;
			int resumeHandle;
 
			try
			{
				// A preferred maximum length of -1 asks the API to allocate a buffer large enough
				// for all entries.
				int result = NetServerEnum(null, 100, ref bufPtr, -1, out entriesRead, out totalEntries, serverType,
				                           domain, out resumeHandle);
 
				if (result == 0)
				{
					for (int i = 0; i < entriesRead; i++)
					{
						// Record i starts at bufPtr + i * size; in a 64-bit process record 2 is at
						// bufPtr + 32. The marshaler copies the name into a managed string, so it
						// stays valid after the buffer is freed.
						var server_info = (_SERVER_INFO_100)Marshal.PtrToStructure(new IntPtr(bufPtr.ToInt64() + (i*serverInfo100Size)), typeof (_SERVER_INFO_100));
						serverInfo.Add(server_info.sv100_name);
					}
				}
				else if (Enum.IsDefined(typeof(ERROR_CODE), result))
				{
					var errorCode = (ERROR_CODE) result;

					if (errorCode == ERROR_CODE.ERROR_ACCESS_DENIED)
					{
						throw new UnauthorizedAccessException("Cannot enumerate network resources. Access is denied.");
					}

					throw new Win32Exception(result, $"An error occurred while trying to enumerate network resources: {errorCode} ({result})");
				}
				else
				{
					throw new Win32Exception(result, "An error occurred while trying to enumerate network resources.");
				}
			}
			finally
			{
				// Runs after success and on every throw, so the buffer the API allocated is
				// released in both cases.
				NetApiBufferFree(bufPtr);
			}

			return serverInfo;
		}
	}
}
