/*
 * Runs the process and folder helpers against real Linux processes and files. It covers shell
 * commands for exit codes, errors and time limits, process-tree killing, and deletion that ends
 * programs running from a folder. It also covers short paths and folder copy, clear, replace and
 * delete with retries. The constructor creates a fresh temporary folder and Dispose removes it;
 * xUnit builds a new instance for each test, so every test has its own folder. The immutable-file
 * part uses chattr and so needs a file system and rights that allow it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	public class ProcessAndFolderTests : IDisposable
	{
		readonly string _folder = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid());

		public ProcessAndFolderTests()
		{
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			if (Directory.Exists(_folder))
				Directory.Delete(_folder, true);
		}

		/// <summary>
		/// A process counts as running when its /proc stat entry exists and its state, the field
		/// after the parenthesised command name, is not Z; a zombie has ended but not yet been
		/// reaped.
		/// </summary>
		static bool IsRunning(int processId)
		{
			return File.Exists("/proc/" + processId + "/stat") && !File.ReadAllText("/proc/" + processId + "/stat").Contains(") Z ");
		}

		static Process StartShell(string script)
		{
			// The script is wrapped in double quotes for sh -c, and standard output is redirected
			// so the caller can read what it echoes, such as a background child's process id.
			var process = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
			return process;
		}

		[Fact]
		public void Run_RecordsErrorsReturnCodesAndExceptions()
		{
			var run = new ProcessStart();
			// The last argument is the time limit. Stderr text "oops" with exit code 3 must be
			// reported as an error message with that code, with the trailing newline trimmed.
			run.Run("/bin/sh", "-c \"echo oops >&2; exit 3\"", _folder, 5);
			Assert.Equal(ProcessErrorType.ErrorMessageReturned, run.ErrorType);
			Assert.Equal(3, run.ReturnCode);
			Assert.Equal("oops", run.ErrorMessage);

			run.Run("/bin/true", "", _folder, 5);
			Assert.Equal(ProcessErrorType.None, run.ErrorType);
			Assert.Equal(0, run.ReturnCode);

			// seq prints 200000 lines, a large output that must still be read through to a normal
			// exit.
			run.Run("/usr/bin/seq", "200000", _folder, 5);
			Assert.Equal(ProcessErrorType.None, run.ErrorType);
			Assert.Equal(0, run.ReturnCode);

			// An empty file name is reported as not found, and a missing working folder as a
			// thrown exception kept in Exception.
			run.Run("", "", _folder, 5);
			Assert.Equal(ProcessErrorType.FileNotFound, run.ErrorType);

			run.Run("/bin/true", "", Path.Combine(_folder, "missing"), 5);
			Assert.Equal(ProcessErrorType.ExceptionThrown, run.ErrorType);
			Assert.NotNull(run.Exception);
		}

		[Fact]
		public void Run_EndsTheProcessTreeAfterItsLimit()
		{
			var childFile = Path.Combine(_folder, "child");
			var run = new ProcessStart();
			// The shell starts sleep 60 in the background, writes its id to a file and waits, so
			// only the one-second limit can end it; the result then has no return code.
			run.Run("/bin/sh", "-c \"sleep 60 & echo $! > " + childFile + "; wait\"", _folder, 1);

			Assert.Equal(ProcessErrorType.InactiveProcessTerminated, run.ErrorType);
			Assert.Null(run.ReturnCode);
			// The short sleep gives the killed child time to go away before /proc is checked.
			Thread.Sleep(200);
			Assert.False(IsRunning(int.Parse(File.ReadAllText(childFile).Trim())));
		}

		[Fact]
		public void KillTree_EndsAProcessAndItsChild()
		{
			using (var shell = StartShell("sleep 60 & echo $!; wait"))
			{
				var childId = int.Parse(shell.StandardOutput.ReadLine());
				// KillTree must end the shell and also the background sleep whose id the shell
				// printed on its first line.
				shell.KillTree();
				Assert.True(shell.WaitForExit(5000));
				Thread.Sleep(200);
				Assert.False(IsRunning(childId));
			}
		}

		[Fact]
		public void Delete_WithKillProcesses_EndsAProgramRunningFromTheFolder()
		{
			var program = Path.Combine(_folder, "held-sleep");
			// A copy of sleep inside the folder makes the running program's file live there, so
			// GetProcesses can find it by path.
			File.Copy("/bin/sleep", program);
			Directory.CreateDirectory(Path.Combine(_folder, "sub"));
			File.WriteAllText(Path.Combine(_folder, "sub", "left.txt"), "x");
			using (var running = Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false }))
			{
				Thread.Sleep(200);
				Assert.Contains(FileHelper.GetProcesses(program), process => process.Id == running.Id);

				// With the sub folder and its file left behind, a root-files-only delete reports
				// false, yet the kill option must still end the program.
				Assert.False(DirectoryHelper.Delete(_folder, FileDeleteOptions.RootFilesOnly | FileDeleteOptions.KillProcesses | FileDeleteOptions.IgnoreExceptions));
				Assert.True(running.WaitForExit(5000));
			}
			Assert.Throws<ArgumentNullOrEmptyException>(() => FileHelper.GetProcesses(""));
		}

		[Fact]
		public void GetShortPath_IsThePathItselfOnLinux()
		{
			var file = Path.Combine(_folder, "a long name.txt");
			File.WriteAllText(file, "x");
			// On Linux the short path is the path unchanged: for a name with spaces, for a missing
			// file in an existing folder, and for a path over 400 characters. Only a missing
			// parent folder throws.
			Assert.Equal(file, PathHelper.GetShortPath(file));
			Assert.Equal(_folder, PathHelper.GetShortPath(_folder));
			Assert.Equal(Path.Combine(_folder, "x.txt"), PathHelper.GetShortPath(Path.Combine(_folder, "x.txt")));
			Assert.Throws<System.ComponentModel.Win32Exception>(() => PathHelper.GetShortPath(Path.Combine(_folder, "missing", "x.txt")));
			var deep = Directory.CreateDirectory(Path.Combine(_folder, new string('d', 200), new string('e', 200))).FullName;
			Assert.Equal(deep, PathHelper.GetShortPath(deep));
		}

		[Fact]
		public void FolderJobs_CopyClearTestAndReplace()
		{
			var source = Path.Combine(_folder, "source");
			Directory.CreateDirectory(Path.Combine(source, "sub"));
			File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "a");
			File.WriteAllText(Path.Combine(source, "b.log"), "b");
			var target = Path.Combine(_folder, "target");

			DirectoryHelper.Copy(source, target);
			Assert.Equal("a", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
			Assert.True(DirectoryHelper.ContainsFiles(target));
			// Extensions match without regard to case. With a list, every listed extension must be
			// present: .txt and .log are, .cs is not.
			Assert.True(DirectoryHelper.ContainsFiles(target, ".TXT"));
			Assert.False(DirectoryHelper.ContainsFiles(target, ".cs"));
			Assert.True(DirectoryHelper.ContainsFiles(target, new[] { ".txt", ".log" }));
			Assert.False(DirectoryHelper.ContainsFiles(target, new[] { ".txt", ".cs" }));
			Assert.False(DirectoryHelper.IsEmpty(target));

			// Clear empties a folder but keeps it, and creates one that is missing; Replace
			// returns the path it was given, with an empty folder there.
			DirectoryHelper.Clear(target);
			Assert.True(Directory.Exists(target));
			Assert.True(DirectoryHelper.IsEmpty(target));
			DirectoryHelper.Clear(Path.Combine(_folder, "new"));
			Assert.True(Directory.Exists(Path.Combine(_folder, "new")));

			Assert.Equal(source, DirectoryHelper.Replace(source));
			Assert.True(DirectoryHelper.IsEmpty(source));
		}

		[Fact]
		public void Delete_RemovesFoldersAndRetriesOnError()
		{
			var folder = Path.Combine(_folder, "gone");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "sub", "a.txt"), "a");
			Assert.True(DirectoryHelper.Delete(folder));
			Assert.False(Directory.Exists(folder));
			// Deleting a folder that is already gone counts as success.
			Assert.True(DirectoryHelper.Delete(folder));

			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			// An empty sub folder blocks a root-files-only delete. Plain, it returns false; with
			// ReplaceAttributes it throws IOException; adding IgnoreExceptions turns that back
			// into false.
			Assert.False(DirectoryHelper.Delete(folder, FileDeleteOptions.RootFilesOnly));
			Assert.Throws<IOException>(() => DirectoryHelper.Delete(folder, FileDeleteOptions.RootFilesOnly | FileDeleteOptions.ReplaceAttributes));
			Assert.False(DirectoryHelper.Delete(folder, FileDeleteOptions.RootFilesOnly | FileDeleteOptions.ReplaceAttributes | FileDeleteOptions.IgnoreExceptions));

			int attempts = 0;
			// The retry callback is asked after each failure. Returning ++attempts < 3 allows
			// three tries, and after the third refusal the exception is thrown.
			Assert.Throws<IOException>(() => DirectoryHelper.Delete(folder, FileDeleteOptions.RootFilesOnly | FileDeleteOptions.ReplaceAttributes, (exception, completed) => ++attempts < 3));
			Assert.Equal(3, attempts);

			var locked = Path.Combine(folder, "sub", "locked.txt");
			File.WriteAllText(locked, "x");
			// chattr +i makes the file immutable, so neither Clear nor an all-files delete can
			// remove it; the finally block clears the flag so the folder can be removed
			// afterwards.
			Process.Start("chattr", "+i \"" + locked + "\"").WaitForExit();
			try
			{
				Assert.Throws<IOException>(() => DirectoryHelper.Clear(folder));
				attempts = 0;
				Assert.Throws<IOException>(() => DirectoryHelper.Delete(folder, FileDeleteOptions.AllFiles, (exception, completed) => ++attempts < 3));
				Assert.Equal(3, attempts);
			}
			finally
			{
				Process.Start("chattr", "-i \"" + locked + "\"").WaitForExit();
			}
			// With the flag cleared, a single try with no retries removes the whole folder.
			DirectoryHelper.Delete(folder, (exception, completed) => false);
			Assert.False(Directory.Exists(folder));
		}
	}
}
