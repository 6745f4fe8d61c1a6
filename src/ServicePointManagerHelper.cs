#region Using Directives

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Globalization;
using System.Diagnostics;

#endregion Using Directives

namespace Helpers.Extensions
{
	/// <summary>
	/// Provides helper methods for the <see cref="System.Net.ServicePointManager" /> class.
	/// </summary>
	public static class ServicePointManagerHelper
	{
		/// <summary>Provides a method to approve all server certificates.</summary>
		/// <param name="sender">Sender of the callback method.</param>
		/// <param name="certificate">Certificate information from the server.</param>
		/// <param name="chain">Certificate chain from the certificate authority (as determined by the server).</param>
		/// <param name="sslPolicyErrors">Indicates any SSL errors that may have occurred.</param>
		/// <returns>
		/// 	<see langword="true" /> to accept the SSL server certificate; otherwise, <see langword="false" />.
		/// </returns>
		/// <remarks>
		/// WARNING: This method approves every server certificate, including invalid ones.
		/// 
		/// For requests that provide no sender, any SSL policy errors are written to the trace output
		/// together with the certificate and its chain.
		/// </remarks>
		public static bool ApproveAllServerCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sender == null && sslPolicyErrors != SslPolicyErrors.None)
			{
				// Trace the policy errors of requests that do not provide a sender.
				string certificateString = certificate == null ? string.Empty : certificate.ToString(true);
				string chainString = chain == null ? string.Empty : chain.ToString();

				Trace.WriteLine(string.Format(CultureInfo.CurrentUICulture,
					"SslPolicyErrors\r\n{0}\r\n\r\nX509Certificate\r\n{1}\r\n\r\nX509Chain\r\n{2}\r\n\r\nSender\r\n{3}\r\n\r\n",
					sslPolicyErrors, certificateString, chainString, sender));
			}

			return true;
		}
	}
}
