/*
 * Defines the numeric error codes used for download results and normalises codes reported by
 * components into them. Three public static bases, set by the static constructor before first use,
 * mark code ranges that ComponentErrorToInternalError returns unchanged without any check. Outside
 * those ranges only the codes listed in its switch survive, and every other code becomes
 * UnknownError. The class is abstract with a protected constructor, so it is not instantiated
 * directly and is used through its constants and static members.
 */
namespace FreeAllDownload
{
    public abstract class VssErrCodes
    {
        #region States

        public const uint Success = 0;

        public const uint UnknownError = 1;

        public const uint ERROR_HTTP_BAD_REQUEST = 400;// The server could not fulfill the request because the client request has invalid syntax. 
        public const uint ERROR_HTTP_NOT_FOUND = 404; // The server could not find a page matching the Request-URI

        public const uint GetVideoInfoFailed = 1000;
        public const uint MustBeLoggedInToGetVideo = 1001;
        public const uint VideoIsUnavailable = 1002;
        public const uint VideoIsPaid = 1003;
        public const uint UnsupportedUrl = 1005;
        public const uint NotAvailableInYourCountry = 1006;
        public const uint VideoRemovedByUser = 1007;
        public const uint VideoIsPrivate = 1008;
        public const uint VideoNoLongerAvailable = 1009;

        public const uint AgeRestrictedContent = 3000;
        public const uint EnterVerificationCode = 3001;

        public const uint ProtocolNotSupported = 4000;
        public const uint RtmpNotSupported = 4001;
        public const uint AdobePluginMissed = 4002;
        public const uint SignatureNotFound = 4003;

        /// <summary>
        /// Declared as int, unlike the uint codes; its value lies in the HTTP range that
        /// ComponentErrorToInternalError passes through.
        /// </summary>
        public const int ProbablyMustBeLoggedInToGetRtmpVideo = 825;
        #endregion // States

        #region Error codes

        /// <summary>
        /// Public and writable, so changing any base moves the pass-through ranges used by
        /// ComponentErrorToInternalError.
        /// </summary>
        public static uint HttpErrorCodeBase;
        public static uint DvsErrorCodeBase;
        public static uint WinInetErrorCodeBase;

        public const uint ERROR_INTERNET_TIMEOUT = 12002;
        public const uint ERROR_INTERNET_LOGIN_FAILURE = 12015;
        public const uint ERROR_INTERNET_CONNECTION_ABORTED = 12030;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static uint ComponentErrorToInternalError(uint errorCode)
        {
            // Range checks run before the switch, so any code inside them is returned as is.
            // Example: 404 or 825 pass through the HTTP range of 100 up to but excluding 1000, and
            // 12002 passes because it is at least 12000.
            if (errorCode >= 103000 && errorCode <= 105000)
                return errorCode;
            if (errorCode >= HttpErrorCodeBase && errorCode < DvsErrorCodeBase)
                return errorCode;
            if (errorCode >= WinInetErrorCodeBase)
                return errorCode;

            // Only codes below 100 or from 1000 up to 11999 reach here, and listed ones map to
            // themselves. UnsupportedUrl (1005), AdobePluginMissed and SignatureNotFound are not
            // listed, so they fall through to UnknownError.
            switch (errorCode)
            {
                case Success:
                    return Success;
                case UnknownError:
                    return UnknownError;
                case GetVideoInfoFailed:
                    return GetVideoInfoFailed;
                case MustBeLoggedInToGetVideo:
                    return MustBeLoggedInToGetVideo;
                case VideoIsUnavailable:
                    return VideoIsUnavailable;
                case VideoIsPaid:
                    return VideoIsPaid;
                case NotAvailableInYourCountry:
                    return NotAvailableInYourCountry;
                case VideoRemovedByUser:
                    return VideoRemovedByUser;
                case VideoIsPrivate:
                    return VideoIsPrivate;
                case VideoNoLongerAvailable:
                    return VideoNoLongerAvailable;
                case AgeRestrictedContent:
                    return AgeRestrictedContent;
                case EnterVerificationCode:
                    return EnterVerificationCode;
                case ProtocolNotSupported:
                    return ProtocolNotSupported;
                case RtmpNotSupported:
                    return RtmpNotSupported;
            }

            // for unrecognized error
            return UnknownError;
        }

        #endregion // Error codes

        #region Construction

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected VssErrCodes()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static VssErrCodes()
        {
            HttpErrorCodeBase = 100;
            // The HTTP range therefore ends at 1000, where the first video-info code begins.
            DvsErrorCodeBase = GetVideoInfoFailed;
            WinInetErrorCodeBase = 12000;
        }

        #endregion // Construction
    }
}
