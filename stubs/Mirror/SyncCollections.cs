// Stand-in for Mirror (networking library): SyncList and SyncDictionary, plain collections that raise Callback on each change.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    public class SyncList<T> : IList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }
        public event Action<Operation, int, T, T> Callback;
        readonly List<T> items = new List<T>();

        public int Count => items.Count;
        /// <summary>
        /// Writes are always allowed and Callback fires at once on the changing side; nothing is
        /// recorded for sending, unlike Mirror, which queues each change for clients and throws
        /// when a read-only copy is changed.
        /// </summary>
        public bool IsReadOnly => false;
        public T this[int index]
        {
            get => items[index];
            set { T old = items[index]; items[index] = value; Callback?.Invoke(Operation.OP_SET, index, old, value); }
        }
        public void Add(T item) { items.Add(item); Callback?.Invoke(Operation.OP_ADD, items.Count - 1, default, item); }
        public void Insert(int index, T item) { items.Insert(index, item); Callback?.Invoke(Operation.OP_INSERT, index, default, item); }
        public void RemoveAt(int index) { T old = items[index]; items.RemoveAt(index); Callback?.Invoke(Operation.OP_REMOVEAT, index, old, default); }
        public bool Remove(T item) { int i = items.IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
        public void Clear() { items.Clear(); Callback?.Invoke(Operation.OP_CLEAR, 0, default, default); }
        public int IndexOf(T item) => items.IndexOf(item);
        public bool Contains(T item) => items.Contains(item);
        public void CopyTo(T[] array, int index) => items.CopyTo(array, index);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>
    /// Unlike Mirror's class, this one does not implement IDictionary, so only the members shown
    /// here exist.
    /// </summary>
    public class SyncIDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_REMOVE, OP_SET }
        public event Action<Operation, TKey, TValue> Callback;
        protected readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public int Count => items.Count;
        public TValue this[TKey key]
        {
            get => items[key];
            set { var op = items.ContainsKey(key) ? Operation.OP_SET : Operation.OP_ADD; items[key] = value; Callback?.Invoke(op, key, value); }
        }
        public void Add(TKey key, TValue value) { items.Add(key, value); Callback?.Invoke(Operation.OP_ADD, key, value); }
        public bool Remove(TKey key) { if (!items.TryGetValue(key, out var old)) return false; items.Remove(key); Callback?.Invoke(Operation.OP_REMOVE, key, old); return true; }
        public void Clear() { items.Clear(); Callback?.Invoke(Operation.OP_CLEAR, default, default); }
        public bool ContainsKey(TKey key) => items.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class SyncDictionary<TKey, TValue> : SyncIDictionary<TKey, TValue> { }
}
