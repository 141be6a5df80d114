/*
 * Holds game center objects both in a dictionary keyed by Identifier and in a list kept in
 * insertion order. Lookup by identifier is a hash lookup, while index access and enumeration
 * follow the order of Add. Every mutating method updates both stores together and throws
 * NotSupportedException when ReadOnly is set. Identifiers are unique within a collection: Add
 * rejects a duplicate, and removal goes by identifier rather than by object reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Hive.GameCenter
{
   public abstract class GameCenterObjectsCollection<T> : IEnumerable<T> where T : GcObject
   {
      protected Dictionary<string, T> _dictionary = new Dictionary<string, T>();
      protected List<T> _list = new List<T>();

      /// <summary>
      /// Only code in the same assembly can set ReadOnly; once it is set, Add, Remove, RemoveAt and
      /// Clear all throw.
      /// </summary>
      public bool ReadOnly { get; internal set; }
      public int Count { get { return _list.Count; } }
      public bool Contains(T item)
      {
         if (item == null) { return false; }
         return Contains(item.Identifier);
      }

      public bool Contains(string identifier)
      {
         return _dictionary.ContainsKey(identifier);
      }

      /// <summary>
      /// Matching is by identifier, so a different instance with the same identifier is found at
      /// the stored item's index.
      /// </summary>
      public int IndexOf(T item)
      {
         if (item == null) { return -1; }
         return IndexOf(item.Identifier);
      }

      public int IndexOf(string identifier)
      {
         for (int i = 0; i < _list.Count; ++i)
         {
            if (_list[i].Identifier == identifier)
            {
               return i;
            }
         }

         return -1;
      }

      /// <summary>
      /// Returns null for a missing identifier, unlike the string indexer, which throws
      /// KeyNotFoundException.
      /// </summary>
      public T Find(string identifier)
      {
         T item = default(T);
         return _dictionary.TryGetValue(identifier, out item) ? item : default(T);
      }

      /// <summary>
      /// Unknown identifiers are skipped, so the result can be shorter than the input while keeping
      /// its order; null input gives an empty array.
      /// </summary>
      public T[] Find(string[] identifiers)
      {
         List<T> subset = new List<T>();
         if (identifiers != null)
         {
            for (int i = 0; i < identifiers.Length; ++i)
            {
               T item = default(T);
               if (_dictionary.TryGetValue(identifiers[i], out item))
               {
                  subset.Add(item);
               }
            }
         }
         
         return subset.ToArray();
      }

      /// <summary>
      /// Compares only the text after the last dot on both sides: for the suffix "x.win" or "win",
      /// an item "game.ach.win" matches. The first match in list order is returned, and a suffix
      /// ending in a dot yields null.
      /// </summary>
      public T FindBySuffix(string suffix)
      {
         if (string.IsNullOrEmpty(suffix)) { return default(T); }

         int dotIndex = suffix.LastIndexOf('.');
         if (dotIndex >= 0) { suffix = suffix.Substring(dotIndex + 1); }
         if (string.IsNullOrEmpty(suffix)) { return default(T); }

         for (int i = 0; i < _list.Count; ++i)
         {
            string identifier = _list[i].Identifier;
            dotIndex = identifier.LastIndexOf('.');
            if (dotIndex >= 0) { identifier = identifier.Substring(dotIndex + 1); }

            if (identifier == suffix)
            {
               return _list[i];
            }
         }

         return default(T);
      }

      public void Add(T item)
      {
         if (ReadOnly) { throw new NotSupportedException("Failed to add item. Collection is read-only."); }
         if (item == null) { throw new NullReferenceException("Failed to add item. Argument is null."); }
         // A null identifier makes ContainsKey throw ArgumentNullException here, before either
         // store is touched.
         if (Contains(item.Identifier)) { throw new InvalidOperationException("Failed to add item '" + item.Identifier + "'. It's already exists in the collection."); }
         _dictionary.Add(item.Identifier, item);
         _list.Add(item);
      }

      public bool Remove(T item)
      {
         if (ReadOnly) { throw new NotSupportedException("Failed to add item. Collection is read-only."); }
         if (item == null) { throw new NullReferenceException("Failed to remove item. Argument is null."); }

         // Removes the stored item whose identifier matches, which need not be the same object
         // that was passed in.
         int index = IndexOf(item);
         if (index < 0)
         {
            return false;
         }

         string identifier = _list[index].Identifier;
         _list.RemoveAt(index);
         _dictionary.Remove(identifier);
         return true;
      }

      public bool Remove(string identifier)
      {
         if (ReadOnly) { throw new NotSupportedException("Failed to add item. Collection is read-only."); }

         int index = IndexOf(identifier);
         if (index < 0)
         {
            return false;
         }

         _list.RemoveAt(index);
         _dictionary.Remove(identifier);
         return true;
      }

      public void RemoveAt(int index)
      {
         if (ReadOnly) { throw new NotSupportedException("Failed to add item. Collection is read-only."); }

         // An out-of-range index throws on this list read before anything is removed, so both
         // stores stay in step.
         string identifier = _list[index].Identifier;
         _list.RemoveAt(index);
         _dictionary.Remove(identifier);
      }

      public void Clear()
      {
         if (ReadOnly) { throw new NotSupportedException("Failed to add item. Collection is read-only."); }
         _list.Clear();
         _dictionary.Clear();
      }

      public T this[int index]
      {
         get { return _list[index]; }
      }

      public T this[string identifier]
      {
         get { return _dictionary[identifier]; }
      }

      public T[] ToArray() { return _list.ToArray(); }

      #region IEnumerable<T>
      /// <summary>
      /// Enumerates the list, so items come in insertion order, and changing the collection during
      /// enumeration throws.
      /// </summary>
      public IEnumerator<T> GetEnumerator()
      {
         return _list.GetEnumerator();
      }
      #endregion

      #region IEnumerable
      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }
      #endregion
   }
}
