/*
 * Describes an installed SQL Server instance read from its registry key, and orders instances by
 * bitness and then by version. Read fills an instance from the key's CurrentVersion and Setup
 * values and returns null when a required value is missing. Equality, the == operator and the hash
 * code all use reference identity, while the ordering operators and CompareTo compare content, so
 * two distinct objects with equal data are unequal yet compare as 0. MajorVersions is a shared,
 * lazily built table that maps each SqlServerVersion value to its build number.
 */
namespace Helpers.Extensions {
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class SqlServerInfo : IComparable, IComparable<SqlServerInfo>, IEquatable<SqlServerInfo> {

        private string _edition;
        private bool _is64Bit;
        private static Dictionary<SqlServerVersion, System.Version> _majorVersions;
        private string _name;
        private string _registryKeyName;
        private string _rootFolderPath;
        private int _servicePack;
        private System.Version _version;
        /// <summary>
        /// Guards the one-time construction of the shared MajorVersions table.
        /// </summary>
        private static object _lockForMajorVersions = new object();

        #region Properties

        public string Edition {
            get { return _edition; }
            set { _edition = value; }
        }

        public bool Is64Bit {
            get { return _is64Bit; }
            set { _is64Bit = value; }
        }

        /// <summary>
        /// The table is built on the first read under the lock, so concurrent first reads share one
        /// dictionary; callers get the mutable instance itself, so any change they make is seen by
        /// everyone.
        /// </summary>
        public static Dictionary<SqlServerVersion, System.Version> MajorVersions {
            get {
                lock (_lockForMajorVersions) {
                    if (_majorVersions == null) {
                        _majorVersions = new Dictionary<SqlServerVersion, System.Version>() {
                            {SqlServerVersion.V2005, new System.Version(9, 0, 1399)},
                            {SqlServerVersion.V2005ServicePack1, new System.Version(9, 0, 2047)},
                            {SqlServerVersion.V2005ServicePack2, new System.Version(9, 0, 3042)},
                            {SqlServerVersion.V2005ServicePack3, new System.Version(9, 0, 4035)},
                            {SqlServerVersion.V2005ServicePack4, new System.Version(9, 0, 5000)},
                            {SqlServerVersion.V2008, new System.Version(10, 0, 1600, 22)},
                            {SqlServerVersion.V2008ServicePack1, new System.Version(10, 0, 2531)},
                            {SqlServerVersion.V2008ServicePack2, new System.Version(10, 0, 4000)},
                            {SqlServerVersion.V2008R2, new System.Version(10, 50, 1600, 1)},
                            {SqlServerVersion.V2008R2ServicePack1, new System.Version(10, 50, 2500)},
                        };
                    }
                    return _majorVersions;
                }
            }
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public string RegistryKeyName {
            get { return _registryKeyName; }
            set { _registryKeyName = value; }
        }

        public string RootFolderPath {
            get { return _rootFolderPath; }
            set { _rootFolderPath = value; }
        }

        public int ServicePack {
            get { return _servicePack; }
            set { _servicePack = value; }
        }

        public System.Version Version {
            get { return _version; }
            set { _version = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Two nulls are equal, one null is not, and otherwise Equals decides, which comes down to
        /// reference identity.
        /// </summary>
        public static bool operator ==(SqlServerInfo left, SqlServerInfo right) {
            if (ReferenceEquals(left, null)) {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator !=(SqlServerInfo left, SqlServerInfo right) {
            return !(left == right);
        }

        public static bool operator <(SqlServerInfo left, SqlServerInfo right) {
            return Compare(left, right) < 0;
        }

        public static bool operator >(SqlServerInfo left, SqlServerInfo right) {
            return Compare(left, right) > 0;
        }

        /// <summary>
        /// The same reference, including two nulls, gives 0; a null left sorts first; a null right
        /// gives 1 through CompareTo.
        /// </summary>
        public static int Compare(SqlServerInfo left, SqlServerInfo right) {
            if (ReferenceEquals(left, right)) { return 0; }
            if (ReferenceEquals(left, null)) { return -1; }
            return left.CompareTo(right);
        }

        /// <summary>
        /// A 64-bit instance sorts after a 32-bit one whatever the versions, so 64-bit 9.0 is
        /// greater than 32-bit 10.50; within the same bitness an instance without a version sorts
        /// before one that has a version.
        /// </summary>
        public int CompareTo(SqlServerInfo other) {
            if (other == null) { return 1; }
            if (!_is64Bit.Equals(other._is64Bit)) {
                return _is64Bit ? 1 : -1;
            }
            if (_version == null || other._version == null) {
                return (other._version == null ? 1 : -1);
            }
            return _version.CompareTo(other._version);
        }

        public int CompareTo(object obj) {
            var serverInfo = obj as SqlServerInfo;
            if (serverInfo == null) { return 1; }
            return CompareTo(serverInfo);
        }

        public bool Equals(SqlServerInfo other) {
            if (ReferenceEquals(other, null)) { return false; }
            // base is object, so this is reference equality: different objects with identical
            // fields are not equal.
            return base.Equals(other);
        }

        public override bool Equals(object obj) {
            var serverInfo = obj as SqlServerInfo;
            return Equals(serverInfo);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null arguments throw; a missing or unparsable version, an empty edition or a missing SP
        /// value returns null; a missing program folder only leaves RootFolderPath null.
        /// </summary>
        public static SqlServerInfo Read(RegistryKey instanceKey, string serverName, string serverKeyName, bool is64Bit) {
            if (instanceKey == null) { throw new ArgumentNullException("instanceKey"); }
            if (serverName == null) { throw new ArgumentNullException("serverName"); }
            if (serverKeyName == null) { throw new ArgumentNullException("serverKeyName"); }

            var info = new SqlServerInfo();
            info._is64Bit = is64Bit;
            info._name = serverName;
            info._registryKeyName = serverKeyName;

            string version = instanceKey.GetValueAsText(@"MSSQLServer\CurrentVersion", "CurrentVersion").TrimToNull();
            if (version.IsNullOrEmpty()) {
                return null;
            }
            // Version.TryParse needs two to four numeric parts, so text such as "10.50.1600.1"
            // parses and a single number does not.
            if (!System.Version.TryParse(version, out info._version)) {
                return null;
            }
            // Setup is opened read-only and closed by the using block.
            using (RegistryKey setupKey = instanceKey.OpenSubKey("Setup", false)) {
                info._edition = setupKey.GetValueAsText("Edition");
                if (info._edition.IsNullOrEmpty()) {
                    return null;
                }
                int? servicePack = setupKey.GetValueAsInt32("SP");
                if (servicePack.HasValue == false) {
                    return null;
                }
                info._servicePack = servicePack.Value;
                info._rootFolderPath = setupKey.GetValueAsText("SqlProgramDir").TrimToNull();
            }

            return info;
        }

        /// <summary>
        /// Without a name or version this falls back to the type name; otherwise, for example, name
        /// "SQLEXPRESS", SP 1 and version 10.50.2500.0 give "SQLEXPRESS (SP1) - 10.50.2500".
        /// </summary>
        public override string ToString() {
            if (_name == null) {
                return base.ToString();
            }
            if (_version == null) {
                return base.ToString();
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} (SP{1}) - {2}", _name, _servicePack, _version.ToString(3));
        }

        #endregion

    }

}
