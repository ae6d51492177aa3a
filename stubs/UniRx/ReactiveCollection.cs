// Stand-in for UniRx: ReactiveCollection and ReactiveDictionary, as plain containers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx
{
    [Serializable]
    public class ReactiveCollection<T> : Collection<T>
    {
        public ReactiveCollection() { }
        /// <summary>Copies the items into a new list, which can grow.</summary>
        public ReactiveCollection(IEnumerable<T> items) : base(new List<T>(items)) { }
    }

    /// <summary>Wraps the dictionary given to it.</summary>
    [Serializable]
    public class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        readonly Dictionary<TKey, TValue> inner;

        public ReactiveDictionary() : this(new Dictionary<TKey, TValue>()) { }
        public ReactiveDictionary(Dictionary<TKey, TValue> dictionary) => inner = dictionary;

        ICollection<KeyValuePair<TKey, TValue>> Pairs => inner;

        public TValue this[TKey key] { get => inner[key]; set => inner[key] = value; }
        public ICollection<TKey> Keys => inner.Keys;
        public ICollection<TValue> Values => inner.Values;
        public int Count => inner.Count;
        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value) => inner.Add(key, value);
        public bool Remove(TKey key) => inner.Remove(key);
        public void Clear() => inner.Clear();
        public bool ContainsKey(TKey key) => inner.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => inner.TryGetValue(key, out value);
        public void Add(KeyValuePair<TKey, TValue> item) => Pairs.Add(item);
        public bool Contains(KeyValuePair<TKey, TValue> item) => Pairs.Contains(item);
        public bool Remove(KeyValuePair<TKey, TValue> item) => Pairs.Remove(item);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index) => Pairs.CopyTo(array, index);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
