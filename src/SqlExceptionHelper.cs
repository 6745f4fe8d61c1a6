/*
 * Classifies a SqlException by its Number alone: IsLogOnFailure is true for six login-failure
 * numbers, and IsSqlServerInaccessible is true for numbers that mean the server could not be
 * reached, plus number 0 when the error class is 20. Both throw ArgumentNullException on null and
 * return false for any other number.
 */
namespace Helpers.Extensions {
    using System;
    using System.Data.SqlClient;

    public static class SqlExceptionHelper {

        private const int LOGIN_FAILED_UNTRUSTED_DOMAIN = 18452;
        private const int LOGIN_FAILED = 18456;
        private const int LOGIN_FAILED_ACCOUNT_DISABLED = 18470;
        private const int LOGIN_FAILED_ACCOUNT_LOCKED_OUT = 18486;
        private const int LOGIN_FAILED_PASSWORD_EXPIRED = 18487;
        private const int LOGIN_FAILED_PASSWORD_MUST_CHANGE = 18488;

        private const int CONNECTION_TIMEOUT = -2;
        private const int SERVER_NOT_LOCATED = -1;
        private const int MANAGED_CLIENT_CONNECTION_FAILED = 0;
        private const int NAMED_PIPES_CONNECTION_FAILED = 2;
        private const int CONNECTION_NOT_OPENED = 40;
        private const int NETWORK_PATH_NOT_FOUND = 53;
        private const int TCP_CONNECTION_TIMED_OUT = 10060;
        private const int TCP_CONNECTION_REFUSED = 10061;
        private const int HOST_NOT_FOUND = 11001;
        /// <summary>
        /// Compared with SqlException.Class, which is a byte, hence the byte type.
        /// </summary>
        private const byte FATAL_CONNECTION_CLASS = 20;

        public static bool IsLogOnFailure(this SqlException sqlException) {
            if (sqlException == null) { throw new ArgumentNullException("sqlException"); }

            // Only Number is read, so 18456 gives true whatever its Class or State.
            switch (sqlException.Number) {
                case LOGIN_FAILED_UNTRUSTED_DOMAIN:
                case LOGIN_FAILED:
                case LOGIN_FAILED_ACCOUNT_DISABLED:
                case LOGIN_FAILED_ACCOUNT_LOCKED_OUT:
                case LOGIN_FAILED_PASSWORD_EXPIRED:
                case LOGIN_FAILED_PASSWORD_MUST_CHANGE:
                    return true;
            }

            return false;
        }

        public static bool IsSqlServerInaccessible(this SqlException sqlException) {
            if (sqlException == null) { throw new ArgumentNullException("sqlException"); }

            switch (sqlException.Number) {
                case MANAGED_CLIENT_CONNECTION_FAILED:
                    // Number 0 is shared by many errors, so only class 20 counts: Number 0 with
                    // Class 20 gives true, Number 0 with Class 16 gives false.
                    return sqlException.Class == FATAL_CONNECTION_CLASS;
                case CONNECTION_TIMEOUT:
                case SERVER_NOT_LOCATED:
                case NAMED_PIPES_CONNECTION_FAILED:
                case CONNECTION_NOT_OPENED:
                case NETWORK_PATH_NOT_FOUND:
                case TCP_CONNECTION_TIMED_OUT:
                case TCP_CONNECTION_REFUSED:
                case HOST_NOT_FOUND:
                    return true;
            }

            return false;
        }

    }
}
