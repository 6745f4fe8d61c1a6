/*
 * Key lookups and removal on string-keyed dictionaries using a caller-chosen StringComparison
 * instead of the dictionary's own comparer, done by a linear scan of every key.
 */
namespace Helpers.Extensions
{
	using System;
	using System.Collections.Generic;

	public static class DictionaryHelper
	{
		public static bool ContainsKey<T>(this Dictionary<string, T> dictionary, string key, StringComparison stringComparison) 
		{
			if(dictionary == null)
				throw new ArgumentNullException("dictionary");

			foreach(var dictKey in dictionary.Keys)
			{
				if(String.Compare(key, dictKey, stringComparison) == 0)
					return true;
			}
			return false;
		}

		public static bool ContainsAnyKey<T>(this Dictionary<string, T> dictionary, IList<string> keys)
		{
			// Defaults to a case-insensitive ordinal match.
			return ContainsAnyKey(dictionary, keys, StringComparison.OrdinalIgnoreCase);
		}

		public static bool ContainsAnyKey<T>(this Dictionary<string, T> dictionary, IList<string> keys, StringComparison stringComparison)
		{
			if(dictionary == null)
				throw new ArgumentNullException("dictionary");
			if(keys == null)
				throw new ArgumentNullException("keys");

			foreach(var dictKey in dictionary.Keys)
			{
				foreach(var key in keys)
				{
					if(String.Compare(key, dictKey, stringComparison) == 0)
						return true;
				}
			}
			return false;
		}

		public static void Remove<T>(this Dictionary<string, T> dictionary, string key, StringComparison stringComparison)
		{
			if(dictionary == null)
				throw new ArgumentNullException("dictionary");

			foreach(var dictKey in dictionary.Keys)
			{
				if(String.Compare(key, dictKey, stringComparison) == 0)
				{
					dictionary.Remove(dictKey);
					// Breaking right after Remove is required, since continuing to enumerate Keys
					// after modifying the dictionary throws; when several keys match, such as "a"
					// and "A" under OrdinalIgnoreCase, only the first one enumerated is removed.
					break;
				}
			}
		}
	}
}
