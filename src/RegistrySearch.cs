/*
 * Registry view search order; every value is set explicitly, so their numbers stay fixed.
 */
namespace Helpers.Extensions
{
	public enum RegistrySearch
	{
		None = 0
	  , Default = 1
	  , OnlyX86 = 2
	  , OnlyX64 = 3
	  , X64BeforeX86 = 5
	  , X86BeforeX64 = 6		
	}
}
