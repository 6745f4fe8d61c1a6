/*
 * Gives the folder an assembly was loaded from, by applying Path.GetDirectoryName to its Location;
 * a null assembly throws ArgumentNullException.
 */
using System;
using System.IO;
using System.Reflection;

namespace Helpers.Extensions
{
	public static class AssemblyHelper
	{
		#region public static string FolderPath(this Assembly assembly)
		public static string FolderPath(this Assembly assembly)
		{
			if(assembly == null) throw(new ArgumentNullException("assembly", "The 'assembly' argument is required to get its folder path."));

			return(Path.GetDirectoryName(assembly.Location));
		}
		#endregion
	}
}
