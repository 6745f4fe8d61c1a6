/*
 * Static helpers that create, clear, copy, delete, replace and inspect directory trees.
 * String-path overloads wrap the path in a DirectoryInfo and forward to the DirectoryInfo
 * versions, so argument checks live in one place. Clear uses GetDirectories and ContainsFiles to
 * decide whether anything must go, then calls the flag-driven Delete. Delete escalates from a
 * plain recursive delete to killing processes and resetting attributes, depending on which
 * FileDeleteOptions bits are set. The ContainsFiles overloads share one loop that collects
 * subfolder paths in a list and visits them one at a time until a match is found or the list runs
 * out.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Diagnostics;

namespace Helpers.Extensions
{
    public static class DirectoryHelper
    {

        #region Clear()

        public static void Clear(string folderPath)
        {
            Clear(new DirectoryInfo(folderPath));
        }

        /// <summary>
        /// Leaves the folder existing and empty. A missing folder is created, and a folder with
        /// subfolders or files is deleted and recreated. A folder with neither is left untouched
        /// and keeps its current attributes.
        /// </summary>
        public static void Clear(this DirectoryInfo targetDirectoryInfo)
        {

            if (targetDirectoryInfo == null) throw new ArgumentNullException("targetDirectoryInfo");

            if (!targetDirectoryInfo.Exists)
            {
                targetDirectoryInfo.Create();
                // Refresh reloads the cached state after Create, so the object describes the new
                // folder before its attributes are set.
                targetDirectoryInfo.Refresh();
                targetDirectoryInfo.Attributes = FileAttributes.Normal;
            }
            else
            {
                // Checking GetDirectories catches a folder that holds only empty subfolders, which
                // ContainsFiles alone would report as file-free.
                if (targetDirectoryInfo.GetDirectories().IsNotNullOrEmpty() || ContainsFiles(targetDirectoryInfo))
                {
                    // Deleting the folder itself and then recreating it removes all content in one
                    // step instead of entry by entry.
                    Delete(targetDirectoryInfo, FileDeleteOptions.AllFiles);
                    targetDirectoryInfo.Create();
                    targetDirectoryInfo.Refresh();
                    targetDirectoryInfo.Attributes = FileAttributes.Normal;
                }
            }
        }
        #endregion Clear()


        #region ContainsFiles(...)

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static bool ContainsFiles(this DirectoryInfo sourceDirectoryInfo)
        {
            if (sourceDirectoryInfo == null) throw new ArgumentNullException("sourceDirectoryInfo");
            return ContainsFiles(sourceDirectoryInfo.FullName);
        }

        /// <summary>
        /// Walks the tree below folderPath and returns true at the first folder that directly holds
        /// a file. Each visited folder's subfolders are appended to subFolders and the next folder
        /// comes from PullFirst, so the loop ends with false once that yields null or empty.
        /// </summary>
        public static bool ContainsFiles(string folderPath)
        {
            // A missing root yields false instead of letting Directory.GetFiles throw.
            if (!Directory.Exists(folderPath)) return false;
            var subFolders = new System.Collections.Generic.List<string>();
            while (true)
            {
                if (Directory.GetFiles(folderPath).IsNotEmpty()) return true;
                var folderPaths = Directory.GetDirectories(folderPath);
                if (folderPaths.IsNotEmpty()) { subFolders.AddRange(folderPaths); }
                folderPath = subFolders.IsNullOrEmpty() ? null : subFolders.PullFirst();
                if (folderPath.IsNullOrEmpty()) return false;
            }
        }

        /// <summary>
        /// Uses the same walk as the one-argument overload, but a folder's files count only if one
        /// has the required extension, compared without regard to case. Path.GetExtension includes
        /// the leading dot, so requiredExtension must too: ".txt" matches report.TXT, while "txt"
        /// matches nothing.
        /// </summary>
        public static bool ContainsFiles(string folderPath, string requiredExtension)
        {
            if (!Directory.Exists(folderPath)) return false;
            var subFolders = new System.Collections.Generic.List<string>();
            while (true)
            {
                string[] filePaths = Directory.GetFiles(folderPath);
                if (filePaths.IsNotEmpty())
                {
                    // When requiredExtension counts as null or empty, any file at all is enough,
                    // as in the one-argument overload.
                    if (requiredExtension.IsNullOrEmpty())
                    {
                        return true;
                    }
                    foreach (var filePath in filePaths)
                    {
                        string fileExtension = Path.GetExtension(filePath);
                        if (fileExtension.Equals(requiredExtension, StringComparison.OrdinalIgnoreCase)) return true;
                    }
                }
                string[] folderPaths = Directory.GetDirectories(folderPath);
                if (folderPaths.IsNotEmpty()) { subFolders.AddRange(folderPaths); }
                folderPath = subFolders.IsNullOrEmpty() ? null : subFolders.PullFirst();
                if (folderPath.IsNullOrEmpty()) return false;
            }
        }

        /// <summary>
        /// Returns true only once every listed extension has been seen on some file anywhere in the
        /// tree, not necessarily in the same folder. Example: for {".cs", ".xml"}, a root with a.cs
        /// and a subfolder with b.xml gives true, while a tree with only .cs files gives false.
        /// </summary>
        public static bool ContainsFiles(string folderPath, System.Collections.Generic.IList<string> requiredExtensions)
        {
            if (!Directory.Exists(folderPath)) return false;
            var subFolders = new System.Collections.Generic.List<string>();
            // Found extensions are struck off this working copy, so the caller's list is left
            // unchanged.
            var requiredExtensionsCopy = requiredExtensions == null
                ? new System.Collections.Generic.List<string>()
                : new System.Collections.Generic.List<string>(requiredExtensions);
            while (true)
            {
                string[] filePaths = Directory.GetFiles(folderPath);
                if (filePaths.IsNotEmpty())
                {
                    // The original list is tested here, and a null or empty list lets any file
                    // satisfy the search.
                    if (requiredExtensions.IsNullOrEmpty())
                    {
                        return true;
                    }

                    foreach (var filePath in filePaths)
                    {
                        string fileExtension = Path.GetExtension(filePath);
                        // Iterating backwards keeps the indexes valid while RemoveAt shrinks the
                        // list. One file strikes off every matching entry, so {".txt", ".TXT"} is
                        // cleared by a single a.txt.
                        var extensionCount = requiredExtensionsCopy.Count - 1;
                        for (int i = extensionCount; i >= 0; i -= 1)
                        {
                            string thisRequiredExtension = requiredExtensionsCopy[i];
                            if (fileExtension.Equals(thisRequiredExtension, StringComparison.OrdinalIgnoreCase))
                            {
                                requiredExtensionsCopy.RemoveAt(i);
                                // Returning as soon as the copy is empty ends the walk without
                                // visiting the remaining folders.
                                if (requiredExtensionsCopy.Count < 1) return true;
                            }
                        }
                    }
                }
                string[] folderPaths = Directory.GetDirectories(folderPath);
                if (folderPaths.IsNotEmpty()) { subFolders.AddRange(folderPaths); }
                folderPath = subFolders.IsNullOrEmpty() ? null : subFolders.PullFirst();
                if (folderPath.IsNullOrEmpty()) return false;
            }
        }

        #endregion ContainsFiles(...)


        #region Copy()

        public static void Copy(string source, string target)
        {
            Copy(new DirectoryInfo(source), new DirectoryInfo(target));
        }

        public static void Copy(this DirectoryInfo source, string target)
        {
            Copy(source, new DirectoryInfo(target));
        }

        /// <summary>
        /// Copies the tree recursively: first the files of each folder, then each subfolder into a
        /// same-named folder under target. Every copied file and created folder gets Normal
        /// attributes, which also clears read-only.
        /// </summary>
        public static void Copy(this DirectoryInfo source, FileSystemInfo target)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            // A missing source is a silent no-op, not an error.
            if (!source.Exists) return;

            // Check if the target directory exists, if not, create it.
            Create(target.FullName, FileAttributes.Normal);
            foreach (var fi in source.GetFiles())
            {
                // The overwrite flag is true, so a same-named file already in target is replaced.
                // The returned FileInfo describes the copy, not the source.
                var fileInfo = fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
                fileInfo.Attributes = FileAttributes.Normal;
            }


            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                var nextTargetSubDir = Path.Combine(target.FullName, diSourceSubDir.Name);
                Copy(diSourceSubDir, new DirectoryInfo(nextTargetSubDir));
            }
        }
        #endregion Copy()


        #region Create()

        /// <summary>
        /// Returns a DirectoryInfo for path and creates the folder if needed. The attributes are
        /// applied whether or not the folder already existed, so calling this on an existing folder
        /// resets its attributes.
        /// </summary>
        public static DirectoryInfo Create(string path, FileAttributes fileAttributes = FileAttributes.Normal)
        {
            var tempDirectory = new DirectoryInfo(path);
            if (!tempDirectory.Exists)
            {
                tempDirectory.Create();
                tempDirectory.Refresh();
            }
            tempDirectory.Attributes = fileAttributes;
            return tempDirectory;
        }

        #endregion Create()


        #region Delete()

        public static bool Delete(string targetFolderPath)
        {
            return Delete(new DirectoryInfo(targetFolderPath), FileDeleteOptions.AllFiles);
        }

        public static bool Delete(string targetFolderPath, FileDeleteOptions fileDeleteOptions)
        {
            return Delete(new DirectoryInfo(targetFolderPath), fileDeleteOptions);
        }

        /// <summary>
        /// Retries the delete until it succeeds or retryOnError declines. The callback receives the
        /// exception and the number of failed attempts before this one, starting at 0. With (ex, n)
        /// =&gt; n &lt; 2 there are three attempts, and the third exception is rethrown. Retries
        /// follow immediately with no delay.
        /// </summary>
        public static void Delete(string targetFolderPath, Func<Exception, int, bool> retryOnError)
        {
            int completedAttempts = 0;

            while (true)
            {
                try
                {
                    // Only exceptions trigger a retry; a false return from Delete counts as done.
                    Delete(new DirectoryInfo(targetFolderPath), FileDeleteOptions.AllFiles | FileDeleteOptions.ReplaceAttributes);
                    return;
                }
                catch (Exception ex)
                {
                    // Without a callback the first failure is rethrown, so the method makes a
                    // single attempt.
                    if (retryOnError == null) throw;
                    if (retryOnError(ex, completedAttempts) == false) throw;
                    completedAttempts += 1;
                }
            }
        }

        /// <summary>
        /// Runs the same retry loop as the overload above, but with caller-chosen options instead
        /// of AllFiles plus ReplaceAttributes.
        /// </summary>
        public static void Delete(string targetFolderPath, FileDeleteOptions fileDeleteOptions, Func<Exception, int, bool> retryOnError)
        {
            int completedAttempts = 0;

            while (true)
            {
                try
                {
                    Delete(new DirectoryInfo(targetFolderPath), fileDeleteOptions);
                    return;
                }
                catch (Exception ex)
                {
                    if (retryOnError == null) throw;
                    if (retryOnError(ex, completedAttempts) == false) throw;
                    completedAttempts += 1;
                }
            }
        }

        /// <summary>
        /// Deletes the folder using up to three escalating strategies. The first is a plain
        /// Delete(true) when RootFilesOnly is clear. If KillProcesses is set, processes returned
        /// for each file are killed and the delete is retried. If ReplaceAttributes is set,
        /// attributes are reset to Normal and the delete is retried again. Returns true as soon as
        /// one strategy succeeds, and also for a folder that does not exist. A failed plain delete
        /// moves on only when KillProcesses or ReplaceAttributes is set; a failure in either later
        /// strategy moves on only with IgnoreExceptions.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool Delete(this DirectoryInfo targetDirectoryInfo, FileDeleteOptions fileDeleteOptions)
        {

            if (targetDirectoryInfo == null) throw new ArgumentNullException("targetDirectoryInfo");

            // With RootFilesOnly set, the plain delete is skipped. The later strategies then list
            // only top-level entries and call Delete(false), which fails unless the folder is
            // already empty.
            var deleteAllSubFolders = (fileDeleteOptions & FileDeleteOptions.RootFilesOnly) == 0;
            bool returnFalseOnError = (fileDeleteOptions & FileDeleteOptions.IgnoreExceptions) != 0;

            try
            {

                // A folder that is already absent counts as successfully deleted.
                if (!targetDirectoryInfo.Exists) return true;

                var recursionMethod = deleteAllSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

                if (deleteAllSubFolders)
                {
                    // The catch below lets the later strategies run only when one of them is
                    // enabled; otherwise the exception goes to the outer handler.
                    try
                    {
                        targetDirectoryInfo.Delete(true);
                        return true;
                    }
                    catch (Exception) { if ((fileDeleteOptions & (FileDeleteOptions.KillProcesses | FileDeleteOptions.ReplaceAttributes)) == 0) throw; }
                }

                if ((fileDeleteOptions & FileDeleteOptions.KillProcesses) != 0)
                {
                    try
                    {
                        // Files are listed first so that processes holding any of them can be
                        // stopped before the delete is retried. Failures to find or kill a process
                        // are swallowed, so one stubborn file does not stop the rest.
                        var fileInfoList = targetDirectoryInfo.GetFiles("*", recursionMethod);
                        foreach (FileInfo fileInfo in fileInfoList)
                        {
                            try
                            {
                                var processList = FileHelper.GetProcesses(fileInfo.FullName);
                                foreach (Process process in processList)
                                {
                                    try
                                    {
                                        process.KillTree();
                                        Trace.WriteLine("Process Killed: " + process.ProcessName);
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }
                        // If this delete throws without IgnoreExceptions, the exception leaves
                        // through the outer handler and the ReplaceAttributes step is not reached.
                        targetDirectoryInfo.Delete(deleteAllSubFolders);
                        return true;
                    }
                    catch (Exception) { if (returnFalseOnError == false) throw; }
                }

                if ((fileDeleteOptions & FileDeleteOptions.ReplaceAttributes) != 0)
                {
                    // Both listings are taken outside the inner try, so a failure to enumerate
                    // goes straight to the outer handler.
                    var fileInfoList = targetDirectoryInfo.GetFiles("*", recursionMethod);
                    var directoryInfoList = targetDirectoryInfo.GetDirectories("*", recursionMethod);
                    try
                    {
                        // foreach file, clear the ReadOnly attribute
                        foreach (FileInfo fileInfo in fileInfoList)
                        {
                            fileInfo.Attributes = FileAttributes.Normal;
                        }

                        // foreach directory, clear the ReadOnly attribute
                        foreach (DirectoryInfo directoryInfo in directoryInfoList)
                        {
                            directoryInfo.Attributes = FileAttributes.Normal;
                        }

                        // finally, clear the ReadOnly attribute from the targetFolder
                        targetDirectoryInfo.Attributes = FileAttributes.Normal;

                        // Recursively delete directories
                        targetDirectoryInfo.Delete(deleteAllSubFolders);
                        return true;
                    }
                    catch (Exception) { if (returnFalseOnError == false) throw; }
                }
                // Reached when every enabled strategy failed with IgnoreExceptions set. It is also
                // reached when RootFilesOnly is set with neither KillProcesses nor
                // ReplaceAttributes, in which case nothing was attempted.
                return false;
            }
            catch (Exception)
            {
                // With IgnoreExceptions, any exception that escaped the strategies becomes a false
                // return.
                if (returnFalseOnError)
                {
                    return false;
                }
                throw;
            }
        }

        #endregion Delete()


        #region IsEmpty()

        public static bool IsEmpty(string folderPath)
        {
            return IsEmpty(new DirectoryInfo(folderPath));
        }

        /// <summary>
        /// A folder counts as empty when no file exists anywhere in its tree. Empty subfolders do
        /// not count, and a missing folder is empty.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static bool IsEmpty(this DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null) throw new ArgumentNullException("directoryInfo");
            if (!directoryInfo.Exists) return true;

            var directory = directoryInfo.FullName;
            var files = Directory.GetFiles(directory);

            if (files.IsNotNullOrEmpty()) return false;
            // All subfolder paths are listed up front, unlike the incremental walk in
            // ContainsFiles. Checking them in reverse order does not change the result.
            var subDirectories = Directory.GetDirectories(directory, "*", SearchOption.AllDirectories);
            for (var i = subDirectories.Length - 1; i >= 0; i -= 1)
            {
                directory = subDirectories[i];
                files = Directory.GetFiles(directory);
                if (files.IsNotNullOrEmpty()) return false;
            }
            return true;
        }
        #endregion IsEmpty()


        #region IsNotEmpty()

        /// <summary>
        /// A null argument reaches IsEmpty and throws ArgumentNullException there.
        /// </summary>
        public static bool IsNotEmpty(this DirectoryInfo sourceDirectoryInfo)
        {
            return !IsEmpty(sourceDirectoryInfo);
        }

        #endregion IsNotEmpty()


        #region Replace()

        public static string Replace(string newFolderPath)
        {
            return Replace(newFolderPath, FileAttributes.Normal);
        }

        /// <summary>
        /// Deletes newFolderPath with everything in it if present, then recreates it empty with the
        /// given attributes. Returns the path exactly as passed in, not a full path.
        /// </summary>
        public static string Replace(string newFolderPath, FileAttributes fileAttributes)
        {
            if (Directory.Exists(newFolderPath))
            {
                // Directory.Delete is called directly, so none of the attribute or process
                // handling of Delete(DirectoryInfo, ...) applies here.
                Directory.Delete(newFolderPath, true);
            }
            var tempDirectory = Directory.CreateDirectory(newFolderPath);
            tempDirectory.Attributes = fileAttributes;
            return newFolderPath;
        }

        #endregion Replace()

    }
}
