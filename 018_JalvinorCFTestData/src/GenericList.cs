/*
 * A list of test-data records kept in insertion order and looked up by each record's Key. Adding a
 * record marks it read-only, so the fields its key is built from cannot change while it is listed;
 * adding a record whose key is already listed replaces the listed one in its place. One key can be
 * marked active.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class GenericList<T> : IEnumerable<T> where T : TestDataBase
    {
        protected Dictionary<string, T> mItems = new Dictionary<string, T>();
        private List<string> mKeys = new List<string>();
        private string msKeyFormat = string.Empty;
        private string msActiveItemKey = string.Empty;

        public GenericList()
        {
        }

        public GenericList(string keyFormat)
        {
            msKeyFormat = keyFormat;
        }

        /// <summary>
        /// Lists the same records as src, in its order, with its active key.
        /// </summary>
        public GenericList(GenericList<T> src)
        {
            msKeyFormat = src.msKeyFormat;
            foreach (T item in src)
                Add(item);
            msActiveItemKey = src.msActiveItemKey;
        }

        public int Count { get { return mKeys.Count; } }

        public T this[int index] { get { return mItems[mKeys[index]]; } }

        public T this[string key] { get { return mItems[key]; } }

        /// <summary>
        /// A copy of the keys in list order, so the list can change while the copy is walked.
        /// </summary>
        public List<string> Keys { get { return new List<string>(mKeys); } }

        public string ActiveItemKey
        {
            get { return msActiveItemKey; }
            set { msActiveItemKey = value; }
        }

        /// <summary>
        /// Null when no key is active or the active key is not listed.
        /// </summary>
        public T ActiveItem
        {
            get { return GetItem(msActiveItemKey); }
        }

        public virtual void Add(T item)
        {
            string key = item.Key;
            if (!mItems.ContainsKey(key))
                mKeys.Add(key);
            mItems[key] = item;
            item.IsReadOnly = true;
            // The first record added to a list with no active key becomes the active one, which
            // Route.ActiveCable and JobClass.ActiveRoute rely on after loading.
            if (string.IsNullOrEmpty(msActiveItemKey))
                msActiveItemKey = key;
        }

        public bool Contains(T item)
        {
            return item != null && mItems.ContainsKey(item.Key);
        }

        public bool ContainsKey(string key)
        {
            return key != null && mItems.ContainsKey(key);
        }

        public T GetItem(string key)
        {
            T item;
            if (key != null && mItems.TryGetValue(key, out item))
                return item;
            return null;
        }

        /// <summary>
        /// Removes the listed record itself, found by reference, so a record whose key fields were
        /// changed while listed is still found; null is ignored.
        /// </summary>
        public void Remove(T item)
        {
            if (item == null)
                return;
            foreach (KeyValuePair<string, T> kvp in mItems)
            {
                if (ReferenceEquals(kvp.Value, item))
                {
                    RemoveByKey(kvp.Key);
                    return;
                }
            }
        }

        public void RemoveByKey(string key)
        {
            if (key != null && mItems.Remove(key))
                mKeys.Remove(key);
            // Removing the active record leaves none active, so the next one added takes its place
            // (the editors replace a renamed cable or route that way).
            if (key == msActiveItemKey)
                msActiveItemKey = string.Empty;
        }

        public void Clear()
        {
            mItems.Clear();
            mKeys.Clear();
            msActiveItemKey = string.Empty;
        }

        public IEnumerator<T> GetEnumerator()
        {
            T item;
            foreach (string key in Keys)
                if (mItems.TryGetValue(key, out item))
                    yield return item;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
