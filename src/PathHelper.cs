/*
 * Gets the Windows short (8.3) form of a path through the kernel32 GetShortPathName API. The file
 * name part of a path that does not exist is split off first and joined back onto the shortened
 * directory afterwards, and the result is held in a 256-character buffer, grown when the API asks
 * for more. A failure of the API is thrown as a Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Helpers;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods related to working with the File System Path API.
	/// </summary>
	public static class PathHelper
	{
		/// <summary>
		/// The P/Invoke declaration that fills lpszShortPath with at most cchBuffer characters.
		/// CharSet.Auto uses the Unicode version of the API on current Windows.
		/// </summary>
		[DllImport( "kernel32.dll", CharSet = CharSet.Auto, SetLastError = true )]
		[SuppressMessage( "Microsoft.Globalization", "CA2101:SpecifyMarshalingForPInvokeStringArguments", MessageId = "1" )]
		[SuppressMessage( "Microsoft.Globalization", "CA2101:SpecifyMarshalingForPInvokeStringArguments", MessageId = "0" )]
		[SuppressMessage( "Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass" )]
		static extern uint GetShortPathName(
			[MarshalAs( UnmanagedType.LPTStr )]
			string lpszLongPath,
			[MarshalAs( UnmanagedType.LPTStr )]
			StringBuilder lpszShortPath,
			UInt32 cchBuffer );

		/// <summary>
		/// Uses the Windows API to return the 8.3 file name convention, also known
		/// as the short file name path.
		/// </summary>
		/// <param name="longPath">The long un-compressed path.</param>
		/// <returns>The 8.3 compressed path.</returns>
		public static string GetShortPath( string longPath )
		{
			//
			// GetShortPathName fails for a path that doesn't exist - so
			// we need to strip off the file name and then put it on at
			// the very end.
			//

			string fileName = null;

			// Anything that is not an existing directory or file is treated as a file path, and its
			// last part is saved in fileName. Example: a missing "C:\Data\report.txt" keeps
			// "report.txt" and shortens "C:\Data".
			if ( !Directory.Exists( longPath ) && !File.Exists( longPath ) ) {
				fileName = Path.GetFileName( longPath );
				if ( fileName.IsNotEmpty() ) {
					longPath = Path.GetDirectoryName( longPath );
				}
			}

			//
			// Get the short path.
			//

			const UInt32 bufferSize = 256;
			// The buffer holds 256 characters, and that size is passed to the API as cchBuffer.
			StringBuilder sb = new StringBuilder( ( int ) bufferSize );
			UInt32 length = PathHelper.GetShortPathName( longPath, sb, bufferSize );
			// A result larger than the buffer is the size the API needs; 0 is a failure.
			if ( length > bufferSize ) {
				sb.Capacity = ( int ) length;
				length = PathHelper.GetShortPathName( longPath, sb, length );
			}
			if ( length == 0 )
				throw new Win32Exception( Marshal.GetLastWin32Error() );

			//
			// Return the short path.
			//

			return ( fileName.IsNotEmpty() ) ? Path.Combine( sb.ToString(), fileName ) : sb.ToString();
		}
	}
}
