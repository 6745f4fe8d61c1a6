// Stand-in for SQL Server (see Server.cs): its settings, read from a file of Name=Value lines:
//   Port=14330                      the loopback port; 0 takes a free one
//   DataFolder=/var/tmp/sql/data    where data files live
//   LogFolder=/var/tmp/sql/log      where log files live
//   Login=sa;secret;sysadmin        a login, its password and its server roles (space separated)
namespace SqlServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public sealed class Login
    {
        public string Name;
        public string Password;
        public HashSet<string> Roles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class Settings
    {
        public int Port;
        public string DataFolder;
        public string LogFolder;
        public Dictionary<string, Login> Logins = new Dictionary<string, Login>(StringComparer.OrdinalIgnoreCase);

        public static Settings Read(string filePath)
        {
            return Parse(File.ReadAllLines(filePath));
        }

        public static Settings Parse(IEnumerable<string> lines)
        {
            var settings = new Settings();
            foreach (string line in lines)
            {
                int equals = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#", StringComparison.Ordinal) || equals < 0) continue;
                string name = line.Substring(0, equals).Trim(), value = line.Substring(equals + 1).Trim();
                switch (name.ToUpperInvariant())
                {
                    case "PORT": settings.Port = int.Parse(value); break;
                    case "DATAFOLDER": settings.DataFolder = Path.GetFullPath(value); break;
                    case "LOGFOLDER": settings.LogFolder = Path.GetFullPath(value); break;
                    case "LOGIN":
                        string[] parts = value.Split(';');
                        var login = new Login { Name = parts[0], Password = parts.Length > 1 ? parts[1] : "" };
                        if (parts.Length > 2) login.Roles.UnionWith(parts[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        settings.Logins[login.Name] = login;
                        break;
                    default: throw new FormatException("Unknown setting: " + name);
                }
            }
            if (settings.DataFolder == null || settings.LogFolder == null) throw new FormatException("DataFolder and LogFolder are required.");
            return settings;
        }
    }
}
