/*
 * Maps a Win32 error code and the path it concerns to a .NET exception for the caller to throw.
 * GetException picks the exception type by code. It uses a path-bearing resource message when the
 * path is non-empty and a general one otherwise. Any code it does not list becomes a
 * LargePathException carrying the system text.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace BelraRia.LargePaths
{
    /// <summary>
    /// Provides methods to throw correct exceptions based on Win32 error codes.
    /// </summary>
    internal static class WinIOError
    {
        private const int ErrorFileNotFound = 2;
        private const int ErrorPathNotFound = 3;
        private const int ErrorAccessDenied = 5;
        private const int ErrorInvalidDrive = 15;
        private const int ErrorSharingViolation = 32;
        private const int ErrorFileExists = 80;
        private const int ErrorInvalidParameter = 87;
        private const int ErrorAlreadyExists = 183;
        private const int ErrorOperationAborted = 995;

        /// <summary>
        /// Gets the Win32 error message.
        /// </summary> 
        /// <param name="errorCode">Win32 error code.</param>
        private static string GetMessage(int errorCode)
        {
            // Win32Exception resolves the code to the operating system's own message text.
            return new Win32Exception(errorCode).Message;
        }

        /// <summary>
        /// Gets an exception based on its Win32 error code.
        /// </summary>
        /// <param name="errorCode">Win32 error code.</param>
        /// <param name="path">The full path of file or directory.</param>
        public static Exception GetException(int errorCode, string path)
        {
            // The path must not be null for any case that reads its length; an empty path selects
            // the message without a name.
            switch (errorCode)
            {
                case ErrorFileExists:
                    if (path.Length != 0) return new LargePathException(string.Format(Resources.FileExistsName, path));
                    // With no path to name, the break falls through to the generic
                    // LargePathException at the end.
                    break;
                case ErrorFileNotFound:
                    if (path.Length == 0)
                        return new FileNotFoundException(Resources.FileNotFound);
                    return new FileNotFoundException(string.Format(Resources.FileNotFoundName, path));
                case ErrorPathNotFound:
                    if (path.Length == 0)
                        return new DirectoryNotFoundException(Resources.DirectoryNotFound);
                    return new DirectoryNotFoundException(string.Format(Resources.DirectoryNotFoundName, path));
                case ErrorAccessDenied:
                    if (path.Length == 0)
                        return new UnauthorizedAccessException(Resources.AccessDenied);
                    return new UnauthorizedAccessException(string.Format(Resources.AccessDeniedName, path));
                case ErrorInvalidDrive:
                    // Unlike the cases above, the drive and sharing messages are formatted even
                    // when the path is empty.
                    return new DriveNotFoundException(string.Format(Resources.DiveNotFoundName, path));
                case ErrorSharingViolation:
                    return new IOException(string.Format(Resources.FileInUse, path));
                case ErrorInvalidParameter:
                    return new LargePathException(GetMessage(errorCode));
                case ErrorAlreadyExists:
                    if (path.Length != 0) return new LargePathException(string.Format(Resources.PathExistsName, path));
                    break;
                case ErrorOperationAborted:
                    // An aborted operation becomes a cancellation rather than an I/O failure, so
                    // cancellation handlers catch it.
                    return new OperationCanceledException();
            }
            // Reached for unlisted codes and for the two exists codes when the path is empty.
            return new LargePathException(GetMessage(errorCode));
        }
    }
}
