/*
 * Splits the Windows account name held by a principal's identity at its backslash. The part before
 * the first backslash is the domain or workgroup, the part after the last one is the user, and
 * FullName gives the whole text. Each method gives an empty string for a null principal.
 */
using System;
using System.Security.Principal;
using Helpers;
using Helpers.Extensions;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for classes that implement the <see cref="IPrincipal"/> interface.
	/// </summary>
	public static class IPrincipalHelper
	{
		/// <summary>
		/// Extracts the domain or workgroup name from the <see cref="IPrincipal.Identity"/>'s
		/// <see cref="IIdentity.Name"/> property - which is assumed to be a
		/// Windows 2000+ domain or workgroup user name, such as DOMAIN\UserName.
		/// </summary>
		/// <param name="principal">
		/// The extended <see cref="IPrincipal"/> object.
		/// </param>
		/// <returns>
		/// The workgroup or domain part of the 
		/// <see cref="IPrincipal.Identity"/>'s <see cref="IIdentity.Name">Name</see>.
		/// </returns>
		public static string DomainOrWorkgroupName( this IPrincipal principal )
		{
			if ( principal == null )
				return string.Empty;

			// Expects "DOMAIN\User". "DOMAIN\User" gives "DOMAIN".
			string fullName = principal.Identity.Name;
			int findSlash = fullName.IndexOf( @"\", StringComparison.OrdinalIgnoreCase );
			// A name with no backslash has no domain part, so the result is empty.
			if ( findSlash < 0 )
				return string.Empty;
			return fullName.Substring( 0, findSlash );
		}

		/// <summary>
		/// Extracts the user name from the <see cref="IPrincipal.Identity"/>'s
		/// <see cref="IIdentity.Name"/> property - which is assumed to be a
		/// Windows 2000+ domain or workgroup user name, such as DOMAIN\UserName.
		/// </summary>
		/// <param name="principal">
		/// The extended <see cref="IPrincipal"/> object.
		/// </param>
		/// <returns>The user name part of the 
		/// <see cref="IPrincipal.Identity"/>'s
		/// <see cref="IIdentity.Name">Name</see> or
		/// <see cref="string.Empty"/> if there wasn't a
		/// <see cref="IIdentity.Name"/>.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		public static string UserName( this IPrincipal principal )
		{
			// A null principal gives an empty string, the same as FullName.
			if ( principal == null ) {
				return string.Empty;
			}
			try {
				string fullName = principal.Identity.Name;
				// LastIndexOf returns -1 when there is no backslash, and adding 1 makes the start
				// index 0, so a plain "User" comes back whole. "DOMAIN\User" gives "User".
				return fullName.Substring( fullName.LastIndexOf( @"\", StringComparison.OrdinalIgnoreCase ) + 1 );
			}
			catch { }
			return string.Empty;
		}

		/// <summary>
		/// Extracts the full name from the <see cref="IPrincipal.Identity"/>'s
		/// <see cref="IIdentity.Name"/> property - which is assumed to be a
		/// Windows 2000+ domain or workgroup user name, such as DOMAIN\UserName.
		/// </summary>
		/// <param name="principal">The extended <see cref="IPrincipal"/> object.</param>
		/// <returns>
		/// The full name of the <see cref="IPrincipal.Identity"/>'s
		/// <see cref="IIdentity.Name">Name</see> or
		/// <see cref="string.Empty"/> if there wasn't a
		/// <see cref="IIdentity.Name"/>.
		/// </returns>
		public static string FullName( this IPrincipal principal )
		{
			// Returns Identity.Name unchanged, for example "DOMAIN\User".
			return principal == null ? string.Empty : principal.Identity.Name;
		}
	}
}
