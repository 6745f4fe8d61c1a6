#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

#endregion Using Directives

namespace Helpers.Extensions
{
	/// <summary>Provides helper methods for the <see cref="System.Collections.Generic.IEnumerable{T}" /> class.</summary>
	public static class IEnumerableStringHelper
	{
		/// <overloads>Determines whether a IEnumerable{String} has an item in its list inside a <see cref="System.Collections.Generic.IEnumerable{T}" />.</overloads>
		/// <summary>Determines whether a IEnumerable{String} has an item in its list inside a <see cref="System.Collections.Generic.IEnumerable{T}" />.</summary>
		/// <param name="strings">The IEnumerable{String} to test if a value exists within it.</param>
		/// <param name="valueToFind">The value to search for in the list.</param>
		/// <param name="stringComparison">One of the enumeration values that determines how this and <paramref name="valueToFind" /> are compared.</param>
		/// <returns><see langword="true" /> if <paramref name="valueToFind"/> exists; <see langword="false" />, otherwise.</returns>
		public static bool Contains(this System.Collections.Generic.IEnumerable<string> strings, string valueToFind, StringComparison stringComparison)
		{
			if (valueToFind == null)
				return false;

			if (strings == null || IEnumerableHelper.Count(strings) < 1)
				return false;

			foreach (string text in strings)
			{
				if (string.Compare(valueToFind, text, stringComparison) == 0)
					return true;
			}

			return false;
		}

		/// <overloads>Determines the instance of a string in a StringCollection.</overloads>
		/// <summary>Determines the instance of a string in a StringCollection.</summary>
		/// <param name="strings">The IEnumerable{String} to test if a value exists within it.</param>
		/// <param name="valueToFind">The value to search for in the string collection.</param>
		/// <param name="stringComparison">One of the enumeration values that determines how this and <paramref name="valueToFind" /> are compared.</param>
		/// <returns>The string that representing <paramref name="valueToFind"/> found in <paramref name="strings" />; <see langword="null" />, otherwise.</returns>
		public static string Find(this IEnumerable<string> strings, string valueToFind, StringComparison stringComparison)
		{
			if (valueToFind == null)
				return null;

			if (strings == null || IEnumerableHelper.Count(strings) < 1)
				return null;

			foreach (string text in strings)
			{
				if (string.Compare(valueToFind, text, stringComparison) == 0)
					return text;
			}

			return null;
		}

		/// <summary>Retrieves all instances of substrings in a given interval of a string from an IEnumerable{string}.</summary>
		/// <param name="items">The collection of type IEnumerable{String} to strip out a substring from each item.</param>
		/// <param name="startIndex">The initial character to start the substring at.</param>
		/// <returns>The collection of type IEnumerable{String} to strip out a substring from each item.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="items" /> is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex" /> is less than zero or indicates a position not within an item.</exception>
		public static IList<string> Substring(this IEnumerable<string> items, int startIndex)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			if (startIndex < 0)
				throw new ArgumentOutOfRangeException("startIndex");

			List<string> substrings = new List<string>();
			foreach (string text in items)
			{
				substrings.Add(text.Substring(startIndex));
			}

			return substrings;
		}
	}
}
