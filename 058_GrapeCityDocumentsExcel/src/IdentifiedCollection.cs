/*
 * Maps items of type T to integer ids in both directions, and assigns each new item the next value
 * of a counter that never goes back. Add returns the existing id for an item already present,
 * RemoveAt drops a single id, and RemoveUnmatched keeps only the ids accepted by at least one rule
 * in Rules. Clone copies both maps and the counter, and rebuilds each rule for the clone. For
 * example, Add(a) gives 0, Add(b) gives 1, Add(a) gives 0 again, and after RemoveAt(0), Add(c)
 * gives 2, so ids are never reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class IdentifiedCollection<T>
    {
        private int nextId;

        private Dictionary<int, T> itemsById;

        private Dictionary<T, int> idsByItem;

        private readonly Workbook2 context;

        public Workbook2 Context {
            get { return context; }
        }

        public IList<IIndexPredicate> Rules {
            get { return rules; }
        }

        public virtual Dictionary<int, T> ItemsById {
            get
            {
                // Both dictionaries are created together here, so any code that touches idsByItem
                // must read ItemsById first.
                if (itemsById == null)
                {
                    itemsById = new Dictionary<int, T>();
                    idsByItem = new Dictionary<T, int>();
                }
                return itemsById;
            }
        }

        private List<IIndexPredicate> rules = new List<IIndexPredicate>();

        public IdentifiedCollection(Workbook2 context)
        {
            this.context = context;
        }

        public T GetItem(int id)
        {
            // An unknown id throws KeyNotFoundException from the dictionary.
            return this.ItemsById[id];
        }

        public virtual int Add(T item)
        {
            int n;

            // Reading ItemsById in the condition initializes idsByItem before it is used.
            // Duplicates are detected with T's own equality and hash code.
            if(null != ItemsById && idsByItem.TryGetValue(item,out n))
            {
                return n;
            }

            this.ItemsById.Add(nextId, item);
            idsByItem.Add(item, nextId);
            return nextId++;
        }

        public virtual void RemoveAt(int id)
        {
            T result;
            // An id that is not present is ignored.
            if (this.ItemsById.TryGetValue(id, out result))
            {
                this.ItemsById.Remove(id);
                this.idsByItem.Remove(result);
            }
        }

        public void RemoveUnmatched()
        {
            List<int> objList = new List<int>();
            foreach (int key in this.ItemsById.Keys)
            {
                foreach (IIndexPredicate listItem in this.rules)
                {
                    // An id is kept once any rule matches it. With no rules at all, every item is
                    // removed.
                    if (listItem.IsMatch(key))
                    {
                        objList.Add(key);
                        break;
                    }
                }
            }
            // The keys are copied into a new list first, because removing from a Dictionary while
            // enumerating it throws.
            foreach (int key in new List<int>(this.ItemsById.Keys))
            {
                if (!objList.Contains(key))
                {
                    this.idsByItem.Remove(this.ItemsById[key]);
                    this.ItemsById.Remove(key);
                }
            }
        }

        public IdentifiedCollection<T> Clone()
        {
            IdentifiedCollection<T> clone = new IdentifiedCollection<T>(context);
            // The counter is copied so that ids added to the clone never collide with ids that
            // already exist.
            clone.nextId = this.nextId;
            if (this.itemsById != null)
            {
                clone.itemsById = new Dictionary<int, T>();
                clone.idsByItem = new Dictionary<T, int>();
                foreach (KeyValuePair<int, T> keyValuePair in this.itemsById)
                {
                    // Only the maps are new, and the items themselves are shared with the original
                    // collection.
                    clone.itemsById.Add(keyValuePair.Key, keyValuePair.Value);
                    clone.idsByItem[keyValuePair.Value] = keyValuePair.Key;
                }
            }
            List<IIndexPredicate> objList = new List<IIndexPredicate>();
            foreach (IIndexPredicate listItem in this.rules)
            {
                // Every rule is expected to be a CellStore<T>. CloneFor rebinds it to the clone,
                // and any other rule type leaves store null.
                CellStore<T> store = listItem as CellStore<T>;
                objList.Add((IIndexPredicate)store.CloneFor(clone));
            }
            clone.rules = objList;
            return clone;
        }
    }
}
