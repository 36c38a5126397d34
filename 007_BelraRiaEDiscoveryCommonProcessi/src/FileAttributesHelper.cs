/*
 * Clears encryption and compression from files. TryDecrypt wraps File.Decrypt, and TryDecompress
 * sends a compression-state control code through kernel32 DeviceIoControl on an exclusively opened
 * handle. Both let security and access-denied errors reach the caller and log any other failure as
 * a warning through the shared logger, so callers can treat them as best effort.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Principal;
using log4net;
using System.IO;


namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Helper class to work with a file attributes
    /// </summary>
    public static class FileAttributesHelper
    {
        /// <summary>
        /// Control code that sets the compression state of a file
        /// </summary>
        private const int DeviceControlCompactReadWrite = 639040;

        /// <summary>
        /// In this native signature the input is a single short passed by reference, and no output
        /// buffer or overlapped structure is used.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "No another way")]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule", Justification = "No another way")]
        private static extern int DeviceIoControl(SafeHandle hDevice, System.Int32 dwIoControlCode, ref Int16 lpInBuffer, Int32 nInBufferSize, IntPtr lpOutBuffer, Int32 nOutBufferSize, ref Int32 lpBytesReturned, IntPtr lpOverlapped);

        #region Encryption

        private static readonly ILog Logger = LogManager.GetLogger(typeof (FileAttributesHelper));

        /// <summary>
        /// Removes the encryption from a specified file
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <returns>True if succeeded</returns>
        public static bool TryDecrypt(string fileName)
        {
            try
            {
                File.Decrypt(fileName);
                return true;
            }
            catch (System.Security.SecurityException)
            {
                // Permission problems reach the caller instead of being reported as a plain false.
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other error, such as a missing file, is logged and reported by returning
                // false.
                Logger.Warn("Couldn't remove encryption from a file " + fileName, ex);
            }
            return false;
            
        }

        #endregion

        #region Compression

        /// <summary>
        /// Removes a compression attribute from a file if it is compressed
        /// </summary>
        /// <param name="fileName">Name of a file</param>
        public static void TryDecompress(string fileName)
        {
            try
            {
                RemoveCompressionAttribute(fileName);
            }
            catch (System.Security.SecurityException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Failures here are only logged, and the caller gets no result that tells whether
                // compression was cleared.
                Logger.Warn("Couldn't remove compression attribute from a file " + fileName, ex);
            }
        }

        private static void RemoveCompressionAttribute(string fileName)
        {
            const FileAccess access = FileAccess.ReadWrite;
            const int deviceIoControlCode = DeviceControlCompactReadWrite;
            // A 2-byte input value of 0, matching nInBufferSize = 2 in the call below.
            short deviceIoCompressionNoneValue = 0;
            int dwBytesReturned = 0;
            // FileShare.None demands exclusive access, so if the file is already open elsewhere,
            // File.Open throws an IOException, which TryDecompress logs. The using block closes
            // the handle right after the call.
            using (var stream = System.IO.File.Open(fileName, FileMode.Open, access, FileShare.None))
                DeviceIoControl(stream.SafeFileHandle, deviceIoControlCode, ref deviceIoCompressionNoneValue, 2, IntPtr.Zero, 0, ref dwBytesReturned, IntPtr.Zero);
        }
        #endregion
    }
}
