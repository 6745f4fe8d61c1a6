/*
 * Extension methods on lists of strings. The Add overloads format text with the current culture,
 * append it and return it. SortNumerically orders the list in place by each string's numeric
 * value, comparing the whole part first and the fraction only when the whole parts are equal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for the classese that implement the <see cref="IList&lt;string>"/> interface.
	/// </summary>
	public static class IListOfStringHelper
	{
		/// <summary>
		/// Formats a string and then adds the result to the list of strings.
		/// </summary>
		/// <param name="strings">The list of strings to append to.</param>
		/// <param name="format">The format string.</param>
		/// <param name="args">The format arguments.</param>
		/// <returns>The formatted string that was added to the <paramref name="strings"/> list.</returns>
		public static string Add( this IList<string> strings, string format, params object[] args )
		{
			// Each Add overload throws on a null list before formatting, so nothing is formatted
			// for a list that can't take it.
			if ( strings == null )
				throw new ArgumentNullException( "strings" );

			// Formatting uses the current culture, so "{0:N1}" with 1234.5 gives "1,234.5" under
			// en-US. A bad format string throws FormatException before anything is added.
			string result = string.Format( CultureInfo.CurrentCulture, format, args );

			strings.Add( result );

			return result;
		}

		/// <summary>
		/// Formats a string and then adds the result to the list of strings.
		/// </summary>
		/// <param name="strings">The list of strings to append to.</param>
		/// <param name="format">The format string.</param>
		/// <param name="arg0">The format argument.</param>
		/// <returns>The formatted string that was added to the <paramref name="strings"/> list.</returns>
		public static string Add( this IList<string> strings, string format, object arg0 )
		{
			if ( strings == null )
				throw new ArgumentNullException( "strings" );

			// Same as the params overload, with one argument.
			string result = string.Format( CultureInfo.CurrentCulture, format, arg0 );

			strings.Add( result );

			return result;
		}

		/// <summary>
		/// Formats a string and then adds the result to the list of strings.
		/// </summary>
		/// <param name="strings">The list of strings to append to.</param>
		/// <param name="format">The format string.</param>
		/// <param name="arg0">The first format argument.</param>
		/// <param name="arg1">The second format argument.</param>
		/// <returns>The formatted string that was added to the <paramref name="strings"/> list.</returns>
		public static string Add( this IList<string> strings, string format, object arg0, object arg1 )
		{
			if ( strings == null )
				throw new ArgumentNullException( "strings" );

			// Same as the params overload, with two arguments.
			string result = string.Format( CultureInfo.CurrentCulture, format, arg0, arg1 );

			strings.Add( result );

			return result;
		}

		/// <summary>
		/// Formats a string and then adds the result to the list of strings.
		/// </summary>
		/// <param name="strings">The list of strings to append to.</param>
		/// <param name="format">The format string.</param>
		/// <param name="arg0">The first format argument.</param>
		/// <param name="arg1">The second format argument.</param>
		/// <param name="arg2">The third format argument.</param>
		/// <returns>The formatted string that was added to the <paramref name="strings"/> list.</returns>
		public static string Add( this IList<string> strings, string format, object arg0, object arg1, object arg2 )
		{
			if ( strings == null )
				throw new ArgumentNullException( "strings" );

			// Same as the params overload, with three arguments.
			string result = string.Format( CultureInfo.CurrentCulture, format, arg0, arg1, arg2 );

			strings.Add( result );

			return result;
		}

		/// <summary>
		/// Sorts a list of strings numerically, as if they were decimal numbers,
		/// and returns the same list object.
		/// </summary>
		/// <param name="values">The values to sort.</param>
		/// <returns>Returns the same values object.</returns>
		/// <remarks>
		/// If a character is not a number, digit 0 thru 9, it is skipped. If there
		/// are no characters that are numeric, then the value is assumed to be zero.
		/// 
		/// This means that the following values are considered equal: zero, Zero, and ZERO.
		/// </remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Helpers.Extensions.StringHelper.ToDecimalOrZero(System.String)" )]
		public static List<string> SortNumerically( this List<string> values )
		{
			// The list is sorted in place, and the same object is returned so calls can be
			// chained.
			if ( values == null )
				throw new ArgumentNullException( "values" );

			// Each string is split at its first '.' into a whole part, read with ToLongOrZero, and
			// a fraction part, rebuilt after a leading "." and read with ToDecimalOrZero.
			Comparison<string> comparison = delegate( string source, string target ) {
				int sourceDot = source.IndexOf( '.' );
				long sourceWholeValue = sourceDot >= 0 ? source.Substring( 0, sourceDot ).ToLongOrZero() : source.ToLongOrZero();
				// The fraction counts only when the string has a dot, so "7" has a fraction of 0.
				// Fractions compare as decimals, so "2.10" (0.10) sorts before "2.9" (0.9).
				decimal sourceFractionValue = sourceDot >= 0 ? ( "." + source.Substring( sourceDot ).ToNumeric() ).ToDecimalOrZero() : 0;
				int targetDot = target.IndexOf( '.' );
				long targetWholeValue = targetDot >= 0 ? target.Substring( 0, targetDot ).ToLongOrZero() : target.ToLongOrZero();
				decimal targetFractionValue = targetDot >= 0 ? ( "." + target.Substring( targetDot ).ToNumeric() ).ToDecimalOrZero() : 0;

				// The whole parts decide first, so "10.1" sorts after "9.99". Only when the whole
				// parts are equal do the fractions decide.
				return sourceWholeValue > targetWholeValue ? 1 :
					sourceWholeValue < targetWholeValue ? -1 :
					sourceFractionValue > targetFractionValue ? 1 :
					sourceFractionValue < targetFractionValue ? -1 : 0;
			};

			// List.Sort is not stable, so strings that compare equal, such as "zero" and "ZERO"
			// (both 0), may come out in either order.
			values.Sort( comparison );

			return values;
		}
	}
}
