// Stand-in for UniRx: ReactiveCollection and ReactiveDictionary, as plain containers.
using System;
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

    [Serializable]
    public class ReactiveDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>Copies the pairs into a new dictionary.</summary>
        public ReactiveDictionary(Dictionary<TKey, TValue> dictionary) : base(dictionary) { }
    }
}
