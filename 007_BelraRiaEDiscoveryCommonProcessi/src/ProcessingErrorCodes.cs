/*
 * Stores numeric error codes on exceptions in their Data dictionary under HttpErrorCode and maps
 * exceptions to codes in the 5xx range.
 */
using System;
using System.Net;

namespace BelraRia.EDiscovery.Common.Processing
{
    public static class ProcessingErrorCodes
    {
        public const string CodeKey = "HttpErrorCode";

        public const int ErrorCanNotCheckOutMatter = 510;
        public const int ErrorCanNotCreateIndex = 511;
        public const int ErrorCanNotModifyIndexSettings = 512;
        public const int ErrorCanNotCheckInMatter = 513;
        public const int ErrorCannotGetValidLicense = 514;
        public const int ErrorGlobalSettingsValidationFailed = 516;
        public const int ErrorUnAuthorizedErrorCode = 520;
        public const int ErrorIndexerCreateMatter=522;
        public const int ErrorIndexerCloseMatter=523;
        public const int ErrorIndexerReOpenMatter=524;
        public const int ErrorIndexerRemoveIndexData=525;
        public const int ErrorIndexDoesNotExist = 526;

        public const int ErrorApplicationException = 527;

        /// <summary>
        /// Precedence: an int stored under CodeKey wins, then UnauthorizedAccessException gives
        /// 520, ApplicationException gives 527, and anything else gives 500. Example: an
        /// UnauthorizedAccessException tagged with 513 returns 513; a value stored as a long or a
        /// string is ignored.
        /// </summary>
        public static int GetErrorCode(Exception e)
        {

            if (e.Data.Contains(CodeKey) && e.Data[CodeKey] is int)
            {
                var code = (int)e.Data[CodeKey];
                return code;

            }

            if (e is UnauthorizedAccessException)
            {
                return ErrorUnAuthorizedErrorCode;
            }

            if (e is ApplicationException)
            {
                return ErrorApplicationException;
            }
            return (int)HttpStatusCode.InternalServerError;
        }

        /// <summary>
        /// Overwrites any earlier code and returns the same exception instance, so it fits in a
        /// throw statement.
        /// </summary>
        public static Exception AssignErrorCode(int code, Exception e)
        {
            e.Data[CodeKey] = code;
            return e;
        }
    }
}
