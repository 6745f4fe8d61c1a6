// Stand-in for SQL Server (see Server.cs): the databases it keeps in memory and the statements it answers,
// each computed from that model and the parameters. SQL Server reports Windows paths, so file paths are
// reported with backslashes and turned back into slashes where a file is touched. Anything else gets
// SQL Server's syntax error 102.
namespace SqlServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;

    public sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;

        public SqlError(int number, byte errorClass, string message) : base(message)
        {
            Number = number;
            Class = errorClass;
        }
    }

    public sealed class Result
    {
        public string[] Columns;
        public List<object[]> Rows = new List<object[]>();
        public int RowCount;
        public bool HasCount;
        public string NewDatabase, OldDatabase;

        public static Result Of(string column, IEnumerable<object> values)
        {
            var result = new Result { Columns = new[] { column }, HasCount = true };
            foreach (object value in values) result.Rows.Add(new[] { value });
            result.RowCount = result.Rows.Count;
            return result;
        }
    }

    public sealed class Session
    {
        public Login Login;
        public string Database;
        public int PacketSize = 4096;
        public TcpClient Client;
    }

    sealed class Database
    {
        public string Name, Owner, DataFile, LogFile;
        public Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public List<KeyValuePair<string, string>> Objects = new List<KeyValuePair<string, string>>();
    }

    sealed class Engine
    {
        const string Name = @"(\[(?:[^\]]|\]\])+\]|[\w@#$]+)";
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        // The kinds of object that the drop scripts of a database clean-up remove, told by what each reads.
        static readonly Dictionary<string, string> DropScriptKinds = new Dictionary<string, string>
        {
            { @"FROM\s+sys\.views", "VIEW" },
            { @"FROM\s+sys\.procedures", "PROCEDURE" },
            { @"FROM\s+sys\.triggers", "TRIGGER" },
            { @"CONSTRAINT_TYPE\s*=\s*'FOREIGN KEY'", "FOREIGN KEY" },
            { @"CONSTRAINT_TYPE\s*=\s*'UNIQUE'", "UNIQUE" },
            { @"CONSTRAINT_TYPE\s*=\s*'PRIMARY KEY'", "PRIMARY KEY" },
            { @"FROM\s+sys\.default_constraints", "DEFAULT" },
            { @"FROM\s+sys\.indexes", "INDEX" },
            { @"TABLE_TYPE\s*=\s*'BASE TABLE'", "TABLE" },
            { @"'DROP SCHEMA \['.*FROM\s+sys\.schemas", "SCHEMA" },
        };

        readonly Settings _settings;
        readonly Dictionary<string, Database> _databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
        readonly List<Session> _sessions = new List<Session>();

        public Engine(Settings settings)
        {
            _settings = settings;
            foreach (string name in new[] { "master", "tempdb", "model", "msdb" })
                _databases.Add(name, new Database { Name = name, Owner = "sa", DataFile = ServerPath(_settings.DataFolder, name + ".mdf"), LogFile = ServerPath(_settings.LogFolder, name + "_log.ldf") });
        }

        static string ServerPath(string folder, string fileName)
        {
            return Path.Combine(folder, fileName).Replace('/', '\\');
        }

        static string LocalPath(string serverPath)
        {
            return serverPath.Replace('\\', '/');
        }

        static string Unquote(string name)
        {
            return name.StartsWith("[", StringComparison.Ordinal) ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
        }

        public Session Open(string userName, string password, string database, TcpClient client)
        {
            Login login;
            if (!_settings.Logins.TryGetValue(userName, out login) || login.Password != password)
                throw new SqlError(18456, 14, "Login failed for user '" + userName + "'.");
            lock (_databases)
            {
                if (database.Length > 0 && !_databases.ContainsKey(database))
                    throw new SqlError(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                var session = new Session { Login = login, Database = database.Length > 0 ? _databases[database].Name : "master", Client = client };
                _sessions.Add(session);
                return session;
            }
        }

        public void Close(Session session)
        {
            lock (_databases) _sessions.Remove(session);
        }

        public void CloseAll()
        {
            lock (_databases)
            {
                foreach (Session session in _sessions) session.Client.Close();
                _sessions.Clear();
            }
        }

        /// <summary>
        /// Only leading USE statements are split off; the rest of the batch is matched as one
        /// statement against fixed patterns, and anything unmatched gets error 102, whereas SQL
        /// Server parses and runs every statement of a batch.
        /// </summary>
        public List<Result> Execute(Session session, string text, Dictionary<string, object> parameters)
        {
            lock (_databases)
            {
                var results = new List<Result>();
                text = text.Trim();
                Match match;
                while ((match = Regex.Match(text, @"^USE\s+" + Name + @"\s*;?\s*", Options)).Success)
                {
                    results.Add(Use(session, Unquote(match.Groups[1].Value)));
                    text = text.Substring(match.Length);
                }
                if (text.Length > 0) results.Add(Statement(session, text, parameters));
                return results;
            }
        }

        Result Use(Session session, string name)
        {
            Database database = Find(name);
            var result = new Result { NewDatabase = database.Name, OldDatabase = session.Database };
            session.Database = database.Name;
            return result;
        }

        Database Find(string name)
        {
            Database database;
            if (!_databases.TryGetValue(name, out database))
                throw new SqlError(911, 16, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            return database;
        }

        /// <summary>
        /// Control comes here only from the sysadmin role or from owning the database; SQL Server
        /// also gives CONTROL through explicit grants.
        /// </summary>
        bool HasControl(Session session, string name)
        {
            Database database;
            return _databases.TryGetValue(name, out database) && (session.Login.Roles.Contains("sysadmin") || database.Owner.Equals(session.Login.Name, StringComparison.OrdinalIgnoreCase));
        }

        static object Value(Dictionary<string, object> parameters, string reference)
        {
            object value;
            if (reference.StartsWith("@", StringComparison.Ordinal))
                return parameters.TryGetValue(reference, out value) ? value : throw new SqlError(137, 15, "Must declare the scalar variable \"" + reference + "\".");
            return Regex.Replace(reference, @"^N?'(.*)'$", "$1", Options).Replace("''", "'");
        }

        static Match Is(string text, string pattern)
        {
            return Regex.Match(text, "^" + pattern + @"\s*;?\s*$", Options);
        }

        Result Statement(Session session, string text, Dictionary<string, object> parameters)
        {
            Match match;
            if (Is(text, @"select\s+name\s+from\s+sys\.databases").Success)
                return Result.Of("name", _databases.Keys.Cast<object>());
            if (Is(text, @"select\s+count\(\*\)\s+from\s+sys\.databases").Success)
                return Result.Of("", new object[] { _databases.Count });
            if ((match = Is(text, @"SELECT\s+IS_SRVROLEMEMBER\('(\w+)'\)")).Success)
                return Result.Of("", new object[] { session.Login.Roles.Contains(match.Groups[1].Value) ? 1 : 0 });
            if ((match = Is(text, @"select case when \(\(\(IS_SRVROLEMEMBER\('(\w+)'\) = 1\) AND \(NOT EXISTS \(SELECT name FROM sys\.databases WHERE name = (@\w+)\)\)\) OR ?\(HAS_PERMS_BY_NAME\((@\w+), 'DATABASE', 'CONTROL'\) = 1\)\) then 1 else 0 end as \w+")).Success)
            {
                bool creator = session.Login.Roles.Contains(match.Groups[1].Value) && !_databases.ContainsKey((string) Value(parameters, match.Groups[2].Value));
                return Result.Of("", new object[] { creator || HasControl(session, (string) Value(parameters, match.Groups[3].Value)) ? 1 : 0 });
            }
            if ((match = Is(text, @"select case when \(\(EXISTS \(SELECT name FROM sys\.databases WHERE name = (@\w+)\)\) AND \(HAS_PERMS_BY_NAME\((@\w+), 'DATABASE', 'CONTROL'\) = 1\)\) then 1 else 0 end as \w+")).Success)
            {
                bool exists = _databases.ContainsKey((string) Value(parameters, match.Groups[1].Value));
                return Result.Of("", new object[] { exists && HasControl(session, (string) Value(parameters, match.Groups[2].Value)) ? 1 : 0 });
            }
            if ((match = Is(text, @"select\s+physical_name\s+from\s+master\.sys\.database_files\s+where\s+type\s*=\s*([01])")).Success)
                return Result.Of("physical_name", new object[] { match.Groups[1].Value == "0" ? _databases["master"].DataFile : _databases["master"].LogFile });
            if ((match = Is(text, @"exec\s+master\.\.xp_cmdshell\s+N'((?:[^']|'')*)'")).Success)
                return Directory(match.Groups[1].Value.Replace("''", "'"));
            if ((match = Regex.Match(text, @"^IF NOT EXISTS \(\s*SELECT \* FROM " + Name + @"\.sys\.extended_properties\s+WHERE major_id = 0\s+AND name = (@\w+)\s*\).*sp_addextendedproperty\s+@name = (@\w+)\s*, @value = (@\w+);.*sp_updateextendedproperty", Options)).Success)
            {
                Find(Unquote(match.Groups[1].Value)).Properties[(string) Value(parameters, match.Groups[3].Value)] = Value(parameters, match.Groups[4].Value);
                return new Result { RowCount = 1, HasCount = true };
            }
            if ((match = Is(text, @"SELECT\s+value\s+FROM\s+" + Name + @"\.sys\.extended_properties\s+WHERE\s+major_id\s*=\s*0\s+AND\s+name\s*=\s*(@\w+)")).Success)
            {
                object value;
                bool found = Find(Unquote(match.Groups[1].Value)).Properties.TryGetValue((string) Value(parameters, match.Groups[2].Value), out value);
                return Result.Of("value", found ? new[] { value } : new object[0]);
            }
            if ((match = Regex.Match(text, @"^DECLARE @kill varchar\(8000\) = '';\s*SELECT @kill = @kill \+ 'kill ' \+ CONVERT\(varchar\(5\), spid\) \+ ';'\s*FROM sys\.sysprocesses WHERE dbid = DB_ID\('((?:[^']|'')*)'\) AND spid != @@SPID\s*EXEC\(@kill\);\s*$", Options)).Success)
                return Kill(session, match.Groups[1].Value.Replace("''", "'"));
            // No backup history is kept here, so this does nothing; SQL Server deletes the
            // database's rows from the msdb backup history tables.
            if (Is(text, @"EXEC\s+msdb\.dbo\.sp_delete_database_backuphistory\s+@database_name\s*=\s*N'(?:[^']|'')*'").Success)
                return new Result();
            if ((match = Is(text, @"DROP\s+DATABASE\s+" + Name)).Success)
                return Drop(session, Unquote(match.Groups[1].Value));
            if ((match = Is(text, @"ALTER\s+DATABASE\s+" + Name + @"\s+MODIFY\s+NAME\s*=\s*" + Name)).Success)
                return Rename(session, Unquote(match.Groups[1].Value), Unquote(match.Groups[2].Value));
            if ((match = Is(text, @"RESTORE\s+DATABASE\s+(@\w+|" + Name + @")\s+FROM\s+DISK\s*=\s*(@\w+|N?'(?:[^']|'')*')\s+WITH\s+(.*)")).Success)
                return Restore(session, (string) Value(parameters, match.Groups[1].Value), (string) Value(parameters, match.Groups[3].Value), match.Groups[4].Value, parameters);
            if ((match = Is(text, @"CREATE\s+DATABASE\s+" + Name)).Success)
                return Create(session, Unquote(match.Groups[1].Value), ServerPath(_settings.DataFolder, Unquote(match.Groups[1].Value) + ".mdf"), ServerPath(_settings.LogFolder, Unquote(match.Groups[1].Value) + "_log.ldf"));
            if ((match = Regex.Match(text, @"^CREATE\s+(TABLE|VIEW|PROCEDURE|PROC|SCHEMA)\s+(?:" + Name + @"\.)?" + Name + @"(.*)$", Options)).Success)
                return CreateObject(session, match.Groups[1].Value.ToUpperInvariant(), Unquote(match.Groups[3].Value), match.Groups[4].Value);
            if (Is(text, @"SELECT\s+COUNT\(\*\)\s+FROM\s+sys\.objects").Success)
                return Result.Of("", new object[] { Find(session.Database).Objects.Count(item => item.Key != "SCHEMA") });
            foreach (KeyValuePair<string, string> kind in DropScriptKinds)
            {
                if (Regex.IsMatch(text, @"^(DECLARE @sql|WHILE)\b.*" + kind.Key + @".*EXEC\s*\(@sql\)", Options))
                {
                    // Every object of the kind is removed without running the script, and dropping
                    // tables leaves their constraint entries behind, whereas SQL Server drops a
                    // table's constraints with the table.
                    int dropped = Find(session.Database).Objects.RemoveAll(item => item.Key == kind.Value);
                    return new Result { RowCount = dropped };
                }
            }
            throw new SqlError(102, 15, "Incorrect syntax near '" + text.Split(new[] { ' ', '\r', '\n', '\t' }, 2)[0] + "'.");
        }

        /// <summary>
        /// Only 'dir /B' with a folder and a file pattern runs here, listing the local folder; SQL
        /// Server's xp_cmdshell runs other commands too.
        /// </summary>
        static Result Directory(string command)
        {
            Match match = Regex.Match(command, @"^dir /B ""(.*)[\\/]([^\\/]+)""$", Options);
            if (!match.Success)
                throw new SqlError(50000, 16, "The stand-in's xp_cmdshell runs 'dir /B \"<folder>\\<pattern>\"' only.");
            string folder = LocalPath(match.Groups[1].Value);
            var pattern = new Regex("^" + Regex.Escape(match.Groups[2].Value).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            var names = System.IO.Directory.Exists(folder)
                ? System.IO.Directory.GetFiles(folder).Select(Path.GetFileName).Where(name => pattern.IsMatch(name)).OrderBy(name => name).Cast<object>().ToList()
                : new List<object>();
            return Result.Of("output", names.Count > 0 ? names : new List<object> { "File Not Found" });
        }

        /// <summary>
        /// Other sessions on the database are closed with no permission check, whereas SQL Server
        /// needs ALTER ANY CONNECTION for KILL.
        /// </summary>
        Result Kill(Session session, string name)
        {
            foreach (Session other in _sessions.Where(other => other != session && other.Database.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                other.Client.Close();
                _sessions.Remove(other);
            }
            return new Result();
        }

        Result Drop(Session session, string name)
        {
            if (!HasControl(session, name))
                throw new SqlError(3701, 11, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            if (_sessions.Any(other => other.Database.Equals(name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(3702, 16, "Cannot drop database \"" + name + "\" because it is currently in use.");
            Database database = _databases[name];
            _databases.Remove(name);
            File.Delete(LocalPath(database.DataFile));
            File.Delete(LocalPath(database.LogFile));
            return new Result();
        }

        /// <summary>
        /// Other sessions on the database follow it to the new name here, whereas SQL Server
        /// refuses the rename unless it can lock the database exclusively.
        /// </summary>
        Result Rename(Session session, string name, string newName)
        {
            Database database = Find(name);
            if (!HasControl(session, name))
                throw new SqlError(5011, 14, "User does not have permission to alter database '" + name + "'.");
            if (_databases.ContainsKey(newName) && !name.Equals(newName, StringComparison.OrdinalIgnoreCase))
                throw new SqlError(1801, 16, "Database '" + newName + "' already exists. Choose a different database name.");
            _databases.Remove(name);
            database.Name = newName;
            _databases.Add(newName, database);
            foreach (Session other in _sessions.Where(other => other.Database.Equals(name, StringComparison.OrdinalIgnoreCase)))
                other.Database = newName;
            return new Result();
        }

        /// <summary>
        /// Exactly two MOVE clauses are required and the backup is never read, so the database gets
        /// empty files and no objects; SQL Server accepts any number of MOVE clauses and restores
        /// what the backup holds.
        /// </summary>
        Result Restore(Session session, string name, string backupFilePath, string options, Dictionary<string, object> parameters)
        {
            if (!File.Exists(LocalPath(backupFilePath)))
                throw new SqlError(3201, 16, "Cannot open backup device '" + backupFilePath + "'. Operating system error 2(The system cannot find the file specified.).");
            var moves = Regex.Matches(options, @"MOVE\s+(@\w+|N?'(?:[^']|'')*')\s+TO\s+(@\w+|N?'(?:[^']|'')*')", Options).Cast<Match>()
                .Select(move => (string) Value(parameters, move.Groups[2].Value)).ToList();
            if (moves.Count != 2)
                throw new SqlError(3234, 16, "The stand-in restores with one MOVE for the data file and one for the log file.");
            if (_databases.ContainsKey(name))
            {
                if (!Regex.IsMatch(options, @"\bREPLACE\b", Options))
                    throw new SqlError(3154, 16, "The backup set holds a backup of a database other than the existing '" + name + "' database.");
                _databases.Remove(name);
            }
            return Create(session, name, moves[0], moves[1]);
        }

        /// <summary>
        /// New databases get empty files and no objects, whereas SQL Server builds them from model;
        /// here only sysadmin and dbcreator may create one, though SQL Server also accepts the
        /// CREATE DATABASE permission.
        /// </summary>
        Result Create(Session session, string name, string dataFile, string logFile)
        {
            if (!session.Login.Roles.Contains("sysadmin") && !session.Login.Roles.Contains("dbcreator"))
                throw new SqlError(262, 14, "CREATE DATABASE permission denied in database 'master'.");
            if (_databases.ContainsKey(name))
                throw new SqlError(1801, 16, "Database '" + name + "' already exists. Choose a different database name.");
            File.WriteAllBytes(LocalPath(dataFile), new byte[0]);
            File.WriteAllBytes(LocalPath(logFile), new byte[0]);
            _databases.Add(name, new Database { Name = name, Owner = session.Login.Name, DataFile = dataFile, LogFile = logFile });
            return new Result();
        }

        /// <summary>
        /// Names are unique across the whole database here, schemas included, whereas SQL Server
        /// keeps them unique per schema and gives schemas their own names; each constraint kind is
        /// recorded once per table, by keyword alone.
        /// </summary>
        Result CreateObject(Session session, string kind, string name, string definition)
        {
            Database database = Find(session.Database);
            kind = kind == "PROC" ? "PROCEDURE" : kind;
            if (database.Objects.Any(item => item.Value.Equals(name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(2714, 16, "There is already an object named '" + name + "' in the database.");
            database.Objects.Add(new KeyValuePair<string, string>(kind, name));
            if (kind == "TABLE")
            {
                foreach (string constraint in new[] { "PRIMARY KEY", "UNIQUE", "DEFAULT", "FOREIGN KEY" })
                    if (Regex.IsMatch(definition, @"\b" + (constraint == "FOREIGN KEY" ? "REFERENCES" : constraint.Replace(" ", @"\s+")) + @"\b", Options))
                        database.Objects.Add(new KeyValuePair<string, string>(constraint, constraint.Replace(' ', '_') + "_" + name));
            }
            return new Result();
        }
    }
}
