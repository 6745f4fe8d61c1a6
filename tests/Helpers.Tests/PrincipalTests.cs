using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Security.Principal;
using System.Web;
using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	public class PrincipalTests
	{
		/// <summary>
		/// Reuses the current user's token but reports any chosen name, so WindowsUser.Load can be
		/// fed names with and without a domain part.
		/// </summary>
		class NamedIdentity : WindowsIdentity
		{
			readonly string _name;

			public NamedIdentity(string name) : base(WindowsIdentity.GetCurrent().Token)
			{
				_name = name;
			}

			public override string Name
			{
				get { return _name; }
			}
		}

		[Fact]
		public void FindOrAddWindowsGroup_AddsOnceThenFindsByNameAndSid()
		{
			var context = new PrincipalContext(ContextType.Machine);
			var added = context.FindOrAddWindowsGroup("Helpers Test Group");
			var again = context.FindOrAddWindowsGroup("Helpers Test Group");

			// A second call must not add the group again: all four lookups, by name or by SID, are
			// expected to return the very same object.
			Assert.Same(added, again);
			Assert.Same(added, context.FindWindowsGroupByName("Helpers Test Group"));
			Assert.Same(added, context.FindGroupPrincipalBySid(added.Sid.Value));
			Assert.Null(context.FindWindowsGroupByName("Helpers Missing Group"));
		}

		[Fact]
		public void PrincipalContextHelper_ChecksArguments()
		{
			var context = new PrincipalContext(ContextType.Machine);
			Assert.Throws<ArgumentNullException>(() => PrincipalContextHelper.FindOrAddWindowsGroup(null, "a"));
			Assert.Equal("name", Assert.Throws<ArgumentNullOrEmptyException>(() => context.FindOrAddWindowsGroup("")).ParamName);
			Assert.Equal("sidValue", Assert.Throws<ArgumentNullOrEmptyException>(() => context.FindGroupPrincipalBySid(null)).ParamName);
		}

		[Fact]
		public void IPrincipalHelper_SplitsDomainAndUser()
		{
			var principal = new GenericPrincipal(new GenericIdentity(@"CORP\alice"), null);
			var plain = new GenericPrincipal(new GenericIdentity("bob"), null);

			// The name is split at the backslash. With no backslash the domain is empty and the
			// whole name is the user name, and a null principal gives an empty user name.
			Assert.Equal("CORP", principal.DomainOrWorkgroupName());
			Assert.Equal("alice", principal.UserName());
			Assert.Equal(@"CORP\alice", principal.FullName());
			Assert.Equal("", plain.DomainOrWorkgroupName());
			Assert.Equal("bob", plain.UserName());
			Assert.Equal("", ((IPrincipal) null).UserName());
		}

		[Fact]
		public void WindowsUser_LoadsOnlyDomainNames()
		{
			var user = new WindowsUser();
			// Load succeeds only for names that include a domain, and returns false for null.
			Assert.True(user.Load(new NamedIdentity(@"CORP\alice")));
			Assert.Equal("alice", user.UserName);
			Assert.Equal("CORP", user.DomainName);
			Assert.False(user.Load(new NamedIdentity("alice")));
			Assert.False(user.Load(null));
		}

		[Fact]
		public void WindowsUserInfo_EqualBySid()
		{
			var first = new WindowsUserInfo { Name = "a", SidInfo = new SidInfo { Value = "S-1-5-21-1" } };
			var second = new WindowsUserInfo { Name = "b", SidInfo = new SidInfo { Value = "s-1-5-21-1" } };
			var other = new WindowsUserInfo { Name = "a", SidInfo = new SidInfo { Value = "S-1-5-21-2" } };

			// Equality goes by SID value alone, ignoring case and Name. Comparing with a string
			// compares it to the SID, and an instance without SidInfo equals nothing.
			Assert.True(first.Equals(second));
			Assert.True(first.Equals((object) "S-1-5-21-1"));
			Assert.False(first.Equals(other));
			Assert.False(new WindowsUserInfo().Equals("S-1-5-21-1"));
		}

		[Fact]
		public void GetWindowsIdentity_ReadsTheContextUser()
		{
			var identity = WindowsIdentity.GetCurrent();
			// A context built from an empty request starts with no user, so there is no identity
			// to return.
			var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
			Assert.Null(context.GetWindowsIdentity());
			context.User = new WindowsPrincipal(identity);
			Assert.Same(identity, context.GetWindowsIdentity());
			// A non-Windows principal also yields null.
			context.User = new GenericPrincipal(new GenericIdentity("x"), null);
			Assert.Null(context.GetWindowsIdentity());
		}
	}
}
