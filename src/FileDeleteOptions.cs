/*
 * Bit flags for delete behaviour; each member is a distinct bit, so options combine with |.
 */
using System;

namespace Helpers.Extensions
{
	[Flags]
	public enum FileDeleteOptions
	{
		None				= 0,

		AllFiles			= 0x1,
		ReplaceAttributes	= 0x2,
		RootFilesOnly		= 0x4,

		IgnoreExceptions	= 0x8,
		KillProcesses		= 0x10,
	}
}
