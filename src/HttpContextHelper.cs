using System.Security.Principal;
using System.Web;


namespace Helpers.Extensions
{
	///<summary>Provides methods related to instances of <see cref="HttpContext"/>.</summary>
	public static class HttpContextHelper
	{
		/// <summary>Gets the <see cref="WindowsIdentity"/> of the <see cref="HttpContext"/>, if available.</summary>
		/// <param name="httpContext">The context to act on.</param>
		public static WindowsIdentity GetWindowsIdentity(this HttpContext httpContext)
		{
			if (httpContext == null) return null;

			IPrincipal user = httpContext.User;
			if (user == null) return null;

			return user.Identity as WindowsIdentity;
		}
	}
}
