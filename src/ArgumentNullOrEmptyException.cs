/*
 * Defines an ArgumentException subtype for arguments that are null or empty. Each public
 * constructor chains to the two-argument one, which fixes the message, so only the parameter name
 * and inner exception vary. The parameterless and exception-only forms use an empty parameter
 * name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Helpers.Extensions
{
	[Serializable, ComVisible( true )]
	public class ArgumentNullOrEmptyException : ArgumentException
	{
		public ArgumentNullOrEmptyException()
			: this( string.Empty, (Exception) null )
		{
		}

		public ArgumentNullOrEmptyException( string parameterName )
			: this( parameterName, (Exception) null )
		{
		}

		public ArgumentNullOrEmptyException( Exception innerException )
			: this( string.Empty, innerException )
		{
		}

		public ArgumentNullOrEmptyException( string parameterName, Exception innerException ) :
			base( "The argument passed into this method must not be null or empty.", parameterName, innerException )
		{
		}

		protected ArgumentNullOrEmptyException( SerializationInfo info, StreamingContext context ) :
			base( info, context )
		{
		}
	}
}
