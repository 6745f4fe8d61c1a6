namespace Helpers.Extensions
{
	using System;
	using System.Security.Principal;

	public class WindowsUser
	{
		private string _userName;
		private string _domainName;
		private string _fullName;
		private bool _isValid;
		private string _workgroupName;

		public string UserName
		{
			get
			{
				return this._userName;
			}
		}

		public string DomainName
		{
			get
			{
				return this._domainName;
			}
		}

		public string FullName
		{
			get
			{
				return this._fullName;
			}
		}

		public bool IsValid
		{
			get
			{
				return this._isValid;
			}
		}

		public string WorkgroupName
		{
			get
			{
				return this._workgroupName;
			}
		}

		public WindowsUser()
		{
		}

		public WindowsUser(WindowsIdentity windowsIdentity)
		{
			this.Load(windowsIdentity);
		}

		public bool Load(WindowsIdentity windowsIdentity)
		{
			// Cleared first so any early return leaves IsValid false, though fields set by an
			// earlier successful Load keep their old values.
			this._isValid = false;
			if(windowsIdentity == null)
				return false;

			this._fullName = windowsIdentity.Name;
			if(StringHelper.IsNullOrEmpty(this._fullName))
				return false;

			int index = this._fullName.LastIndexOf(@"\", StringComparison.OrdinalIgnoreCase);
			if(index < 0)
				return false;

			this._userName = this._fullName.Substring(index + 1);
			this._domainName = this._fullName.Substring(0, index);

			this._workgroupName = this._domainName;

			this._isValid = StringHelper.IsNotNullOrEmpty(this._userName) && StringHelper.IsNotNullOrEmpty(this._domainName);
			return this._isValid;
		}
	}
}
