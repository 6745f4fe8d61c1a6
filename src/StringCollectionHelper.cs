#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;

#endregion Using Directives

namespace Helpers.Extensions
{
	/// <overloads>Provides helper methods for the <see cref="System.Collections.Specialized.StringCollection" /> class.</overloads>
	/// <summary>Provides helper methods for the <see cref="System.Collections.Specialized.StringCollection" /> class.</summary>
	public static class StringCollectionHelper
	{
		/// <summary>
		/// 	<para>
		/// 		Retrieves elements inside a <paramref name="values"/> that match the values inside the
		///			<paramref name="acceptedValues" />.
		///	</para>
		///	</summary>
		/// <param name="values">
		/// 	<para>
		/// 		The values that will be checked against the <paramref name="acceptedValues" />.
		/// 	</para>
		/// </param>
		/// <param name="acceptedValues">
		/// 	<para>
		/// 		The accepted values to find in <paramref name="values" />.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		Returns the intersection of items inside <paramref name="acceptedValues" /> and
		///			<paramref name="values" />.
		/// 	</para>
		/// </returns>
		/// <remarks>
		/// 	<para>
		/// 		Comparison is an ordinal comparison that ignores case.
		/// 	</para>
		/// </remarks>
		/// <example>
		/// 	<code>
		/// 	StringCollection values = new StringCollection();
		/// 	values.Add("First");
		/// 	values.Add("Second");
		/// 	 
		/// 	List&lt;string&gt; acceptedValues = new List&lt;string&gt;();
		/// 	acceptedValues.Add("First");
		///
		/// 	// code will print "First"
		/// 	foreach(string text in values.Filter(acceptedValues))
		/// 		Console.WriteLine(text);
		/// 	</code>
		/// </example>
		public static IList<string> Filter(this StringCollection values, IList<string> acceptedValues)
		{
			return ListHelper.Filter(IEnumerableHelper.ToList<string>(values), acceptedValues, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 	<para>
		/// 		Retrieves elements inside a <paramref name="values"/> that match the values inside the
		///			<paramref name="acceptedValues" />.
		///	</para>
		///	</summary>
		/// <param name="values">
		/// 	<para>
		/// 		The values that will be checked against the <paramref name="acceptedValues" />.
		/// 	</para>
		/// </param>
		/// <param name="acceptedValues">
		/// 	<para>
		/// 		The accepted values to find in <paramref name="values" />.
		/// 	</para>
		/// </param>
		/// <param name="stringComparison">
		/// 	<para>
		/// 		One of the enumeration values that specifies the rules for the comparison.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		Returns the intersection of items inside <paramref name="acceptedValues" /> and
		///			<paramref name="values" />.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 	StringCollection values = new StringCollection();
		/// 	values.Add("First");
		/// 	values.Add("Second");
		/// 	 
		/// 	List&lt;string&gt; acceptedValues = new List&lt;string&gt;();
		/// 	acceptedValues.Add("First");
		///
		/// 	// code will print "First"
		/// 	foreach(string text in values.Filter(acceptedValues, StringComparison.CurrentCultureIgnoreCase))
		/// 		Console.WriteLine(text);
		/// 	</code>
		/// </example>
		public static IList<string> Filter(this StringCollection values, IList<string> acceptedValues, StringComparison stringComparison)
		{
			return ListHelper.Filter(IEnumerableHelper.ToList<string>(values), acceptedValues, stringComparison);
		}

		/// <overloads>Finds a specified <see cref="System.String"/> within a <see cref="System.Collections.Specialized.StringCollection"/>.</overloads>
		/// <param name="stringCollection">The <see cref="System.Collections.Specialized.StringCollection"/> containing a set of strings.</param>
		/// <param name="valueToFind">The value to search for.</param>
		/// <param name="stringComparison">A predefined value that defines the algorithm to use when searching for the <paramref name="valueToFind"/>.</param>
		/// <returns>
		/// 	<see langword="true" /> to indicate that the <paramref name="valueToFind"/> was found;
		///		<see langword="false" />otherwise.
		///	</returns>
		public static bool Contains(this StringCollection stringCollection, string valueToFind, StringComparison stringComparison)
		{
			if (valueToFind == null)
				return false;

			if (stringCollection == null || stringCollection.Count < 1)
				return false;

			foreach (string text in stringCollection)
			{
				if (string.Compare(valueToFind, text, stringComparison) == 0)
					return true;
			}

			return false;
		}
	}
}
