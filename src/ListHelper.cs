/*
 * List extensions that build new lists or strings, or remove items from an end of a list. Filter
 * keeps the values found among the accepted values and does not change its input, while PullFirst
 * and PullLast remove and return the element at one end. The two ToString overloads join items,
 * either through a per-item format string or with a separator that must be given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for the <see cref="List&lt;T>"/> generic.
	/// </summary>
	/// <remarks>
	/// Extension methods that work on classes derived from the <see cref="IList&lt;T>"/> interface MUST use ListHelper class.
	/// </remarks>
	public static class ListHelper
	{
		/// <summary>
		/// Removes any values that are not accepted from a list of values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="acceptedValues">A list of accepted values. No value is accepted if either list is null or empty.</param>
		/// <returns>A new list with the accepted values.</returns>
		/// <remarks>
		/// The <paramref name="values"/> are NOT altered, a new list is returned.
		///
		/// The filtering is case insensitive.
		/// </remarks>
		public static IList<string> Filter( this IList<string> values, IList<string> acceptedValues )
		{
			// The default comparison is ordinal and ignores case.
			return values.Filter( acceptedValues, StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Removes any values that are not accepted from a list of values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="acceptedValues">A list of accepted values. No value is accepted if either list is null or empty.</param>
		/// <returns>A new list with the accepted values.</returns>
		/// <remarks>
		/// The <paramref name="values"/> are NOT altered, a new list is returned.
		/// 
		/// The filtering is case insensitive.
		/// </remarks>
		public static IList<string> Filter( this IList<string> values, StringCollection acceptedValues )
		{
			// The StringCollection is converted with IEnumerableHelper.ToList, which gives null
			// for a null collection. Filter then treats that as empty and returns an empty list.
			return values.Filter( acceptedValues.ToList<string>(), StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Removes any values that are not accepted from a list of values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="acceptedValues">A list of accepted values. No value is accepted if either list is null or empty.</param>
		/// <param name="stringComparison">The string comparison.</param>
		/// <returns>A new list with the accepted values.</returns>
		public static IList<string> Filter(
			this IList<string> values,
			IList<string> acceptedValues,
			StringComparison stringComparison )
		{
			// values must not be null, while a null acceptedValues just gives an empty result.
			if ( values == null )
				throw new ArgumentNullException( "values" );

			List<string> result = new List<string>();

			// Either list being empty returns a new empty list. The result is always a new list,
			// never one of the inputs.
			if ( values.IsNullOrEmpty() )
				return result;
			if ( acceptedValues.IsNullOrEmpty() )
				return result;

			foreach ( string value in values ) {
				// The order of values is kept, and duplicates in values are all kept. Example:
				// {"a","B","c","b"} with accepted {"b"} ignoring case gives {"B","b"}.
				if ( acceptedValues.Contains( value, stringComparison ) ) {
					result.Add( value );
				}
			}

			return result;
		}

		/// <summary>
		/// Removes and returns the first item from the <see cref="List&lt;T>"/>.
		/// </summary>
		/// <typeparam name="TValue">The type of the item.</typeparam>
		/// <param name="list">The list of items.</param>
		/// <returns>The item or null if list has no items.</returns>
		public static TValue PullFirst<TValue>( this IList<TValue> list )
			where TValue : class
		{
			// A null or empty list gives null, and a stored null element also comes back as null,
			// so the two cases can't be told apart.
			if ( list == null )
				return null;
			if ( list.Count < 1 )
				return null;

			TValue first = list[ 0 ];
			// The element is read before RemoveAt(0), and every later element moves down one
			// index.
			list.RemoveAt( 0 );
			return first;
		}

		/// <summary>
		/// Removes and returns the last item from the <see cref="List&lt;T>"/>.
		/// </summary>
		/// <typeparam name="TValue">The type of the item.</typeparam>
		/// <param name="list">The list of items.</param>
		/// <returns>The item or null if list has no items.</returns>
		public static TValue PullLast<TValue>( this IList<TValue> list )
			where TValue : class
		{
			if ( list == null )
				return null;

			if ( list.Count < 1 )
				return null;

			// The last element is at Count - 1. Removing it leaves the other indexes unchanged.
			int lastIndex = list.Count - 1;
			TValue last = list[ lastIndex ];
			list.RemoveAt( lastIndex );
			return last;
		}

		/// <summary>
		/// Converts any <see cref="IList&lt;T&gt;"/> object to a string using the specified item format.
		/// </summary>
		/// <typeparam name="TValue">Any reference type.</typeparam>
		/// <param name="list">The list of items.</param>
		/// <param name="cultureInfo">The culture formatting information.</param>
		/// <param name="itemFormat">
		/// A string with {0} identifying the item in the format.
		/// But careful, it may be null.
		/// </param>
		/// <returns>
		/// The string representation of the list.
		/// 
		/// Every item in the list is put into the result.
		/// </returns>
		public static string ToString<TValue>( this IList<TValue> list, IFormatProvider cultureInfo, string itemFormat )
		{
			// A null or empty list gives an empty string.
			if ( list == null )
				return string.Empty;
			if ( list.Count < 1 )
				return string.Empty;

			StringBuilder buffer = new StringBuilder();

			foreach ( TValue item in list ) {
				object itemValue = item;
				// itemFormat is applied to each item's text with nothing between items, and a null
				// item is formatted as "". Example: {"a", null, "b"} with "[{0}]" gives
				// "[a][][b]". A null itemFormat adds each item's text as it is.
				buffer.Append( string.Format( cultureInfo, itemFormat ?? "{0}", ( itemValue ?? "" ).ToString() ) );
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Converts any <see cref="IList&lt;T&gt;"/> object to a string using the specified item format.
		/// </summary>
		/// <typeparam name="TValue">Any reference type.</typeparam>
		/// <param name="list">The list of items.</param>
		/// <param name="separator">The characters between each item.</param>
		/// <returns>
		/// The string representation of the list.
		/// 
		/// Every item in the list is put into the result.
		/// </returns>
		public static string ToString<TValue>( this IList<TValue> list, string separator )
		{
			// The separator is checked before anything else, so even a null list throws when the
			// separator is missing.
			if ( StringHelper.IsNullOrEmpty( separator ) )
				throw new ArgumentNullOrEmptyException( "separator" );

			if ( list == null )
				return string.Empty;

			int count = list.Count;

			//
			// Short circut for speed - when there is one or less items.
			//

			if ( count < 1 ) {
				return string.Empty;
			}
			else if ( count == 1 ) {
				// With one item no separator is needed, and a null item gives an empty string.
				object value = list[ 0 ];
				return value == null ? string.Empty : value.ToString();
			}

			StringBuilder buffer = new StringBuilder();

			// The separator goes after every item but the last, and the last item is added on its
			// own afterwards. Example: {"a", null, "c"} with ", " gives "a, , c".
			int countMinusOne = count - 1;
			for ( int i = 0; i < countMinusOne; i++ ) {
				object value = list[ i ];
				buffer.Append( value == null ? "" : value.ToString() );
				buffer.Append( separator );
			}
			object lastValue = list[ countMinusOne ];
			buffer.Append( lastValue == null ? "" : lastValue.ToString() );

			return buffer.ToString();
		}
	}
}
