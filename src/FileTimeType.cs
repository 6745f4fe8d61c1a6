/*
 * Three file time choices; Null comes first, so it is the default zero value.
 */
namespace Helpers.Extensions
{
	public enum FileTimeType
	{
		Null,
		LastAccess,
		LastWrite
	}
}
