namespace Helpers.Extensions
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Microsoft.Win32;

    #endregion

    public static class SqlServerHelper
    {
        #region Properties: Public

        /// <summary>
        /// Gets the default data folder of the local SQL Server in which MDF files are stored.
        /// </summary>
        public static string DefaultDataFolder
        {
            get
            {
                string defaultDataFolder = null;

                defaultDataFolder = GetDefaultDataFolder(RegistryView.Registry64);

                //  If no data folder was found at the 64-bit key registry location, look for the data folder at the 32-bit key registry location.
                if (defaultDataFolder.IsNullOrEmpty())
                {
                    defaultDataFolder = GetDefaultDataFolder(RegistryView.Registry32);
                }

                return defaultDataFolder;
            }
        }

        /// <summary>
        /// Gets the default log folder of the local SQL Server in which LDF files are stored.
        /// </summary>
        public static string DefaultLogFolder
        {
            get
            {
                string defaultLogFolder = null;

                defaultLogFolder = GetDefaultLogFolder(RegistryView.Registry64);

                //  If no log folder was found at the 64-bit key registry location, look for the log folder at the 32-bit key registry location.
                if (defaultLogFolder.IsNullOrEmpty())
                {
                    defaultLogFolder = GetDefaultLogFolder(RegistryView.Registry32);
                }
                
                return defaultLogFolder;
            }
        }

        /// <summary>
        /// Gets the information about the SQL Server instance(s) found on the local machine.
        /// </summary>
        public static IList<SqlServerInfo> LocalServerInfos
        {
            get
            {
                return GetLocalServerInfos();
            }
        }

        #endregion

        #region Methods: Private

        /// <summary>
        /// Gets the <a href="http://technet.microsoft.com/en-us/library/cc281948.aspx">Named Instance</a>
        /// name of the data folder of the local SQL Server.
        /// <para>
        /// <b>REGEDIT: </b>HKEY_LOCAL_MACHINE\Software\Microsoft\MSSQLServer\MSSQLServer\DefaultData [REG_SZ]
        /// <br/>
        /// <b>REGEDIT: </b>HKEY_LOCAL_MACHINE\Software\Microsoft\Microsoft SQL Server\Instance Names\SQL\&lt;instanceNameKey&gt;: [ValueOfDefalt - not used].
        /// </para>
        /// <para>
        /// <i>Note: This key path usually changes when installing SQL Server 2012 or higher.</i>
        /// </para>
        /// </summary>
        /// <param name="registryView">The registry view in which to retrieve information about SQL Server.</param>
        private static string GetDefaultDataFolder(RegistryView registryView)
        {
            string defaultDataFolder = null;

            using (var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                defaultDataFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\MSSQLServer", "DefaultData");
                if (defaultDataFolder.IsNotNullOrEmpty() && Directory.Exists(defaultDataFolder))
                {
                    return defaultDataFolder;
                }
                
                defaultDataFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\Setup", "SQLDataRoot");
                if (defaultDataFolder.IsNotNullOrEmpty() && Directory.Exists(defaultDataFolder))
                {
                    return defaultDataFolder;
                }

                defaultDataFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\MSSQLServer", "DefaultLog");
                if (defaultDataFolder.IsNotNullOrEmpty() && Directory.Exists(defaultDataFolder))
                {
                    return defaultDataFolder;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the <a href="http://technet.microsoft.com/en-us/library/cc281948.aspx">Named Instance</a>
        /// name of the log folder of the local SQL Server.
        /// <para>
        /// <b>REGEDIT: </b>HKEY_LOCAL_MACHINE\Software\Microsoft\MSSQLServer\MSSQLServer\DefaultLog [REG_SZ]
        /// <br/>
        /// <b>REGEDIT: </b>HKEY_LOCAL_MACHINE\Software\Microsoft\Microsoft SQL Server\Instance Names\SQL\&lt;instanceNameKey&gt;: [ValueOfDefalt - not used].
        /// </para>
        /// <para>
        /// <i>Note: This key path usually changes when installing SQL Server 2012 or higher.</i>
        /// </para>
        /// </summary>
        /// <param name="registryView">The registry view in which to retrieve information about SQL Server.</param>
        private static string GetDefaultLogFolder(RegistryView registryView)
        {
            string defaultLogFolder = null;

            using (var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                defaultLogFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\MSSQLServer", "DefaultLog");
                if (defaultLogFolder.IsNotNullOrEmpty() && Directory.Exists(defaultLogFolder))
                {
                    return defaultLogFolder;
                }

                defaultLogFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\Setup", "SQLDataRoot");
                if (defaultLogFolder.IsNotNullOrEmpty() && Directory.Exists(defaultLogFolder))
                {
                    return defaultLogFolder;
                }
                
                defaultLogFolder = RegistryKeyHelper.GetValueAsText(registryKey, @"Software\Microsoft\MSSQLServer\MSSQLServer", "DefaultData");
                if (defaultLogFolder.IsNotNullOrEmpty() && Directory.Exists(defaultLogFolder))
                {
                    return defaultLogFolder;
                }
            }

            return null;
        }

        private static IList<SqlServerInfo> GetLocalServerInfos()
        {
            var serverInfos = new List<SqlServerInfo>();

            using (var micrsoftSqlServerBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                var serverInfosAtMicrosoftSqlServerKey = GetLocalServerInfos(micrsoftSqlServerBaseKey, true);
                if (serverInfosAtMicrosoftSqlServerKey.IsNotNullOrEmpty())
                {
                    serverInfos.AddRange(serverInfosAtMicrosoftSqlServerKey);
                }
            }

            using (var micrsoftSqlServerBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                var serverInfosAtMicrosoftSqlServerKey = GetLocalServerInfos(micrsoftSqlServerBaseKey, false);
                if (serverInfosAtMicrosoftSqlServerKey.IsNotNullOrEmpty())
                {
                    serverInfos.AddRange(serverInfosAtMicrosoftSqlServerKey);
                }
            }

            serverInfos.Sort();
            return serverInfos;
        }

        private static IList<SqlServerInfo> GetLocalServerInfos(RegistryKey baseKey, bool is64Bit)
        {
            using (var micrsoftSqlServerInstanceNamesAtBaseKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", false))
            {
                if (micrsoftSqlServerInstanceNamesAtBaseKey == null) return null;

                var instanceNames = micrsoftSqlServerInstanceNamesAtBaseKey.GetValueNames().ToListOrNull();
                if (instanceNames.IsNullOrEmpty()) return null;

                var serverInfos = new List<SqlServerInfo>();

                foreach (var instanceName in instanceNames)
                {
                    if (instanceName == null) continue;
                    if (instanceName.IndexOf("(Default)", System.StringComparison.OrdinalIgnoreCase) >= 0) continue;

                    var sqlInstanceIdValue = RegistryKeyHelper.GetValueAsText(micrsoftSqlServerInstanceNamesAtBaseKey, instanceName);
                    if (sqlInstanceIdValue == null) continue;

                    using (var micrsoftSqlServerSqlInstanceIdKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + sqlInstanceIdValue, false))
                    {
                        if (micrsoftSqlServerSqlInstanceIdKey == null) continue;
                        var serverInfo = SqlServerInfo.Read(micrsoftSqlServerSqlInstanceIdKey, instanceName, sqlInstanceIdValue, is64Bit);
                        if (serverInfo == null) continue;
                        serverInfos.Add(serverInfo);
                    }
                }

                if (serverInfos.Count < 1) return null;
                return serverInfos;
            }
        }

        #endregion

        #region Methods: Public

        /// <summary>
        /// Gets a file name for an SQL Server database data file (MDF) based on the <paramref name="databaseName"/> from the <see cref="DefaultDataFolder"/>.
        /// <para>
        /// If the file name exists, the lowest positive number (starting at one) is appended to the
        /// <paramref name="databaseName"/> so that the returned file path does not already exists. Example: [data folder][data file name][n].MDF.
        /// </para>
        /// </summary>
        public static string GetUniqueDataFilePath(string databaseName)
        {
            var dataPath = DefaultDataFolder;
            var dataPathAndName = Path.Combine(dataPath, databaseName);
            var filePath = dataPathAndName + ".MDF";

            for (var postfixValue = 1; File.Exists(filePath); postfixValue ++)
            {
                filePath = dataPathAndName + postfixValue.ToString(CultureInfo.InvariantCulture) + ".MDF";
            }

            return filePath;
        }

        /// <summary>
        /// Gets a file name for an SQL Server database log file (LDF) based on the <paramref name="databaseName"/> from the <see cref="DefaultLogFolder"/>.
        /// <para>
        /// If the file name exists, the lowest positive number (starting at one) is appended to the
        /// <paramref name="databaseName"/> so that the returned file path does not already exists. Example: [log folder][log file name][n].LDF.
        /// </para>
        /// </summary>
        public static string GetUniqueLogFilePath(string databaseName)
        {
            var logPath = DefaultLogFolder;
            var logPathAndName = Path.Combine(logPath, databaseName);
            var filePath = logPathAndName + ".LDF";

            for (var postfixValue = 1; File.Exists(filePath); postfixValue ++)
            {
                filePath = logPathAndName + postfixValue.ToString(CultureInfo.InvariantCulture) + ".LDF";
            }

            return filePath;
        }

        #endregion
    }
}
