/*
 * Ends a process together with its child processes by running taskkill, one call at a time.
 */
using System.Diagnostics;
using System.Security;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods related to working with processes.
	/// </summary>
	[SecurityCritical]
	public static class ProcessHelper
	{
		/// <summary>
		/// Kills a process along with any child processes that the process may have spawned.
		/// </summary>
		/// <param name="process">The executing process.</param>
		public static void KillTree( this Process process )
		{
			// A null process, or one that has already exited, needs nothing killed.
			if ( process == null ) return;

			if ( process.HasExited ) return;

			// The shared lock makes sure only one taskkill runs at a time across threads.
			lock ( _killTreeLock ) {
				ProcessStartInfo killProcessInfo = new ProcessStartInfo();
				killProcessInfo.FileName = "taskkill.exe";
				killProcessInfo.CreateNoWindow = true;
				killProcessInfo.UseShellExecute = false;
				killProcessInfo.RedirectStandardOutput = true;
				killProcessInfo.RedirectStandardError = true;
				killProcessInfo.Verb = "runas";
				// /T also ends the child processes, and /F forces them to end. Example: PID 1234
				// gives "/PID 1234 /T /F".
				killProcessInfo.Arguments = "/PID " + process.Id + " /T /F";

				using ( Process killProcess = new Process() ) {
					killProcess.StartInfo = killProcessInfo;
					killProcess.Start();
					// Waits at most 8000 ms for taskkill, then returns whether or not it has
					// finished.
					killProcess.WaitForExit( 8000 );
				}
			}
		}

		/// <summary>
		/// A single lock object shared by every KillTree call.
		/// </summary>
		private static object _killTreeLock = new object();
	}
}
