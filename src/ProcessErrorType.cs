/*
 * Classifies how a process run failed, with None as the 0 default.
 */
namespace Helpers.Extensions
{
	public enum ProcessErrorType
	{
		None = 0
	  , ErrorMessageReturned
	  , ExceptionThrown
	  , FileNotFound
	  , InactiveProcessTerminated
	}
}
