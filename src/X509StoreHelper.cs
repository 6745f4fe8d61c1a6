/*
 * Removes from an already opened store every certificate whose trimmed friendly name matches a
 * given name, ignoring case by default. The store must have been opened with write access, as
 * X509Certificate2Helper does, for Remove to succeed.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Helpers.Extensions
{
	public static class X509StoreHelper
	{
		#region public static void DeleteByFriendlyName(this X509Store store, string friendlyName)
		public static void DeleteByFriendlyName(this X509Store store, string friendlyName)
		{
			DeleteByFriendlyName(store, friendlyName, StringComparison.OrdinalIgnoreCase);
		}

		public static void DeleteByFriendlyName(this X509Store store, string friendlyName, StringComparison comparison)
		{
			if(store == null) throw(new ArgumentNullException("store"));
			if(string.IsNullOrEmpty(friendlyName)) return;

			X509Certificate2Collection certificates = store.Certificates;
			if(IEnumerableHelper.IsNullOrEmpty(certificates)) return;

			// Matches are gathered first and removed in a second pass, so the store is not changed
			// while its collection is being enumerated.
			var certificatesToDelete = new List<X509Certificate2>();

			string certificateFriendlyName;

			foreach(var certificate in certificates)
			{
				certificateFriendlyName = certificate.FriendlyName;
				if(string.IsNullOrEmpty(certificateFriendlyName)) continue;

				if(certificateFriendlyName.Trim().Equals(friendlyName, comparison))
				{
					certificatesToDelete.Add(certificate);
				}
			}

			foreach(var certificate in certificatesToDelete)
			{
				store.Remove(certificate);
			}
		}
		#endregion
	}
}
