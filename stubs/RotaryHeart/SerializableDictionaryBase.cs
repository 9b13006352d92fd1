// Stand-in for RotaryHeart's Serializable Dictionary: a dictionary kept as serialized key and value lists, so Instantiate copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RotaryHeart.Lib.SerializableDictionary
{
    /// <summary>
    /// The entries live only in the two lists (same index, same entry), in the order they were added.
    /// </summary>
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : IDictionary<TKey, TValue>
    {
        [SerializeField] private List<TKey> keys = new List<TKey>();
        [SerializeField] private List<TValue> values = new List<TValue>();

        private int IndexOf(TKey key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
            for (int i = 0; i < keys.Count; i++)
            {
                if (comparer.Equals(keys[i], key))
                    return i;
            }
            return -1;
        }

        public TValue this[TKey key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0)
                    throw new KeyNotFoundException("The key " + key + " is not in the dictionary.");
                return values[i];
            }
            set
            {
                int i = IndexOf(key);
                if (i < 0)
                {
                    keys.Add(key);
                    values.Add(value);
                }
                else
                {
                    values[i] = value;
                }
            }
        }

        public ICollection<TKey> Keys { get { return keys.ToList(); } }
        public ICollection<TValue> Values { get { return values.ToList(); } }
        public int Count { get { return keys.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0)
                throw new ArgumentException("An item with the same key has already been added. Key: " + key);
            keys.Add(key);
            values.Add(value);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool ContainsKey(TKey key)
        {
            return IndexOf(key) >= 0;
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            int i = IndexOf(item.Key);
            return i >= 0 && EqualityComparer<TValue>.Default.Equals(values[i], item.Value);
        }

        public bool Remove(TKey key)
        {
            int i = IndexOf(key);
            if (i < 0)
                return false;
            keys.RemoveAt(i);
            values.RemoveAt(i);
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Contains(item) && Remove(item.Key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            int i = IndexOf(key);
            value = i >= 0 ? values[i] : default(TValue);
            return i >= 0;
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            for (int i = 0; i < keys.Count; i++)
                array[arrayIndex + i] = new KeyValuePair<TKey, TValue>(keys[i], values[i]);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (int i = 0; i < keys.Count; i++)
                yield return new KeyValuePair<TKey, TValue>(keys[i], values[i]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
