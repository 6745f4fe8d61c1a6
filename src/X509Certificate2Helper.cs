/*
 * Manages certificates by friendly name in a Windows certificate store picked by name and
 * location. Each method opens the store read-write with OpenExistingOnly, so a store that does not
 * exist makes Open throw instead of being created. Each then does its work through
 * X509StoreHelper.DeleteByFriendlyName and closes the store in finally.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Helpers.Extensions
{
	public static class X509Certificate2Helper
	{
		#region public static void AddOrReplaceByFriendlyName(this X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
		public static void AddOrReplaceByFriendlyName(this X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
		{
			if(certificate == null) throw(new ArgumentNullException("certificate"));

			X509Store store = new X509Store(storeName, storeLocation);
			store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

			try
			{
				string certFriendlyName = certificate.FriendlyName;

				// A certificate without a friendly name is simply added, and nothing is removed
				// first.
				if(!StringHelper.IsNullOrEmpty(certFriendlyName))
				{
					// Removes every existing certificate whose trimmed name matches ignoring case,
					// so the add that follows puts this certificate in their place.
					X509StoreHelper.DeleteByFriendlyName(store, certFriendlyName, StringComparison.OrdinalIgnoreCase);
				}

				store.Add(certificate);
			}
			finally
			{
				if(store != null) store.Close();
			}
		}
		#endregion

		#region public static void DeleteByFriendlyName(StoreName storeName, StoreLocation storeLocation, string friendlyName)
		public static void DeleteByFriendlyName(StoreName storeName, StoreLocation storeLocation, string friendlyName)
		{
			DeleteByFriendlyName(storeName, storeLocation, friendlyName, StringComparison.OrdinalIgnoreCase);
		}

		public static void DeleteByFriendlyName(StoreName storeName, StoreLocation storeLocation, string friendlyName, StringComparison comparison)
		{
			// Unlike X509StoreHelper.DeleteByFriendlyName, which returns quietly, a null or empty
			// name throws here before the store is opened.
			if(string.IsNullOrEmpty(friendlyName)) throw(new ArgumentNullOrEmptyException("friendlyName"));

			X509Store store = new X509Store(storeName, storeLocation);
			store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

			try
			{
				X509StoreHelper.DeleteByFriendlyName(store, friendlyName, comparison);
			}
			finally
			{
				if(store != null) store.Close();
			}
		}
		#endregion
	}
}
