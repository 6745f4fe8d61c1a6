/*
 * Names native return codes; NoErrors, fixed at 0, is the only one defined.
 */
namespace Helpers.Extensions
{
	public enum NativeReturnCode
	{
		NoErrors = 0
	}
}
