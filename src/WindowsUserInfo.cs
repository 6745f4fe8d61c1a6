/*
 * Holds a user's name and SidInfo, and bases equality on the SID value alone: two users, or a user
 * and a string, match when their SID strings agree ignoring case. Name plays no part in any
 * comparison.
 */
using System;

namespace Helpers.Extensions
{
	public class WindowsUserInfo : IEquatable<String>
							   , IEquatable<WindowsUserInfo>
	{
		#region private string _name;
		private string _name;
		#endregion

		#region public string Name
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		#endregion

		#region private SidInfo _sidInfo;
		private SidInfo _sidInfo;
		#endregion

		#region public SidInfo SidInfo
		public SidInfo SidInfo
		{
			get { return _sidInfo; }
			set { _sidInfo = value; }
		}
		#endregion

		#region public string SidValue
		public string SidValue
		{
			get { return _sidInfo == null ? null : _sidInfo.Value; }
		}
		#endregion

		#region public override bool Equals(object obj)
		public override bool Equals(object obj)
		{
			if(obj == null) return(false);

			WindowsUserInfo user = (obj as WindowsUserInfo);
			if(user != null)
			{
				return(this.Equals(user));
			}
			else
			{
				// A non-empty string is matched only against the SID value; empty strings and
				// objects of any other type fall through to false.
				string sidOrUsername = (obj as string);
				if(StringHelper.IsNotNullOrEmpty(sidOrUsername))
				{
					return(this.Equals(sidOrUsername));
				}
			}
 
			return(false);
		}
		#endregion

		#region public bool Equals(string other)
		public bool Equals(string other)
		{
			if(string.IsNullOrEmpty(other)) return(false);
			if(_sidInfo == null) return(false);

			string sidValue = _sidInfo.Value;
			if(string.IsNullOrEmpty(sidValue)) return(false);

			// With OrdinalIgnoreCase, a SID of 'ABC' equals 'abc' but not 'ABC ' with a trailing
			// space.
			return(sidValue.Equals(other, StringComparison.OrdinalIgnoreCase));
		}
		#endregion

		#region public bool Equals(WindowsUserInfo other)
		public bool Equals(WindowsUserInfo other)
		{
			if(other == null) return(false);

			// When neither side has a SID, equality falls back to object reference identity; when
			// only one side lacks a SID, Equals(string) returns false.
			if(StringHelper.IsNullOrEmpty(this.SidValue) && StringHelper.IsNullOrEmpty(other.SidValue))
			{
				return(base.Equals(other));
			}

			return(this.Equals(other.SidValue));
		}
		#endregion

		#region public override int GetHashCode()
		public override int GetHashCode()
		{
			return(base.GetHashCode());
		}
		#endregion
	}
}
