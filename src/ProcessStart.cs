/*
 * Runs an external program in a given working folder with a time limit and keeps the outcome in
 * properties the caller reads afterwards. Run clears earlier results, starts the program with its
 * output and error streams read asynchronously (the output is discarded), and waits. On timeout
 * it kills the process tree, and otherwise it records the exit code and any error text. Run
 * reports failures through ErrorType and Exception instead of throwing. It also changes
 * Environment.CurrentDirectory for the whole program until the process ends.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Text;
using Helpers;
using Helpers.Extensions;

namespace Helpers.Extensions
{
	/// <summary>
	/// Encapsulates the way a process is started and terminated.
	/// </summary>
	public class ProcessStart
	{
		private string _arguments;
		private string _errorMessage;
		/// <summary>
		/// Stays None unless Run records a failure, and only the last recorded cause is kept.
		/// </summary>
		private ProcessErrorType _errorType = ProcessErrorType.None;
		private Exception _exception;
		private string _filePath;
		/// <summary>
		/// Stays null if the process never started or was killed on timeout.
		/// </summary>
		private int? _returnCode;

		/// <summary>
		/// The command line arguments.
		/// </summary>
		public string Arguments {
			get { return _arguments; }
		}

		/// <summary>
		/// Error message due to the process returning an error.
		/// </summary>
		public string ErrorMessage {
			get { return _errorMessage; }
		}

		/// <summary>
		/// Indicates how the process failed - or indicates that it didn't.
		/// </summary>
		public ProcessErrorType ErrorType {
			get { return _errorType; }
		}

		/// <summary>
		/// Exception thrown due to the process being started.
		/// </summary>
		public Exception Exception {
			get { return _exception; }
		}

		/// <summary>
		/// The path to the executable.
		/// </summary>
		public string FilePath {
			get { return _filePath; }
		}

		/// <summary>
		/// The return code of the process, if any.
		/// </summary>
		public int? ReturnCode {
			get { return _returnCode; }
		}

		/// <summary>
		/// Clears every result so a reused instance reports only its latest run.
		/// </summary>
		private void Reset()
		{
			_arguments = null;
			_filePath = null;
			_exception = null;
			_errorMessage = null;
			_returnCode = null;
			_errorType = ProcessErrorType.None;
		}

		/// <summary>
		/// Executes a process and records important data about the execution.
		/// </summary>
		/// <param name="filePath">The file path to the executable.</param>
		/// <param name="arguments">The command line arguments.</param>
		/// <param name="workingFolder">The executable's working folder.</param>
		/// <param name="secondsBeforeProcessTermination">
		/// The number of seconds the process can be inactive before
		/// it is terminated.
		/// </param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SecurityCritical]
		public void Run( string filePath, string arguments, string workingFolder, int secondsBeforeProcessTermination )
		{
			Reset();

			_filePath = filePath;
			_arguments = arguments;

			// The limit is at least 10 seconds, so passing 3 gives 10000 ms.
			secondsBeforeProcessTermination = Math.Max( secondsBeforeProcessTermination, 10 );
			int millisecondsBeforeTermination = 0;
			checked {
				// The checked block throws OverflowException above 2147483 seconds. Because this
				// happens before the try, the exception reaches the caller.
				millisecondsBeforeTermination = secondsBeforeProcessTermination * 1000;
			}

			try {
				// An empty path is reported as FileNotFound without trying to start anything.
				if ( string.IsNullOrEmpty( filePath ) ) {
					_errorType = ProcessErrorType.FileNotFound;
					return;
				}

				using ( Process process = new Process() ) {
					//
					// Setup the execution environment.
					//

					ProcessStartInfo start = new ProcessStartInfo();
					start.FileName = filePath;
					start.CreateNoWindow = true;
					start.UseShellExecute = false;
					start.RedirectStandardOutput = true;
					start.RedirectStandardError = true;
					start.Verb = "runas";
					start.Arguments = arguments;

					//
					// Tell the console to put all of the output
					// into a variable, so the batch file doesn't
					// hang there waiting after it is done.
					//

					StringBuilder standardErrorOutputBuilder = new StringBuilder();
					// Non-empty lines from the error stream are gathered and joined with CRLF.
					// Lines that are empty are skipped.
					process.ErrorDataReceived += delegate( object sender, DataReceivedEventArgs e ) {
						if ( string.IsNullOrEmpty( e.Data ) ) return;
						standardErrorOutputBuilder.Append( ( standardErrorOutputBuilder.Length > 0 ? "\r\n" : "" ) + e.Data );
					};

					//
					// Switch to the working directory and execute the process.
					//

					string currentDirectory = Environment.CurrentDirectory;
					// The working folder is set for the whole program, not just this process. If
					// the folder is invalid, the outer catch records it as ExceptionThrown.
					Environment.CurrentDirectory = workingFolder;
					try {
						process.StartInfo = start;
						process.Start();

						//
						// Wait for the process to finish and record output.
						//

						process.BeginErrorReadLine();
						process.BeginOutputReadLine();

						// WaitForExit returns false when the time limit runs out.
						bool completed = process.WaitForExit( millisecondsBeforeTermination );

						// On timeout the whole process tree is killed and ReturnCode stays null.
						if ( !completed ) {
							process.KillTree();
							_errorType = ProcessErrorType.InactiveProcessTerminated;
							return;
						}

						//
						// We do the WaitForExit() twice - because if you get the error 100000000, which
						// it typically gives... then that means it returned before the process is really done... but
						// this gets it.
						//

						process.WaitForExit();
					}
					finally {
						// The previous directory is restored even when Start or the wait throws.
						Environment.CurrentDirectory = currentDirectory;
					}

					// ExitCode is read only after the parameterless WaitForExit, which also waits
					// for the asynchronous error handler to finish.
					_returnCode = process.ExitCode;

					string errorMessage = standardErrorOutputBuilder.ToString();
					// Any error output marks the run as failed, even when the exit code is 0.
					// ReturnCode is still recorded.
					if ( errorMessage.IsNotNullOrEmpty() ) {
						_errorType = ProcessErrorType.ErrorMessageReturned;
						_errorMessage = errorMessage;
					}
				}
			}
			catch ( Exception exception ) {
				// Any exception from start-up, the wait or the kill is kept here instead of being
				// thrown to the caller.
				_errorType = ProcessErrorType.ExceptionThrown;
				_exception = exception;
			}
		}
	}
}
