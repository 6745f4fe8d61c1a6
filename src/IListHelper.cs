/*
 * Extension methods on IList collections that add an item only if it is not already present.
 * AddUnique tests presence with the list's own Contains, or by comparing each item's text.
 * FindOrAddByName searches with IEnumerableHelper.FindByName and, on a miss, creates a new named
 * element and appends it, so a later call with the same name finds that element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Helpers;
using Helpers.Extensions;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for the classes derived from the <see cref="IList"/> interface.
	/// </summary>
	public static class IListHelper
	{
		/// <summary>
		/// Adds an item to an <see cref="IList"/> if it is unique, i.e. not already in the collection.
		/// </summary>
		/// <param name="list">The list to add the item to.</param>
		/// <param name="newItem">The new item to add to the list.</param>
		/// <returns>True if the item is added, false if the item is not unique and not added.</returns>
		public static bool AddUnique( this IList list, object newItem )
		{
			// A null list throws, because adding needs a real list.
			if ( list == null )
				throw new ArgumentNullException( "list" );
			// Presence uses the list's own Contains and its equality rules. A duplicate returns
			// false and leaves the list unchanged.
			if ( list.Contains( newItem ) )
				return false;

			list.Add( newItem );
			return true;
		}

		/// <summary>
		/// Adds a unique item to an <see cref="IList"/> if it is unique, i.e. not already in the collection.
		/// </summary>
		/// <param name="list">The collection to add the unique <paramref name="newText"/> to.</param>
		/// <param name="newText">The new text to add uniquely to the <paramref name="list"/>.</param>
		/// <param name="comparison">Enumeration indicating how to compare the two strings.</param>
		/// <returns>
		/// True if <paramref name="newText"/> unique and does not already exist in the <paramref name="list"/>.
		/// </returns>
		public static bool AddUnique( this IList list, string newText, StringComparison comparison )
		{
			if ( list == null )
				throw new ArgumentNullException( "list" );

			// Each existing item but a null one is compared through its ToString text. Example: a list
			// holding "Red" with "red" and OrdinalIgnoreCase returns false and adds nothing.
			foreach ( var item in list ) {
				if ( item != null && item.ToString().Equals( newText, comparison ) )
					return false;
			}
			// newText is appended at the end only after every item has been checked.
			list.Add( newText );
			return true;
		}

		/// <summary>
		/// Finds an item in a collection by its <see cref="INameProperty.Name"/> property.
		/// If the item does not exist in the collection, then it is added with the name
		/// and the new item is returned.
		/// </summary>
		/// <param name="values">The collection to search in.</param>
		/// <param name="name">The name to look for.</param>
		/// <returns>The found item.</returns>
		/// <remarks>
		/// If no items are found, then a new object of the type is created
		/// with its <see cref="INameProperty.Name"/> property set
		/// to the specified name and added to the collection.
		/// 
		/// The comparison is ordinal and not case sensitive.
		/// </remarks>
		public static TValue FindOrAddByName<TValue>( this IList<TValue> values, string name )
			where TValue : class, INameProperty, new()
		{
			return values.FindOrAddByName( name, StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Finds an item in a collection by its <see cref="INameProperty.Name"/> property.
		/// If the item does not exist in the collection, then it is added with the name
		/// and the new item is returned.
		/// </summary>
		/// <param name="values">The collection to search in.</param>
		/// <param name="name">The name to look for.</param>
		/// <param name="stringComparison">The comparison type for matching the name.</param>
		/// <returns>The found item.</returns>
		/// <remarks>
		/// If no items are found, then a new object of the type is created
		/// with its <see cref="INameProperty.Name"/> property set
		/// to the specified name.
		/// </remarks>
		public static TValue FindOrAddByName<TValue>( this IList<TValue> values, string name, StringComparison stringComparison )
			where TValue : class, INameProperty, new()
		{
			if ( values == null )
				throw new ArgumentNullException( "values" );

			TValue value = values.FindByName( name, stringComparison );
			if ( value == null ) {
				// The new() constraint allows a fresh element to be made when FindByName returns
				// null.
				value = new TValue();
				// The requested name is copied onto the new element so that later lookups with the
				// same comparison find it.
				value.Name = name;
				// The element is appended to the caller's list, so the collection passed in is
				// changed.
				values.Add( value );
			}

			return value;
		}
	}
}
