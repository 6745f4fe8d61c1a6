/*
 * Extension methods that fetch, create or remove dictionary entries. They return default values
 * instead of throwing for empty dictionaries and missing keys, and for null dictionaries
 * everywhere except GetNewOrExisting. The string-keyed overloads search keys linearly with a given
 * StringComparison, independent of the dictionary's own comparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Helpers.Extensions
{
    public static class IDictionaryHelper
    {
        #region GetNewOrExisting()

        /// <summary>
        ///   Gets the item if it exists in the specified dictionary,
        ///   or creates new, adds to the dictionary and returns it.
        /// </summary>
        /// <exception cref="ArgumentNullException"><strong>dictionary</strong> is null.</exception>
        public static TValue GetNewOrExisting<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            if ( dictionary == null ) throw new ArgumentNullException("dictionary");

            if ( dictionary.ContainsKey( key ) )
            return dictionary[key];

            // For a value type, default(TValue) is non-null and is stored as is. For a reference
            // type the default is null, so a new instance is created instead. Example: a missing
            // key in a Dictionary<string, List<int>> gets an empty list, and later calls return
            // that same list.
            TValue newInstance = (default(TValue) != null) ? default(TValue) : new TValue();
            dictionary.Add(key, newInstance);

            return newInstance;
        }

        #endregion GetNewOrExisting()


        #region Pull()

        /// <summary>
        /// The values are collected through ToCollection before Clear runs. A null dictionary
        /// returns null.
        /// </summary>
        public static ICollection<TValue> PullAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) where TValue : class
        {
            if (dictionary == null) return null;
            var collection = dictionary.Values.ToCollection();
            dictionary.Clear();
            return collection;
		}

        /// <summary>
        /// Returns the value for key and removes the entry. A missing key returns default(TValue)
        /// and leaves the dictionary unchanged.
        /// </summary>
        public static TValue Pull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
        	if (dictionary == null) return default(TValue);
			if (dictionary.Count < 1) return default(TValue);
			if (!dictionary.ContainsKey(key)) return default(TValue);
            TValue returnValue = dictionary[key];
            dictionary.Remove(key);
            return returnValue;
		}

		/// <summary>
		/// Removes the first key that matches under comparison, in enumeration order. With
		/// OrdinalIgnoreCase and keys "A" and "a", only one of them goes. Removal waits until after
		/// the loop because changing the dictionary while enumerating Keys would throw.
		/// </summary>
		public static TValue Pull<TValue>(this IDictionary<string, TValue> dictionary, string key, StringComparison comparison)
		{
			if (dictionary == null) return default(TValue);
			if (dictionary.Count < 1) return default( TValue );
			string foundKey = null;
			foreach (var thisKey in dictionary.Keys)
			{
				if (!thisKey.Equals(key, comparison)) continue;
				foundKey = thisKey;
				break;
			}
			if (foundKey == null) return default(TValue);
			TValue returnValue = dictionary[foundKey];
			dictionary.Remove(foundKey);
			return returnValue;
		}

		public static TValue GetValueOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : class
		{
			if ( dictionary == null ) return default( TValue );
			if ( dictionary.Count < 1 ) return default( TValue );
			return !dictionary.ContainsKey( key ) ? default( TValue ) : dictionary[key];
    	}

		/// <summary>
		/// Scans the keys linearly and returns the value of the first one equal under
		/// stringComparison; nothing is removed.
		/// </summary>
		public static TValue GetValueOrNull<TValue>(this IDictionary<string, TValue> dictionary, string key, StringComparison stringComparison) where TValue : class
		{
			if (dictionary == null) return default(TValue);
			if (dictionary.Count < 1) return default(TValue);
            foreach (var thisKey in dictionary.Keys)
            {
                if (thisKey.Equals(key, stringComparison))
                    return dictionary[thisKey];
            }
            return default(TValue);
		}
		#endregion Pull()
	}
}
