/*
 * Null-tolerant extension methods for ICollection<T> and IList: adding ranges, adding only absent
 * items, testing emptiness and removing items. Arrays implement ICollection<T>, so the emptiness
 * tests also work on the arrays returned by the file system APIs. On a null collection most
 * methods return quietly or give false; the AddRange overloads throw instead and return the
 * collection for chaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Helpers.Extensions;

namespace Helpers.Extensions
{
    public static class ICollectionHelper
    {
        #region AddRange()

        /// <summary>
        /// Adds only items that are of type T. Items of other types are skipped, and so are nulls,
        /// since a null never passes the is test.
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable enumerableValue)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (enumerableValue == null) throw new ArgumentNullException("enumerableValue");
            foreach (var item in enumerableValue)
            {
                if (item is T i)
                {
                    collection.Add(i);
                }
            }
            return collection;
        }

        /// <summary>
        /// Adds every item, duplicates and nulls included.
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> enumerableValue)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (enumerableValue == null) throw new ArgumentNullException("enumerableValue");
            foreach (var item in enumerableValue)
            {
                collection.Add(item);
            }
            return collection;
        }

        #endregion AddRange()


        #region AddUnique()

        /// <summary>
        /// Returns true only if the item was added. A null collection, a null item, or an item the
        /// collection's Contains already finds gives false.
        /// </summary>
        public static bool AddUnique<TItem>(this ICollection<TItem> collection, TItem item)
        {
            if (collection == null) return false;
            if (item == null) return false;
            if (collection.Contains(item)) return false;
            collection.Add(item);
            return true;
        }

        /// <summary>
        /// Adds each item of newItems that is absent from items, checking against items as it
        /// grows. A value repeated within newItems is therefore added once.
        /// </summary>
        public static TItems AddUniqueRange<TItems>(this TItems items, TItems newItems) where TItems : IList
        {
            if (items == null) return items;
            if (newItems == null) return items;
            foreach (var newItem in newItems)
            {
                if (!items.Contains(newItem))
                {
                    items.Add(newItem);
                }
            }
            return items;
        }
        #endregion AddUnique()


        #region IsEmpty()

        /// <summary>
        /// A null collection counts as empty.
        /// </summary>
        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count < 1;
        }

        #endregion IsEmpty()


        #region IsNotEmpty()

        public static bool IsNotEmpty<T>(this ICollection<T> collection)
        {
            return collection != null && collection.Count > 0;
        }

        #endregion IsNotEmpty()

        
        #region IsNotNullOrEmpty()

        /// <summary>
        /// Performs the same test as IsNotEmpty.
        /// </summary>
        public static bool IsNotNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection != null && collection.Count > 0;
        }

        #endregion IsNotNullOrEmpty()


        #region RemoveSafely()

        /// <summary>
        /// Removes one occurrence, and only when it is present. A null, empty or non-containing
        /// collection is left as is without Remove being called.
        /// </summary>
        public static void RemoveSafely<T>(this ICollection<T> collection, T item)
        {
            if (collection == null) return;
            if (collection.Count < 1) return;
            if (!collection.Contains(item)) return;
            collection.Remove(item);
        }

        #endregion RemoveSafely()


        #region RemoveRange()

        /// <summary>
        /// Removes every element whose Equals(TKey) matches any key. Matches are gathered first and
        /// removed afterwards, because changing the collection inside its own foreach would throw.
        /// Example: elements with ids 1, 2 and 3 and keys {2, 3} leave only 1.
        /// </summary>
        public static void RemoveRange<T, TKey>(this ICollection<T> collection, IEnumerable<TKey> itemKeys) where T : IEquatable<TKey>
        {
            if (collection == null) return;
            if (itemKeys == null) return;

            var itemsToRemove = new List<T>();
            foreach (var existingItem in collection)
            {
                foreach (var itemKey in itemKeys)
                {
                    if (!existingItem.Equals(itemKey))
                    {
                        continue;
                    }
                    itemsToRemove.AddUnique(existingItem);
                    break;
                }
            }
            foreach (var itemToRemove in itemsToRemove)
            {
                collection.Remove(itemToRemove);
            }
        }

        #endregion RemoveRange()
    }
}
