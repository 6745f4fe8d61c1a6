/*
 * Lists running processes that have the given file loaded as a module, comparing each module's
 * full path to it with case ignored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Helpers.Extensions
{
    public static class FileHelper
    {

        #region GetProcesses()

        /// <summary>Returns the running processes that have the file <paramref name="filePath"/> loaded as one of their modules.</summary>
        public static List<Process> GetProcesses(string filePath)
        {
            if (String.IsNullOrEmpty(filePath)) throw new ArgumentNullOrEmptyException("filePath");

            var processList = new List<Process>();
            foreach (Process process in Process.GetProcesses())
            {
                // Reading Modules can throw, for example when access is denied or the process has
                // exited; any exception drops that process from the result.
                try
                {
                    foreach (ProcessModule processModule in process.Modules)
                    {
                        // The path is compared as text, so a relative or differently spelt path
                        // won't match.
                        if (String.Equals(processModule.FileName, filePath, StringComparison.OrdinalIgnoreCase))
                        {
                            processList.Add(process);
                            break;
                        }
                    }
                }
                catch (Exception) { }
            }
            return processList;
        }

        #endregion GetProcesses()

    }
}
