/*
 * Helpers that apply to any object: copying properties by name through reflection, strict
 * conversions to nullable bool, int and TimeSpan, null-aware ToString, and XML text from
 * DataContractSerializer for logs. The casts accept only exact runtime types, plus strings in
 * CastAsInt, and return null in every other case instead of throwing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Xml;

namespace Helpers.Extensions
{
	/// <summary>
	/// Contains various extension methods for every kind of <see cref="Object"/>.
	/// </summary>
	public static class ObjectHelper
	{
		/// <summary>
		/// Copies all of one object's properties to another object.
		/// </summary>
		/// <typeparam name="T">The target type to return.</typeparam>
		/// <param name="source">
		/// The <see cref="Object"/> with the properties to copy to another object.
		/// </param>
		/// <param name="target">
		/// The <see cref="Object"/> to copy the properties to.
		///
		/// The properties should be the same in name only.
		/// </param>
		/// <returns>
		/// The updated <paramref name="target"/> object.
		/// </returns>
		public static T CopyInto<T>( this T source, T target )
		{
			// If either object is null, default(T) is returned and nothing is copied.
			if ( source == null )
				return default(T);
			if ( target == null )
				return default(T);

			// Runtime types are used, so properties declared on derived types also take part, not
			// only those of T.
			PropertyInfo[] sourceProperties = source.GetType().GetProperties();
			PropertyInfo[] targetProperties = target.GetType().GetProperties();

			foreach ( PropertyInfo sourceProperty in sourceProperties ) {
				// A source property that can't be read is skipped. For each readable one, the
				// target's properties are searched for the first writable one with exactly the
				// same name.
				if ( !sourceProperty.CanRead ) {
					continue;
				}
				foreach ( PropertyInfo targetProperty in targetProperties ) {
					if ( !targetProperty.CanWrite ) {
						continue;
					}
					if ( String.CompareOrdinal( sourceProperty.Name, targetProperty.Name ) == 0 ) {
						// Names are matched with a case-sensitive ordinal comparison and types are
						// not checked, so SetValue throws when the value does not fit the target
						// property.
						targetProperty.SetValue( target, sourceProperty.GetValue( source, null ), null );
						break;
					}
				}
			}

			return target;
		}

		/// <summary>
		/// Attempts to cast an <see cref="Object"/> to a
		/// <see cref="Nullable(bool)"/>.
		/// </summary>
		/// <param name="value">The value to cast.</param>
		/// <returns>
		/// The <see cref="Nullable(bool)"/> value or null if can't cast the value.
		/// The null value is used in case the <paramref name="value"/> is null or not
		/// capable of being represented by a <see cref="System.Boolean"/>.
		/// </returns>
		public static bool? CastAsBool( this object value )
		{
			// Null, and every type other than bool or int, gives null.
			if ( value == null )
				return null;

			Type valueType = value.GetType();

			if ( valueType == typeof( Boolean ) ) {
				return ( bool ) value;
			}
			else if ( valueType == typeof( Int32 )) {
				// A nonzero Int32 gives true, so 5 becomes true and 0 becomes false. Other numeric
				// types, such as long or byte, are not converted.
				return ( int ) value != 0;
			}

			return null;
		}

		/// <summary>
		/// Attempts to cast an <see cref="Object"/> to a
		/// <see cref="Nullable(Int32)"/>.
		/// </summary>
		/// <param name="value">The value to cast.</param>
		/// <returns>
		/// The <see cref="Nullable(Int32)"/> value or null if can't cast the value.
		/// The null value is used in case the <paramref name="value"/> is not
		/// capable of being represented by a <see cref="Int32"/>.
		/// </returns>
		public static int? CastAsInt( this object value )
		{
			if ( value == null )
				return null;

			Type valueType = value.GetType();

			// Only a boxed Int32 is accepted directly. Other numeric types fall through and give
			// null.
			if ( valueType == typeof( Int32 ) ) {
				return ( int ) value;
			}

			string valueString = value as string;
			if ( valueString != null ) {
				// Strings are trimmed and then parsed with Int32.TryParse, so " 42 " gives 42,
				// while "4.2" or a value out of range gives null.
				valueString = valueString.Trim();
				int conversionResult = 0;
				return !Int32.TryParse( valueString, out conversionResult ) ? ( int? ) null : conversionResult;
			}

			return null;
		}

		/// <summary>
		/// Attempts to cast an <see cref="Object"/> to a
		/// <see cref="Nullable(TimeSpan)"/>.
		/// </summary>
		/// <param name="value">The value to cast.</param>
		/// <returns>
		/// The <see cref="Nullable(TimeSpan)"/> value or null if can't cast the value.
		/// </returns>
		public static TimeSpan? CastAsTimeSpan( this object value )
		{
			if ( value == null )
				return null;

			Type valueType = value.GetType();

			// Only a boxed TimeSpan is accepted, so strings and tick counts give null.
			if ( valueType == typeof( TimeSpan ) ) {
				return ( TimeSpan ) value;
			}

			return null;
		}

		/// <summary>
		/// Returns a string representation of the value using <see cref="Object.ToString"/>
		/// or returns the <paramref name="defaultValue"/> if <paramref name="value"/> is null.
		/// </summary>
		/// <param name="value">The value to get a string representation of.</param>
		/// <param name="defaultValue">The default string to return if value is null.</param>
		/// <returns>A string representation of <paramref name="value"/> or <paramref name="defaultValue"/>.</returns>
		public static string ToStringOrDefault( this object value, string defaultValue )
		{
			// Only a null value is replaced by defaultValue. A value whose ToString returns an
			// empty string keeps it.
			return value == null ? defaultValue : value.ToString();
		}

		/// <summary>
		/// Returns a string representation of the value using <see cref="Object.ToString"/>
		/// or returns <see langword="null"/>.
		/// </summary>
		/// <param name="value">The value to get a string representation of.</param>
		/// <returns>A string representation of <paramref name="value"/> or <see langword="null"/>.</returns>
		public static string ToStringOrNull( this object value )
		{
			return value == null ? null : value.ToString();
		}

		/// <summary>
		/// Serializes an object to a string for the purpose of logging,
		/// tracing, or debugging.
		/// </summary>
		/// <param name="value">The object to serialize.</param>
		/// <returns>
		/// An XmlText formatted representation of the object, which may be
		/// unformatted, i.e. no CRLFs or leading and trailing whitespaces.
		/// </returns>
		public static string ToStringViaDataContractSerializer( this object value )
		{
			// A null value throws ArgumentNullOrDeletedException, not ArgumentNullException.
			if ( value == null )
				throw new ArgumentNullOrDeletedException( "value" );

			// The serializer is built for the runtime type, so a derived object is written as
			// itself rather than as a base type.
			DataContractSerializer dataContractSerializer = new DataContractSerializer( value.GetType() );
			System.Text.StringBuilder textBuffer = new System.Text.StringBuilder();
			// The XmlWriter writes into the StringBuilder with default settings, so the output is
			// not indented.
			using ( XmlWriter xmlWriter = XmlWriter.Create( textBuffer ) ) {
				dataContractSerializer.WriteObject( xmlWriter, value );
				// Flush pushes any buffered XML into the builder before it is read, since the text
				// is taken while the writer is still open.
				xmlWriter.Flush();

				return textBuffer.ToString();
			}
		}
	}
}
