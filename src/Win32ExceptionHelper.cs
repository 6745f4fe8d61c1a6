/*
 * IsLogOnFailure is an extension method that sorts a Win32Exception by its native error code: the
 * six Windows error codes named here count as a log-on failure (unknown user, bad credentials,
 * expired or must-change password, disabled or locked-out account) and every other code does not.
 * WindowsGroupInfoException is an exception type with the usual constructors and no logic of its
 * own.
 */
namespace Helpers.Extensions {
    using System;
    using System.ComponentModel;

    public static class Win32ExceptionHelper {

        private const int ERROR_NO_SUCH_USER = 1317;
        private const int ERROR_LOGON_FAILURE = 1326;
        private const int ERROR_PASSWORD_EXPIRED = 1330;
        private const int ERROR_ACCOUNT_DISABLED = 1331;
        private const int ERROR_PASSWORD_MUST_CHANGE = 1907;
        private const int ERROR_ACCOUNT_LOCKED_OUT = 1909;

        /// <summary>
        /// A null exception throws ArgumentNullException instead of returning false.
        /// </summary>
        public static bool IsLogOnFailure(this Win32Exception win32Exception) {
            if (win32Exception == null) { throw new ArgumentNullException("win32Exception"); }

            switch (win32Exception.NativeErrorCode) {
                case ERROR_NO_SUCH_USER:
                case ERROR_LOGON_FAILURE:
                case ERROR_PASSWORD_EXPIRED:
                case ERROR_ACCOUNT_DISABLED:
                case ERROR_PASSWORD_MUST_CHANGE:
                case ERROR_ACCOUNT_LOCKED_OUT:
                    return true;
            }

            return false;
        }
        
    }

    [Serializable]
    public class WindowsGroupInfoException : Exception {

        #region Constructor

        public WindowsGroupInfoException() {
        }

        public WindowsGroupInfoException(string message)
            : base(message) {
        }

        public WindowsGroupInfoException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Lets the exception be rebuilt when it is deserialized, which the Serializable attribute
        /// needs.
        /// </summary>
        protected WindowsGroupInfoException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }

        #endregion

    }
}
