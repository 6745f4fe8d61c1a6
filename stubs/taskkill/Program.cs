// Stand-in for Windows' taskkill.exe on Linux: takes /PID n (more than once), /T and /F, and ends those
// processes; with /T their children and their children too, found through the parent that /proc keeps.
// Processes are always ended at once, so /F changes nothing here.
namespace TaskKill
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;

    public static class Program
    {
        public static int Main(string[] args)
        {
            var processIds = new List<int>();
            bool killTree = false;
            for (int index = 0; index < args.Length; index++)
            {
                string argument = args[index].ToUpperInvariant();
                if (argument == "/T") killTree = true;
                else if (argument == "/F") continue;
                else if (argument == "/PID" && index + 1 < args.Length) processIds.Add(int.Parse(args[++index], CultureInfo.InvariantCulture));
                else
                {
                    Console.Error.WriteLine("ERROR: Invalid argument/option - '{0}'.", args[index]);
                    return 1;
                }
            }

            int exitCode = 0;
            foreach (int processId in processIds)
            {
                var tree = new List<int> { processId };
                if (killTree) AddChildren(processId, tree);

                for (int index = tree.Count - 1; index >= 0; index--)
                {
                    try
                    {
                        using (Process process = Process.GetProcessById(tree[index]))
                        {
                            process.Kill();
                        }
                        Console.WriteLine("SUCCESS: The process with PID {0} has been terminated.", tree[index]);
                    }
                    catch (ArgumentException)
                    {
                        Console.Error.WriteLine("ERROR: The process \"{0}\" not found.", tree[index]);
                        exitCode = 128;
                    }
                }
            }
            return exitCode;
        }

        private static void AddChildren(int parentId, List<int> tree)
        {
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int childId;
                if (!int.TryParse(Path.GetFileName(folder), out childId)) continue;
                try
                {
                    // /proc/<pid>/stat: "pid (name) state ppid ..."; the name may hold spaces and parentheses.
                    string stat = File.ReadAllText(Path.Combine(folder, "stat"));
                    string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                    if (int.Parse(fields[1], CultureInfo.InvariantCulture) != parentId) continue;
                }
                catch (IOException) { continue; }
                tree.Add(childId);
                AddChildren(childId, tree);
            }
        }
    }
}
