using System;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.Diagnostics.CodeAnalysis;


namespace Helpers.Extensions
{
	///<summary>Provides methods related to instances of <see cref="PrincipalContext"/>.</summary>
	public static class PrincipalContextHelper
	{
		/// <summary>Returns the specified <see cref="GroupPrincipal"/> of this <see cref="DirectoryEntry"/>, with name set to name.</summary>
		/// <param name="context">The context to find the group principal in.</param>
		/// <param name="name">The name of the Windows group to search for.</param>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> <see langword="null" /> .</exception>
		/// <exception cref="Helpers.ArgumentNullOrEmptyException"><paramref name="name"/> is null or empty.</exception>
		/// <exception cref="InvalidOperationException">Any of the IdentityType properties is combined with a property that is not in the entry's property cache.</exception>
		/// <exception cref="ArgumentException">An argument passed into this method has an invalid value.</exception>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public static GroupPrincipal FindWindowsGroupByName(this PrincipalContext context, string name)
		{
			if (context == null) throw new ArgumentNullException("context", "The argument passed into this method must not be null.");
			if (String.IsNullOrEmpty(name)) throw new ArgumentNullOrEmptyException("name");

			GroupPrincipal groupPrincipal = GroupPrincipal.FindByIdentity(context, IdentityType.Name, name);
			// No need to Dispose this GroupPrincipal. The GroupPrincipal owns the underlying DirectoryEntry, so disposing it will also dispose the DirectoryEntry.

			return groupPrincipal;
		}


		/// <summary>Returns the specified <see cref="GroupPrincipal"/> of this <see cref="DirectoryEntry"/>, with name set to name.</summary>
		/// <param name="context">The context to find the group principal in.</param>
		/// <param name="sidValue">The SID of the group principal to search for.</param>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> <see langword="null" /> .</exception>
		/// <exception cref="Helpers.ArgumentNullOrEmptyException"><paramref name="sidValue"/> is null or empty.</exception>
		/// <exception cref="InvalidOperationException">Any of the IdentityType properties is combined with a property that is not in the entry's property cache.</exception>
		/// <exception cref="ArgumentException">An argument passed into this method has an invalid value.</exception>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public static GroupPrincipal FindGroupPrincipalBySid(this PrincipalContext context, string sidValue)
		{
			if (context == null) throw new ArgumentNullException("context", "The argument passed into this method must not be null.");
			if (String.IsNullOrEmpty(sidValue)) throw new ArgumentNullOrEmptyException("sidValue");

			GroupPrincipal groupPrincipal = GroupPrincipal.FindByIdentity(context, IdentityType.Sid, sidValue);
			// No need to Dispose this GroupPrincipal. The GroupPrincipal owns the underlying DirectoryEntry, so disposing it will also dispose the DirectoryEntry.

			return groupPrincipal;
		}


		/// <summary>Returns the specified <see cref="GroupPrincipal"/> of this <see cref="DirectoryEntry"/>, with name set to name. If
		/// no such <see cref="GroupPrincipal"/> was found, the method creates a new one on the fly and saves it to disk.</summary>
		/// <param name="context">The context to find the group principal in.</param>
		/// <param name="name">The name of the Windows group to search for.</param>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> <see langword="null" /> .</exception>
		/// <exception cref="Helpers.ArgumentNullOrEmptyException"><paramref name="name"/> is null or empty.</exception>
		/// <exception cref="InvalidOperationException">Any of the IdentityType properties is combined with a property that is not in the entry's property cache.</exception>
		/// <exception cref="ArgumentException">An argument passed into this method has an invalid value.</exception>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public static GroupPrincipal FindOrAddWindowsGroup(this PrincipalContext context, string name)
		{
			if (context == null) throw new ArgumentNullException("context", "The argument passed into this method must not be null.");
			if (String.IsNullOrEmpty(name)) throw new ArgumentNullOrEmptyException("name");

			GroupPrincipal groupPrincipal = FindWindowsGroupByName(context, name);
			// No need to Dispose this GroupPrincipal. The GroupPrincipal owns the underlying DirectoryEntry, so disposing it will also dispose the DirectoryEntry.
			if (groupPrincipal == null)
			{
				groupPrincipal = new GroupPrincipal(context, name);
				groupPrincipal.Save();
			}

			return groupPrincipal;
		}
	}
}
