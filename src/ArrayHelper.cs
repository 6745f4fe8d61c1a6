using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Helpers.Extensions
{
	public static class ArrayHelper
	{
		/// <summary>Converts an array of strings to a <see cref="System.Collections.Generic.List{T}">List[string]</see> holding each value once, in its first order.</summary>
		/// <param name="value">The array of strings to convert.</param>
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public static List<string> ToUniqueList(string[] value)
		{
			if (value == null) throw new ArgumentNullException("value");

			var uniqueValues = new List<string>();
			foreach (var item in value)
			{
				uniqueValues.AddUnique(item);
			}
			return uniqueValues;
		}
	}
}
