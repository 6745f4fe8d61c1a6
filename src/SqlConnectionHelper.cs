namespace Helpers.Extensions
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    #endregion

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "sql", Justification = "Almost every data object in this method's namespace has the 'Sql' prefix, so this warning can safely be disregarded.")]
    public static class SqlConnectionHelper
    {
        #region Methods

        /// <summary>
        /// Adds a database extended property if it does not already exist or updates it if it does already exist.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <param name="propertyName">
        /// Name of the database property.
        /// </param>
        /// <param name="value">
        /// The value to be assigned to the database property.
        /// </param>
        /// <returns>
        /// True iff the <paramref name="databaseName"/> was found and the operation could be completed.
        /// </returns>
        /// <exception cref="SqlException">
        /// <b>SqlException.Class:</b>
        /// <para>
        /// <b>19:</b> Some part of your SQL statement is nested too deeply. Rewrite the query or break it up into smaller queries.
        /// </para>
        /// <para>
        /// <b>20:</b> The instance of the SQL Server Database Engine cannot continue the current process.
        /// </para>
        /// <para>
        /// <b>24:</b> A transport-level error has occurred when receiving results from the server.
        /// </para>
        /// </exception>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "SQL Server is searched to find the given database name before it is used which prevents TSQL injection.")]
        public static bool AddOrUpdateDatabaseProperty(this SqlConnection sqlConnection, string databaseName, string propertyName, string value)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (string.IsNullOrEmpty(databaseName)) throw new ArgumentNullOrEmptyException("databaseName");

            var startBracketIndex = databaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                databaseName = databaseName.Substring(startBracketIndex + 1);
            }

            var endBracketIndex = databaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                databaseName = databaseName.Substring(0, endBracketIndex);
            }

            //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
            //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
            databaseName = GetDatabaseNames(sqlConnection).Find(databaseName, System.StringComparison.OrdinalIgnoreCase);
            if (databaseName.IsNullOrEmpty()) return false;

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;
                
                //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
                //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
                sqlCommand.CommandText = SqlScripts.DatabaseExtendedProperty_AddOrUpdate.Replace(SqlScripts.DatabaseNameKey, databaseName);

                sqlCommand.Parameters.AddWithValue(SqlScripts.ExtendedPropertyNameKey, propertyName);
                sqlCommand.Parameters.AddWithValue(SqlScripts.ExtendedPropertyValueKey, value);

                sqlCommand.ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Drops the views, stored procedures, triggers, keys, constraints, default values, indexes, tables and schemas of the given database.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <param name="timeout">
        /// The command timeout to be used for each drop operation.
        /// </param>
        /// <returns>
        /// True iff the <paramref name="databaseName"/> was found and the operation could be completed.
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "SQL Server is searched to find the given database name before it is used which prevents TSQL injection.")]
        public static bool ClearDatabase(this SqlConnection sqlConnection, string databaseName, System.TimeSpan timeout)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (string.IsNullOrEmpty(databaseName)) throw new ArgumentNullOrEmptyException("databaseName");

            var startBracketIndex = databaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                databaseName = databaseName.Substring(startBracketIndex + 1);
            }

            var endBracketIndex = databaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                databaseName = databaseName.Substring(0, endBracketIndex);
            }

            //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
            //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
            databaseName = GetDatabaseNames(sqlConnection).Find(databaseName, System.StringComparison.OrdinalIgnoreCase);
            if (databaseName.IsNullOrEmpty()) return false;

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)timeout.TotalSeconds;

                sqlCommand.CommandText = SqlScripts.DropViews.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropStoredProcedures.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropTriggers.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropForeignKeys.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();
                
                sqlCommand.CommandText = SqlScripts.DropUniqueConstraints.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropPrimaryKeys.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropDefaultValues.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropIndexes.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.CommandText = SqlScripts.DropTables.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();
                
                sqlCommand.CommandText = SqlScripts.DropSchemas.Replace("$(DatabaseName)", databaseName);
                sqlCommand.ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Drops the database with the given name if it was found and any exceptions are suppressed.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <returns>
        /// True iff the <paramref name="databaseName"/> was found and the drop operation could be completed.
        /// </returns>
        /// <exception cref="SqlException">
        /// <b>SqlException.Class:</b>
        /// <para>
        /// <b>19:</b> Some part of your SQL statement is nested too deeply. Rewrite the query or break it up into smaller queries.
        /// </para>
        /// <para>
        /// <b>20:</b> The instance of the SQL Server Database Engine cannot continue the current process.
        /// </para>
        /// <para>
        /// <b>24:</b> A transport-level error has occurred when receiving results from the server.
        /// </para>
        /// </exception>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "SQL Server is searched to find the given database name before it is used which prevents TSQL injection.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only the 'DROP DATABASE' statement must be checked for errors, the other two TSQL commands are not required for the method to work.")]
        public static bool DropDatabase(this SqlConnection sqlConnection, string databaseName)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (string.IsNullOrEmpty(databaseName)) throw new ArgumentNullOrEmptyException("databaseName");

            var startBracketIndex = databaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                databaseName = databaseName.Substring(startBracketIndex + 1);
            }

            var endBracketIndex = databaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                databaseName = databaseName.Substring(0, endBracketIndex);
            }

            //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
            //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
            databaseName = GetDatabaseNames(sqlConnection).Find(databaseName, System.StringComparison.OrdinalIgnoreCase);
            if (databaseName.IsNullOrEmpty()) return false;

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                //  Since (some) databases fail to drop immediately after killing connections to them, this procedure will retry up to 20 times to drop the database before throwing an exception.
                for (var trialsCount = 0;; trialsCount ++)
                {
                    //  Killing other connection to the database is an optional step, so it will not break our script when it fails.
                    try
                    {
                        //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
                        //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
                        sqlCommand.CommandText = SqlScripts.KillOtherDatabaseConnections.Replace(SqlScripts.DatabaseNameKey, databaseName);
                        sqlCommand.ExecuteNonQuery();
                    }
                    catch (System.Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine("\r\nAn exception was thrown while attempting to kill other connections to the database before dropping it.");
                        System.Diagnostics.Trace.WriteLine("\r\nThis is an optional step and deleting the database can continue without it.");
                        System.Diagnostics.Trace.WriteLine(exception.ToString());
                    }

                    //  Clearing the database's backup history is a strictly optional step, so if no history exists for the database, or that the database can't be dropped since the history has never been unlinked from it, this will not break our script.
                    try
                    {
                        sqlCommand.CommandText = "EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'" + databaseName.Replace("'", "''") + "' ";
                        sqlCommand.ExecuteNonQuery();
                    }
                    catch (System.Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine("\r\nAn exception was thrown while deleting the database backup history.");
                        System.Diagnostics.Trace.WriteLine("\r\nThis is an optional step and deleting the database can continue without it.");
                        System.Diagnostics.Trace.WriteLine(exception.ToString());
                    }

                    try
                    {
                        //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
                        //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
                        sqlCommand.CommandText = "USE master; " + SqlScripts.DropDatabase.Replace(SqlScripts.DatabaseNameKey, databaseName);
                        sqlCommand.ExecuteNonQuery();
                        
                        return true;
                    }
                    catch
                    {
                        if (trialsCount >= 20) throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of database names from a SQL Server.
        /// </summary>
        public static IList<string> GetDatabaseNames(this SqlConnection sqlConnection)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");

            using (var sqlCommand = new SqlCommand("select name from sys.databases", sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 2, 0).TotalSeconds;

                using (var dataReader = sqlCommand.ExecuteReader(CommandBehavior.SingleResult))
                {
                    var databaseNames = new List<string>();
                    while (dataReader.Read())
                    {
                        databaseNames.Add(dataReader.GetString(0));
                    }

                    return databaseNames;
                }
            }
        }
        
        /// <summary>
        /// Gets the name of the default data folder on the host SQL Server.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <returns>
        /// The name of the default data folder on the host SQL Server.
        /// </returns>
        public static string GetDefaultDataFolder(this SqlConnection sqlConnection)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");

            string databaseFolder = null;
            
            using (var sqlCommand = new SqlCommand("select physical_name from master.sys.database_files where type = 0;", sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                databaseFolder = (sqlCommand.ExecuteScalar() ?? "").ToString().Trim();
                databaseFolder = databaseFolder.Substring(0, databaseFolder.LastIndexOf('\\') + 1);
            }

            return databaseFolder;
        }

        /// <summary>
        /// Gets the name of the default log folder on the host SQL Server.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <returns>
        /// The name of the default log folder on the host SQL Server.
        /// </returns>
        public static string GetDefaultLogFolder(this SqlConnection sqlConnection)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");

            string logFolder = null;
            
            using (var sqlCommand = new SqlCommand("select physical_name from master.sys.database_files where type = 1;", sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                logFolder = (sqlCommand.ExecuteScalar() ?? "").ToString().Trim();
                logFolder = logFolder.Substring(0, logFolder.LastIndexOf('\\') + 1);
            }

            return logFolder;
        }

        /// <summary>
        /// Gets a list of database (MDF) file names from the given <paramref name="serverDirectoryInfo"/> SQL Server instance data folder.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public static IList<string> GetDataFileNames(this SqlConnection sqlConnection, FileSystemInfo serverDirectoryInfo)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (serverDirectoryInfo == null) throw new System.ArgumentNullException("serverDirectoryInfo", "The argument passed into this method must not be null.");

            var folderAndFileName = Path.Combine(Path.GetDirectoryName(serverDirectoryInfo.FullName + "\\"), "*.?DF");
            var fileNames = new List<string>();
            
            using (var sqlCommand = new SqlCommand("exec master..xp_cmdshell N'dir /B \"" + folderAndFileName.Replace("'", "''") + "\"';", sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                using (var dataReader = sqlCommand.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        var value = dataReader.GetValue(0);
                        if (value == null) continue;
                        if (value == System.DBNull.Value) continue;

                        var fileName = value.ToString();
                        if (fileName.IndexOf("File Not Found", System.StringComparison.OrdinalIgnoreCase) >= 0) continue;

                        fileNames.Add(fileName);
                    }
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Checks the current login's permissions as to whether or not it has a public login with the given <paramref name="databaseName"/> database;
        /// which is a prerequisite for restoring a database, i.e. the user has a public login to the database and the database does not exist;
        /// or that the user has db_owner permissions for the given <paramref name="databaseName"/> database.
        /// This method is useful when a user must have any known public login for a database (or create one for the given database) and
        /// the database must not exist prior to a database restore will succeed, or wise versa.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// The database name to be used when checking for an existing login and login with the given database; not <b>null</b> or <see cref="string.Empty"/>.
        /// </param>
        /// <param name="commandTimeout">
        /// The <see cref="SqlConnection"/> execution command timeout to be used for the verification <see cref="SqlCommand"/>.
        /// </param>
        /// <returns>
        /// <b>True</b> iff the current login has a public login for the given <paramref name="databaseName"/> database and the database does not exist or that the user has db_owner permissions for the database; <b>False</b> otherwise.
        /// </returns>
        public static bool IsDBCreatorOrOwner(this SqlConnection sqlConnection, string databaseName, System.TimeSpan commandTimeout)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection");
            if (databaseName.IsNullOrEmpty()) throw new ArgumentNullOrEmptyException("databaseName");

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)commandTimeout.TotalSeconds;
                sqlCommand.CommandText = @"select case when (((IS_SRVROLEMEMBER('dbcreator') = 1) AND (NOT EXISTS (SELECT name FROM sys.databases WHERE name = @databaseName))) OR(HAS_PERMS_BY_NAME(@databaseName, 'DATABASE', 'CONTROL') = 1)) then 1 else 0 end as IsDBCreatorOrOwner";
                sqlCommand.Parameters.AddWithValue("@databaseName", databaseName);
                
                var scalarResult = sqlCommand.ExecuteScalar();
                return System.Convert.ToBoolean(scalarResult, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Checks the current login's permissions as to whether or not it has db_owner permissions for the given <paramref name="databaseName"/> database;
        /// which is a prerequisite for any sqlConnection string to a databases that is using trusted windows integrated security.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// The database name to be used when checking for an existing login and login with the given database; not <b>null</b> or <see cref="string.Empty"/>.
        /// </param>
        /// <param name="commandTimeout">
        /// The <see cref="SqlConnection"/> execution command timeout to be used for the verification <see cref="SqlCommand"/>.
        /// </param>
        /// <returns>
        /// <b>True</b> iff the current login has db_owner permissions for the given <paramref name="databaseName"/> database; <b>False</b> otherwise.
        /// </returns>
        public static bool IsDBOwner(this SqlConnection sqlConnection, string databaseName, System.TimeSpan commandTimeout)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection");
            if (databaseName.IsNullOrEmpty()) throw new ArgumentNullOrEmptyException("databaseName");

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)commandTimeout.TotalSeconds;
                sqlCommand.CommandText = @"select case when ((EXISTS (SELECT name FROM sys.databases WHERE name = @databaseName)) AND (HAS_PERMS_BY_NAME(@databaseName, 'DATABASE', 'CONTROL') = 1)) then 1 else 0 end as IsDbCreatorOrOwner";
                sqlCommand.Parameters.AddWithValue("@databaseName", databaseName);
                
                var scalarResult = sqlCommand.ExecuteScalar();
                return System.Convert.ToBoolean(scalarResult, CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// Checks the current login's permissions as to whether or not it has sysadmin privileges;
        /// which is a prerequisite for any database dropping operation.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="commandTimeout">
        /// The <see cref="SqlConnection"/> execution command timeout to be used for the verification <see cref="SqlCommand"/>.
        /// </param>
        /// <returns>
        /// <b>True</b> iff the current login has sysadmin privileges; <b>False</b> otherwise.
        /// </returns>
        public static bool IsSysAdmin(this SqlConnection sqlConnection, System.TimeSpan commandTimeout)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection");

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)commandTimeout.TotalSeconds;
                sqlCommand.CommandText = @"SELECT IS_SRVROLEMEMBER('sysadmin');";
                
                var scalarResult = sqlCommand.ExecuteScalar();
                return System.Convert.ToBoolean(scalarResult, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Renames the specified <paramref name="databaseName"/> using the given <paramref name="newDatabaseName"/>.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <param name="newDatabaseName">
        /// New name of the database.
        /// </param>
        /// <exception cref="SqlException">
        /// <b>SqlException.Class:</b>
        /// <para>
        /// <b>19:</b> Some part of your SQL statement is nested too deeply. Rewrite the query or break it up into smaller queries.
        /// </para>
        /// <para>
        /// <b>20:</b> The instance of the SQL Server Database Engine cannot continue the current process.
        /// </para>
        /// <para>
        /// <b>24:</b> A transport-level error has occurred when receiving results from the server.
        /// </para>
        /// </exception>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "SQL Server is searched to find the given database name before it is used which prevents TSQL injection.")]
        public static void RenameDatabase(this SqlConnection sqlConnection, string databaseName, string newDatabaseName)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (string.IsNullOrEmpty(databaseName)) throw new ArgumentNullOrEmptyException("databaseName");
            if (string.IsNullOrEmpty(newDatabaseName)) throw new ArgumentNullOrEmptyException("newDatabaseName");

            var startBracketIndex = databaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                databaseName = databaseName.Substring(startBracketIndex + 1);
            }

            var endBracketIndex = databaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                databaseName = databaseName.Substring(0, endBracketIndex);
            }

            //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
            //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
            databaseName = GetDatabaseNames(sqlConnection).Find(databaseName, System.StringComparison.OrdinalIgnoreCase);
            if (databaseName.IsNullOrEmpty()) return;
            databaseName = '[' + databaseName.Replace("]", "]]") + ']';
            
            startBracketIndex = newDatabaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                newDatabaseName = newDatabaseName.Substring(startBracketIndex + 1);
            }

            endBracketIndex = newDatabaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                newDatabaseName = newDatabaseName.Substring(0, endBracketIndex);
            }
            newDatabaseName = '[' + newDatabaseName.Replace("]", "]]") + ']';

            //  SQL Server is searched to find the given database name before it is used which prevents TSQL injection; this is why
            //     we can ignore the 'Microsoft.Security : CA2100' warning only on this method.
            using (var sqlCommand = new SqlCommand(
                "ALTER DATABASE " + databaseName + " MODIFY NAME = " + newDatabaseName
            , sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restores a backup database to the given SQL Server with a given <paramref name="newDatabaseName"/>.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        /// <param name="backupFilePath">
        /// The path to the database backup file.
        /// </param>
        /// <param name="oldDatabaseName">
        /// The name of the database when the backup is taken.
        /// </param>
        /// <param name="newDatabaseName">
        /// The new name of the database.
        /// </param>
        public static void RestoreDatabase(this SqlConnection sqlConnection, string backupFilePath, string oldDatabaseName, string newDatabaseName)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection", "The argument passed into this method must not be null.");
            if (string.IsNullOrEmpty(backupFilePath)) throw new ArgumentNullOrEmptyException("backupFilePath");

            if (string.IsNullOrEmpty(oldDatabaseName)) throw new ArgumentNullOrEmptyException("oldDatabaseName");
            if (string.IsNullOrEmpty(newDatabaseName)) throw new ArgumentNullOrEmptyException("newDatabaseName");

            var startBracketIndex = oldDatabaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                oldDatabaseName = oldDatabaseName.Substring(startBracketIndex + 1);
            }

            var endBracketIndex = oldDatabaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                oldDatabaseName = oldDatabaseName.Substring(0, endBracketIndex);
            }
            
            //  The old name is taken as SQL Server spells it when the server has that database; a backup taken on another server
            //     keeps the given name. Either way it reaches the script as a parameter.
            oldDatabaseName = GetDatabaseNames(sqlConnection).Find(oldDatabaseName, System.StringComparison.OrdinalIgnoreCase) ?? oldDatabaseName;
            if (oldDatabaseName.IsNullOrEmpty()) return;

            startBracketIndex = newDatabaseName.IndexOf('[');
            if (startBracketIndex >= 0)
            {
                newDatabaseName = newDatabaseName.Substring(startBracketIndex + 1);
            }

            endBracketIndex = newDatabaseName.IndexOf(']');
            if (endBracketIndex > 0)
            {
                newDatabaseName = newDatabaseName.Substring(0, endBracketIndex);
            }

            DropDatabase(sqlConnection, newDatabaseName);

            var restoreDatabaseScript = 
@"RESTORE DATABASE @newDatabaseName FROM  DISK = @backupFilePath WITH  FILE = 1,  MOVE @oldDataFileName TO @pathToNewDataFile,  MOVE @oldLogFileName TO @pathToNewLogFile,  NOUNLOAD,  REPLACE,  STATS = 10"
            ;
            
            var backupDataFolder = GetDefaultDataFolder(sqlConnection);
            using (var sqlCommand = new SqlCommand(restoreDatabaseScript, sqlConnection))
            {
                sqlCommand.CommandTimeout = (int)new System.TimeSpan(0, 3, 0).TotalSeconds;

                sqlCommand.Parameters.AddWithValue("@newDatabaseName", newDatabaseName);
                sqlCommand.Parameters.AddWithValue("@backupFilePath", backupFilePath);
                sqlCommand.Parameters.AddWithValue("@oldDataFileName", oldDatabaseName);
                sqlCommand.Parameters.AddWithValue("@pathToNewDataFile", backupDataFolder + newDatabaseName + ".MDF");
                sqlCommand.Parameters.AddWithValue("@oldLogFileName", oldDatabaseName + "_Log");
                sqlCommand.Parameters.AddWithValue("@pathToNewLogFile", backupDataFolder + newDatabaseName + "_Log.LDF");

                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Verifies that the <see cref="SqlConnection"/> is properly configured and has proper permissions.
        /// </summary>
        /// <param name="sqlConnection">
        /// An open <see cref="SqlConnection"/>.
        /// </param>
        public static void Verify(this SqlConnection sqlConnection, System.TimeSpan commandTimeout)
        {
            if (sqlConnection == null) throw new System.ArgumentNullException("sqlConnection");

            using (var sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandTimeout = (int)commandTimeout.TotalSeconds;
                sqlCommand.CommandText = "select count(*) from sys.databases";

                sqlCommand.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
