/*
 * Returns the first certificate, in collection order, whose trimmed friendly name equals the given
 * name under the chosen comparison, or null when none does.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Helpers.Extensions
{
	public static class X509Certificate2CollectionHelper
	{
		#region public static X509Certificate2 FindFirstByFriendlyName(this X509Certificate2Collection certificates, string friendlyName, StringComparison comparison)
		public static X509Certificate2 FindFirstByFriendlyName(this X509Certificate2Collection certificates, string friendlyName, StringComparison comparison)
		{
			if(certificates == null) throw(new ArgumentNullException("certificates"));
			if(friendlyName == null) throw(new ArgumentNullException("friendlyName"));

			foreach(X509Certificate2 certificate in certificates)
			{
				// Only the stored name is trimmed, so ' web' never matches; a null name counts as
				// empty, so an empty argument matches unnamed certificates.
				if((certificate.FriendlyName ?? "").Trim().Equals(friendlyName, comparison)) return(certificate);
			}

			return(null);
		}
		#endregion
	}
}
