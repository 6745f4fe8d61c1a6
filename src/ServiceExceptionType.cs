/*
 * Classifies service failures: unknown, start or stop timeouts, or service not found.
 */
namespace Helpers.Extensions
{
	public enum ServiceExceptionType
	{
		None = 0
	  , Unknown
	  , StartServiceTimedOut
	  , StopServiceTimedOut
	  , ServiceNotFound
	}
}
