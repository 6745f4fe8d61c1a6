/*
 * Defines an ArgumentException subtype for arguments that are null or deleted. Every public
 * constructor funnels into the two-argument one, which always supplies the same fixed message, so
 * callers only choose the parameter name and inner exception. The parameterless and exception-only
 * forms pass an empty parameter name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Helpers.Extensions
{

	[Serializable, ComVisible(true)]
	public class ArgumentNullOrDeletedException : ArgumentException
	{

		public ArgumentNullOrDeletedException()
			: this(string.Empty, (Exception)null) { }

		public ArgumentNullOrDeletedException(string parameterName)
			: this(parameterName, (Exception)null) { }

		public ArgumentNullOrDeletedException(Exception innerException)
			: this(string.Empty, innerException) { }

		public ArgumentNullOrDeletedException(string parameterName, Exception innerException) :
			base("The argument passed into this method must not be null or deleted.", parameterName, innerException) { }

		protected ArgumentNullOrDeletedException(SerializationInfo info, StreamingContext context) :
            base(info, context) { }
	}
}
