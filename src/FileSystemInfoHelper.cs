/*
 * Extension helpers over FileSystemInfo for building related paths, checking file age and loading
 * XML. The path helpers work on FullName strings with backslash separators: RemoveRoot strips the
 * drive part, and ReplaceRoot prefixes another root onto its result. Age checks measure from
 * DateTime.Now against the cached local timestamps, and IsExpired builds on the seconds-based
 * ones.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace Helpers.Extensions
{
    public static class FileSystemInfoHelper
    {
        /// <summary>
        /// Inserts text between the name and the extension. For C:\dir\report.txt and "_old" it
        /// gives C:\dir\report_old.txt. A name without an extension simply has the text appended.
        /// </summary>
        public static string AppendToName(this FileSystemInfo fileSystemInfo, string text)
        {
            if (fileSystemInfo == null) throw new ArgumentException("The 'FileInfo' parameter can not be null.", "fileSystemInfo");
            
            var onlyName = fileSystemInfo.Name;
            var fullName = fileSystemInfo.FullName;
            // The folder part, trailing separator included, is whatever FullName holds before
            // Name.
            var pathOnly = fullName.Substring(0, fullName.Length - onlyName.Length);
            var extension = fileSystemInfo.Extension;
            if (extension.IsNotEmpty())
            {
                onlyName = onlyName.Substring(0, onlyName.Length - extension.Length);
            }
            return Path.Combine(pathOnly, onlyName + text + extension);
        }
        
        #region FullNameSlashed()

        public static string FullNameSlashed(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null) throw new ArgumentException(string.Empty, "fileSystemInfo");
            return FullNameSlashed(fileSystemInfo.FullName);
        }

        /// <summary>
        /// Trims the path and ensures a trailing backslash, so "C:\temp " becomes "C:\temp\". Null
        /// or empty input gives null, while whitespace-only input trims to empty and returns a lone
        /// backslash.
        /// </summary>
        public static string FullNameSlashed(string fileSystemPath)
        {
            if (string.IsNullOrEmpty(fileSystemPath)) return null;
            var slashedFullPath = fileSystemPath.Trim();
            return slashedFullPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) ? slashedFullPath : slashedFullPath + @"\";
        }

        #endregion FullNameSlashed()


        #region IsExpired()

        /// <summary>
        /// Convert.ToInt32 rounds the lifespan to whole seconds, so half a second or less becomes
        /// 0, and a lifespan over about 68 years overflows. A non-positive lifespan means never
        /// expired, and fileTimeType is then not checked. Example: five minutes gives 300, so a
        /// file last written 300 or more seconds ago is expired.
        /// </summary>
        public static bool IsExpired(this FileSystemInfo fileSystemInfo, FileTimeType fileTimeType, TimeSpan totalLifespan)
        {

            int maxLifeInSeconds = Convert.ToInt32(totalLifespan.TotalSeconds);
            return
                maxLifeInSeconds <= 0
                    ? false
                    :
                        fileTimeType switch
                        {
                            FileTimeType.LastAccess => fileSystemInfo.SecondsSinceLastAccess() >= maxLifeInSeconds,
                            FileTimeType.LastWrite => fileSystemInfo.SecondsSinceLastWrite() >= maxLifeInSeconds,
                            _ => throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Unable to handle this type of file time: {0}", fileTimeType), "fileTimeType"),
                        };
        }
        #endregion IsExpired()


        /// <summary>
        /// Deserializes the whole file as T with XmlSerializer. A null or missing file returns
        /// default(T), while malformed content lets the serializer's exception propagate.
        /// FileShare.Read lets other readers open the file at the same time.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static T ReadXmlFile<T>(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null) return default(T);
            if (!fileSystemInfo.Exists) return default(T);
            T instance = default(T);
            var xmlSerializer = new XmlSerializer(typeof(T));
            using (var fileStream = new FileStream(fileSystemInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                instance = (T)xmlSerializer.Deserialize(fileStream);
                fileStream.Flush();
            }
            return instance;
        }

    	/// <summary>
    	/// Strips everything through the first ":\" plus any leading spaces and backslashes.
    	/// C:\data\a.txt gives data\a.txt, and a bare C:\ gives an empty string. A path without
    	/// ":\", such as a UNC path, comes back trimmed but otherwise unchanged.
    	/// </summary>
    	public static string RemoveRoot(this FileSystemInfo fileSystemInfo)
    	{
			if (fileSystemInfo == null) throw new ArgumentException("The 'FileInfo' parameter can not be null.", "fileSystemInfo");
			string fullName = fileSystemInfo.FullName.IsNullOrEmpty() ? null : fileSystemInfo.FullName.Trim();
 			if (string.IsNullOrEmpty(fullName)) throw new ArgumentException("The 'FileInfo' must contain a non-null file path.", "fileSystemInfo");
			int substringStart = fullName.IndexOf(@":\", StringComparison.OrdinalIgnoreCase);
			if (substringStart < 0) return fullName;
			return fullName.Length > substringStart + 2 ? 
   				fullName.Substring(substringStart + 2).TrimStart(new[] { ' ', '\\' })
 				: string.Empty;
		}

    	/// <summary>
    	/// Prefixes newRoot, with a backslash added if missing, to RemoveRoot's result. D:\backup
    	/// with C:\data\a.txt gives D:\backup\data\a.txt. A null or empty newRoot returns only the
    	/// relative part.
    	/// </summary>
    	public static string ReplaceRoot(this FileSystemInfo fileSystemInfo, string newRoot)
		{
			if (fileSystemInfo == null) throw new ArgumentException(string.Empty, "fileSystemInfo");
			newRoot = string.IsNullOrEmpty(newRoot) ? string.Empty :
				(newRoot.EndsWith(@"\", StringComparison.Ordinal) ? newRoot : newRoot + @"\");
   			newRoot += RemoveRoot(fileSystemInfo);
			return newRoot;
		}

        #region SecondsSinceLastAccess()

        /// <summary>
        /// Compares local DateTime.Now with the local LastAccessTime, so a timestamp in the future
        /// yields a negative value.
        /// </summary>
        public static double SecondsSinceLastAccess(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null) throw new ArgumentNullException("fileSystemInfo");
            return DateTime.Now.Subtract(fileSystemInfo.LastAccessTime).TotalSeconds;
        }

        #endregion SecondsSinceLastAccess()


        #region SecondsSinceLastWrite()

        public static double SecondsSinceLastWrite(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null) throw new ArgumentNullException("fileSystemInfo");
            return DateTime.Now.Subtract(fileSystemInfo.LastWriteTime).TotalSeconds;
        }

        #endregion SecondsSinceLastWrite()

        #region TimeSinceLastWrite()

        /// <summary>
        /// Takes the same measurement as SecondsSinceLastWrite but returns it as a TimeSpan.
        /// </summary>
        public static TimeSpan TimeSinceLastWrite(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null) throw new ArgumentNullException("fileSystemInfo");
            return DateTime.Now.Subtract(fileSystemInfo.LastWriteTime);
        }

        #endregion TimeSinceLastWrite()
    }
}
