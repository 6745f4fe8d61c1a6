/*
 * Logon provider choices, with Default as 0 followed by WinNT35, WinNT40 and WinNT50 as 1 to 3.
 */
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;

namespace Helpers.Extensions
{
	public enum LogOnProvider
	{
		Default = 0
	  , WinNT35
	  , WinNT40
	  , WinNT50
	}
}
