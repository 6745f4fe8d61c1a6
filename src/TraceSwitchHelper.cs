/*
 * Asks a TraceSwitch whether a given TraceLevel is enabled by reading the matching TraceError,
 * TraceInfo, TraceVerbose or TraceWarning property.
 */
using System.Diagnostics;
using System.Security.Principal;

namespace Helpers.Extensions
{
	public static class TraceSwitchHelper
	{
		#region public static bool IsTracingEnabled(this TraceSwitch traceSwitch,
		public static bool IsTracingEnabled(this TraceSwitch traceSwitch, TraceLevel traceLevel)
		{
			if(traceSwitch == null) return(false);

			switch(traceLevel)
			{
				case TraceLevel.Error: return(traceSwitch.TraceError);
				case TraceLevel.Info: return(traceSwitch.TraceInfo);
				case TraceLevel.Verbose: return(traceSwitch.TraceVerbose);
				case TraceLevel.Warning: return(traceSwitch.TraceWarning);
			}

			// TraceLevel.Off and any unlisted value report false, just as a null switch does.
			return(false);
		}
		#endregion
	}
}
