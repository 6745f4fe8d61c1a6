/*
 * Extension methods that walk sequences once, front to back, to test membership, count, search,
 * convert and join them into strings. Most methods take a null source as empty and return null, an
 * empty result or the default value, while a few throw ArgumentNullException. The conversions from
 * a non-generic IEnumerable keep an element only if it is a T, so null elements and elements of
 * other types are dropped without error. The search and first-item helpers stop at the first
 * element that settles the answer and do not look at the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Helpers;
using Helpers.Extensions;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for the classese derived from the <see cref="IEnumerable"/> interface.
	/// </summary>
	[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
	public static class IEnumerableHelper
	{
		/// <summary>
		/// Determines whether all the objects contained in a sequence are contained
		/// in the current sequence.
		/// </summary>
		/// <typeparam name="TSource">
		/// The type of the elements of <paramref name="source"/>.
		/// </typeparam>
		/// <param name="source">
		/// A sequence whose elements to apply the <paramref name="items"/> sequence of elements to.
		/// </param>
		/// <param name="items">
		/// A sequence of elements to seek among the elements of the <paramref name="source"/> sequence.
		/// </param>
		/// <returns>
		/// true if the <paramref name="items"/> sequence contains elements that have the same value
		/// as the specified element; otherwise, false.
		/// </returns>
		public static bool Contains<TSource>(
			this IEnumerable<TSource> source, IEnumerable<TSource> items )
		{
			// Both arguments are required here, unlike Count and FirstOrNull, which take a null
			// source as empty.
			if ( source == null )
				throw new ArgumentNullException( "source" );
			if ( items == null )
				throw new ArgumentNullException( "items" );

			// Each item is looked up in source one at a time, so the cost grows with the product
			// of the two lengths. An empty items sequence returns true, and an item repeated in
			// items only has to be found once. Example: source {1,2,3} with items {3,1} gives
			// true, and with items {3,4} stops at 4 and gives false.
			foreach ( TSource item in items )
				if ( !source.Contains( item ) )
					return false;

			return true;
		}

		/// <summary>
		/// Counts the number of items in a collection, even if
		/// the <see cref="IEnumerator.MoveNext"/> method is not implemented.
		/// </summary>
		/// <param name="collection">Any collection.</param>
		/// <returns>The number of items contained in the collection.</returns>
		[SuppressMessage( "Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "item" )]
		public static int Count( this IEnumerable collection )
		{
			// A null collection counts as zero instead of throwing.
			if ( collection == null )
				return 0;

			int count = 0;

			// Every element is enumerated, so this works for non-generic sequences that have no
			// Count property. An endless sequence never returns.
			foreach ( var item in collection )
				count++;

			return count;
		}

		/// <summary>
		/// Finds an item in an enumerable collection based on its <see cref="INameProperty.Name"/> property.
		/// </summary>
		/// <param name="values">The enumerable being searched.</param>
		/// <param name="name">The name to search for.</param>
		/// <returns>The found item, null if none is found.</returns>
		public static TValue FindByName<TValue>(
			this IEnumerable<TValue> values, string name )
			where TValue : INameProperty
		{
			// The default match is ordinal and ignores case, so a Name of "ALPHA" matches "alpha".
			return values.FindByName( name, StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Finds an item in an enumerable collection based on its <see cref="INameProperty.Name"/> property.
		/// </summary>
		/// <param name="values">The enumerable being searched.</param>
		/// <param name="name">The name to search for.</param>
		/// <param name="stringComparison">The comparison type for matching the name.</param>
		/// <returns>The found item, null if none is found.</returns>
		public static TValue FindByName<TValue>(
			this IEnumerable<TValue> values, string name, StringComparison stringComparison )
			where TValue : INameProperty
		{
			// A null collection gives default(TValue), which is null for reference types, the same
			// as when nothing matches.
			if ( values == null )
				return default( TValue );

			foreach ( TValue value in values ) {
				string valueName = value.Name;
				// A null name matches only the first element whose Name is null. A non-null name
				// skips elements with a null Name, so Equals is never called on null.
				if ( name == null ) {
					if ( valueName == null )
						return value;
				}
				else {
					if ( valueName == null )
						continue;
					if ( valueName.Equals( name, stringComparison ) )
						return value;
				}
			}
			return default( TValue );
		}

		/// <summary>
		/// Finds an item in an enumerable collection based on the predicate.
		/// </summary>
		/// <param name="items">The enumerable collection being searched.</param>
		/// <param name="predicate">The match criteria.</param>
		/// <returns>The first found match, null if no matches.</returns>
		public static TItem FindFirst<TItem>(
			this IEnumerable<TItem> items, Func<TItem, bool> predicate )
		{
			// Unlike FirstOrNull, a null sequence or predicate throws here.
			if ( items == null )
				throw new ArgumentNullException( "items" );
			if ( predicate == null )
				throw new ArgumentNullException( "predicate" );

			// The first element that satisfies the predicate wins. A match that equals
			// default(TItem) can't be told apart from no match.
			foreach ( TItem item in items )
				if ( predicate( item ) )
					return item;

			return default( TItem );
		}

		/// <summary>
		/// Returns the first element of the sequence that satisfies a condition
		/// or null if no such element is found.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of <paramref name="source"/></typeparam>
		/// <param name="source">The sequence to return an element from.</param>
		/// <returns>
		/// A null reference if <paramref name="source"/> is null -or-
		/// the sequence contains no elements; otherwise
		/// the first element in <paramref name="source"/> or the value in <see cref="Nullable&lt;TSource>.Value"/>.
		/// </returns>
		public static TSource FirstOrNull<TSource>(
			this IEnumerable<TSource> source )
		{
			// A null source gives the same result as an empty one.
			if ( source == null )
				return default( TSource );

			foreach ( TSource item in source )
				return item;

			return default( TSource );
		}

		/// <summary>
		/// Returns the first element of the sequence that satisfies a condition
		/// or null if no such element is found.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of <paramref name="source"/></typeparam>
		/// <param name="source">The sequence to return an element from.</param>
		/// <param name="predicate">A function to test each element for a condition.</param>
		/// <returns>
		/// A null reference if <paramref name="source"/> is null -or-
		/// the sequence contains no elements; otherwise
		/// the first element in <paramref name="source"/> or the value in <see cref="Nullable&lt;TSource>.Value"/>.
		/// </returns>
		public static TSource FirstOrNull<TSource>(
			this IEnumerable<TSource> source, Func<TSource, bool> predicate )
		{
			// A null predicate is treated as matching nothing, so the result is default(TSource).
			if ( source == null )
				return default( TSource );

			if ( predicate == null )
				return default( TSource );

			foreach ( TSource item in source ) {
				if ( predicate( item ) ) {
					return item;
				}
			}

			return default( TSource );
		}

		/// <summary>
		/// Determines whether a sequence is not null and contains any elements.
		/// </summary>
		/// <param name="source">
		/// The <see cref="IEnumerable"/> to check for not null or empty. 
		/// </param>
		/// <returns>
		/// True if the source sequence is not null or empty; otherwise, false.
		/// </returns>
		public static bool IsNotNullOrEmpty( this IEnumerable source )
		{
			// A null sequence counts as empty.
			if ( source == null )
				return false;

			// The first element is enough to decide, so at most one MoveNext is made.
			foreach ( var item in source ) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether a sequence is null or contains no elements.
		/// </summary>
		/// <param name="source">
		/// The <see cref="IEnumerable"/> to check for null or empty. 
		/// </param>
		/// <returns>
		/// True if the source sequence is null or empty; otherwise, false.
		/// </returns>
		public static bool IsNullOrEmpty( this IEnumerable source )
		{
			if ( source == null )
				return true;

			// The negation of IsNotNullOrEmpty, with the same single-step test.
			foreach ( var item in source ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable"/> collection into an <see cref="Array"/>.
		/// </summary>
		/// <typeparam name="TItem">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>An array of <typeparamref name="TItem"/> items.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
		public static TItem[] ToArray<TItem>( this IEnumerable enumerable )
		{
			// This conversion throws on null, while ToList returns null.
			if ( enumerable == null )
				throw new ArgumentNullException( "enumerable" );

			List<TItem> list = new List<TItem>();

			foreach ( var item in enumerable ) {
				// The 'is' test is false for null and for other types. Example: {"a", 1, null,
				// "b"} as ToArray<string> gives {"a","b"}.
				if ( item is TItem )
					list.Add( ( TItem ) item );
			}

			// When nothing is kept, a new zero-length array is returned.
			return list.Count < 1 ? new TItem[ 0 ] : list.ToArray();
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable"/> collection into a <see cref="Collection&lt;T>"/>.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>An collection of <typeparamref name="T"/> items.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
		public static Collection<T> ToCollection<T>( this IEnumerable enumerable )
		{
			if ( enumerable == null )
				throw new ArgumentNullException( "enumerable" );

			// The same filter as ToArray: only elements that are T are added.
			Collection<T> coll = new Collection<T>();

			foreach ( var item in enumerable ) {
				if ( item is T )
					coll.Add( ( T ) item );
			}

			return coll;
		}

		/// <summary>
		/// Enumerates a <see cref="IEnumerable&lt;&gt;"/> collection into a <see cref="Collection&lt;T>"/>.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>An collection of <typeparamref name="T"/> items.</returns>
		public static Collection<T> ToCollection<T>( this IEnumerable<T> enumerable )
		{
			if ( enumerable == null )
				throw new ArgumentNullException( "enumerable" );

			// The generic overload copies every element, nulls included, in order.
			Collection<T> col = new Collection<T>();

			foreach ( var item in enumerable ) {
				col.Add( item );
			}

			return col;
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable&lt;&gt;"/> collection into a <see cref="ObservableCollection&lt;T>"/>.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>An collection of <typeparamref name="T"/> items.</returns>
		public static ObservableCollection<T> ToObservableCollection<T>( this IEnumerable<T> enumerable )
		{
			if ( enumerable == null )
				throw new ArgumentNullException( "enumerable" );

			ObservableCollection<T> col = new ObservableCollection<T>();

			foreach ( var item in enumerable ) {
				col.Add( item );
			}

			return col;
		}

		/// <summary>
		/// Gets the first item from an <see cref="IEnumerable"/> collection.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>The first item in the collection or null if there are no items.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
		public static T ToItem<T>( this IEnumerable enumerable )
			where T : class
		{
			// Only the first element is looked at. If it is not a T, the 'as' cast gives null even
			// when later elements would fit: {1, "a"} as ToItem<string> gives null.
			if ( enumerable == null )
				return null;

			foreach ( var item in enumerable ) {
				return item as T;
			}

			return null;
		}

		/// <summary>
		/// Gets the first item from a <see cref="IEnumerable&lt;T>"/> collection.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>The first item in the collection or null if there are no items.</returns>
		public static T ToItem<T>( this IEnumerable<T> enumerable )
			where T : class
		{
			if ( enumerable == null )
				return null;

			// Gives the first element, or null for an empty or null sequence.
			foreach ( var item in enumerable ) {
				return item;
			}

			return null;
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable"/> collection into a <see cref="List&lt;T>"/>.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>A <see cref="List&lt;T>"/> or null if the enumerable is null.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		public static List<T> ToList<T>( this IEnumerable enumerable )
		{
			// A null sequence gives null, not an empty list. Elements that are not T, including
			// nulls, are dropped.
			if ( enumerable == null )
				return null;

			List<T> list = new List<T>();

			foreach ( var item in enumerable ) {
				if ( item is T )
					list.Add( ( T ) item );
			}

			return list;
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable"/> collection into a <see cref="List&lt;T>"/>.
		/// </summary>
		/// <typeparam name="T">The item type to enumerate from the <paramref name="enumerable"/> collection.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>A <see cref="List&lt;T>"/> or null if the enumerable is null.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter" )]
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		public static List<T> ToListOrNull<T>( this IEnumerable enumerable )
		{
			// Same result as ToList: null for null input, otherwise a new list holding only the
			// elements that are T.
			if ( enumerable == null )
				return null;

			List<T> list = new List<T>();

			foreach ( var item in enumerable ) {
				if ( item is T )
					list.Add( ( T ) item );
			}

			return list;
		}

		/// <summary>
		/// Enumerates an <see cref="IEnumerable&gt"/> collection into a <see cref="List&lt;T>"/>.
		/// </summary>
		/// <typeparam name="TSource">The item type to enumerate from the <paramref name="source"/> collection.</typeparam>
		/// <param name="source">An enumerable collection of items.</param>
		/// <returns>A <see cref="List&lt;T>"/> or null if the source is null.</returns>
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		public static List<TSource> ToListOrNull<TSource>( this IEnumerable<TSource> source )
		{
			if ( source == null )
				return null;

			List<TSource> list = new List<TSource>();

			foreach ( var item in source ) {
				// For a sequence already typed as TSource, the 'is' test only rules out null
				// elements, so nulls are left out of the copy.
				if ( item is TSource )
					list.Add( ( TSource ) item );
			}

			return list;
		}

		/// <summary>
		/// Enumerates and filters an <see cref="IEnumerable"/> collection
		/// and returns the choosen number of elements.
		/// </summary>
		/// <typeparam name="TSource">Any class.</typeparam>
		/// <param name="source">An <see cref="IEnumerable"/> collection with source elements.</param>
		/// <param name="totalElements">
		/// The total number of elements you want accepted.
		/// </param>
		/// <returns>A List of elements if any are found.</returns>
		/// <remarks>
		/// This method is efficient in that it will stop iterating the collection
		/// once the required number of elements are found.
		/// </remarks>
		public static List<TSource> Top<TSource>( this IEnumerable<TSource> source, int totalElements )
			where TSource : class
		{
			// The list is made first, so null input or a non-positive count gives an empty list
			// and never null.
			List<TSource> list = new List<TSource>();

			if ( source == null )
				return list;

			if ( totalElements < 1 )
				return list;

			int count = 0;

			// Enumeration stops as soon as totalElements items are taken. Example: Top(3) on five
			// items gives the first three, and on two items gives both.
			foreach ( TSource item in source ) {
				count++;
				list.Add( item );

				if ( count == totalElements ) {
					break;
				}
			}

			return list;
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable"/> collection into a string of all its elements.
		/// </summary>
		/// <typeparam name="T">Any reference type.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <returns>A string.</returns>
		public static string ToString<T>( this IEnumerable<T> enumerable )
			where T : class
		{
			// Because object has an instance ToString(), writing sequence.ToString() never reaches
			// this overload. It is called with an explicit type argument, as in
			// sequence.ToString<string>(), or through IEnumerableHelper. Items are joined with
			// nothing between them: {"a","b"} gives "ab".
			if ( enumerable == null )
				return string.Empty;
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			foreach ( var tValue in enumerable ) {
				buffer.Append( tValue );
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable"/> collection into a string of all its elements.
		/// </summary>
		/// <typeparam name="T">Any reference type.</typeparam>
		/// <param name="enumerable">An enumerable collection of items.</param>
		/// <param name="separator">The string to put between each item.</param>
		/// <returns>A string.</returns>
		public static string ToString<T>( this IEnumerable<T> enumerable, string separator )
			where T : class
		{
			if ( enumerable == null )
				return string.Empty;
			// A null separator becomes empty, so the output is the same as the plain join.
			if ( separator == null )
				separator = string.Empty;
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			bool isFirst = true;
			foreach ( T tValue in enumerable ) {
				// The separator goes before every item except the first, and a null item adds no text.
				// Example: {"a","b","c"} with ", " gives "a, b, c".
				if ( isFirst ) {
					buffer.Append( tValue );
					isFirst = false;
				}
				else {
					buffer.Append( separator );
					buffer.Append( tValue );
				}
			}
			return buffer.ToString();
		}
	}
}
