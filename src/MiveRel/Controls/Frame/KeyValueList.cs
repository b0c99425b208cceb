/*
 * A dictionary that also keeps a list of its keys, so Keys and Values enumerate in insertion
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace MiveRel.Controls
{
    /// <summary>
    /// 按加入顺序保存的键值表（Values 最后一个是最近加入的）
    /// </summary>
    public class KeyValueList<TKey, TValue>
    {
        readonly List<TKey> keys = new List<TKey>();
        readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        public int Count { get { return keys.Count; } }

        public IEnumerable<TKey> Keys { get { return keys; } }

        /// <summary>
        /// Lazy: each key is looked up again on every enumeration, in list order.
        /// </summary>
        public IEnumerable<TValue> Values { get { return keys.Select(k => values[k]); } }

        public TValue this[TKey Key] { get { return values[Key]; } }

        public bool ContainsKey(TKey Key)
        {
            return values.ContainsKey(Key);
        }

        public void Add(TKey Key, TValue Value)
        {
            // The dictionary add runs first so a duplicate key throws before the list changes,
            // which keeps both collections in step.
            values.Add(Key, Value);
            keys.Add(Key);
        }

        public void Remove(TKey Key)
        {
            if (values.Remove(Key)) keys.Remove(Key);
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }
    }
}
