/*
 * A typed, mutable list of ExpressionInfo built on CollectionBase that also implements
 * IList<ExpressionInfo> and reports changes through the ItemAdded and ItemRemoved events. Each
 * mutation in this class goes through the protected List wrapper, so CollectionBase calls
 * OnValidate before an insert or set and the On*Complete hooks afterwards, and those hooks raise
 * the events. Replacing an item reports the old value as removed and the new value as added at the
 * same index. Clearing takes a snapshot of the items before the list empties, then reports each
 * one as removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public sealed class ExpressionInfoCollection : CollectionBase, IList<ExpressionInfo>
    {
        /// <summary>
        /// Holds the ItemAdded handlers; the event accessors swap it without locking and
        /// OnItemAdded invokes it.
        /// </summary>
        private ExpressionInfoCollectionEventHandler _onItemAdded;
        private ExpressionInfoCollectionEventHandler _onItemRemoved;

        public ExpressionInfoCollection()
        {

        }

        public int Add(ExpressionInfo value)
        {
            // Goes through List rather than InnerList so that OnValidate runs and OnInsertComplete
            // raises ItemAdded with the index the item landed at.
            return List.Add(value);
        }

        public bool Contains(ExpressionInfo item)
        {
            return List.Contains(item);
        }

        public void CopyTo(ExpressionInfo[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public bool Remove(ExpressionInfo item)
        {
            // CollectionBase throws ArgumentException when the item is absent or fails OnValidate
            // (null included), and this catch turns that into false; on success ItemRemoved has
            // already fired.
            try
            {
                List.Remove(item);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public ExpressionInfo this[int index]
        {
            get
            {
                return (ExpressionInfo)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Also rejects null, because "null is ExpressionInfo" is false, so Add, Insert and the
        /// indexer all throw ArgumentException for null.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (!(value is ExpressionInfo))
                throw new ArgumentException("value must be of type " + typeof(ExpressionInfo).FullName);
        }

        /// <summary>
        /// Adds items one at a time through List, so each one raises its own ItemAdded; a null
        /// argument throws from the foreach.
        /// </summary>
        public void AddRange(ExpressionInfoCollection expressions)
        {
            foreach (ExpressionInfo expressionInfo in expressions)
            {
                List.Add(expressionInfo);
            }
        }

        public int IndexOf(ExpressionInfo item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, ExpressionInfo value)
        {
            List.Insert(index, value);
        }

        public ExpressionInfo[] ToArray()
        {
            // Copies from InnerList, so no validation or event hooks run.
            return (ExpressionInfo[])InnerList.ToArray(typeof(ExpressionInfo));
        }

        public event ExpressionInfoCollectionEventHandler ItemAdded
        {
            add
            {
                ExpressionInfoCollectionEventHandler prev;
                ExpressionInfoCollectionEventHandler next;
                // Compare-and-swap loop: it rebuilds the combined delegate from the value it read
                // and stores it only if the field still holds that value, retrying otherwise, so
                // two concurrent subscriptions cannot overwrite each other.
                do
                {
                    prev = _onItemAdded;
                    next = (ExpressionInfoCollectionEventHandler)Delegate.Combine(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this._onItemAdded, next, prev) != prev);
            }
            remove
            {
                ExpressionInfoCollectionEventHandler prev;
                ExpressionInfoCollectionEventHandler next;
                do
                {
                    prev = _onItemAdded;
                    next = (ExpressionInfoCollectionEventHandler)Delegate.Remove(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this._onItemAdded, next, prev) != prev);
            }
        }
        public event ExpressionInfoCollectionEventHandler ItemRemoved
        {
            add
            {
                ExpressionInfoCollectionEventHandler prev;
                ExpressionInfoCollectionEventHandler next;
                do
                {
                    prev = _onItemRemoved;
                    next = (ExpressionInfoCollectionEventHandler)Delegate.Combine(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this._onItemRemoved, next, prev) != prev);
            }
            remove
            {
                ExpressionInfoCollectionEventHandler prev;
                ExpressionInfoCollectionEventHandler next;
                do
                {
                    prev = _onItemRemoved;
                    next = (ExpressionInfoCollectionEventHandler)Delegate.Remove(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this._onItemRemoved, next, prev) != prev);
            }
        }
        /// <summary>
        /// Raises ItemAdded only when at least one handler is attached; the arguments carry the
        /// index and the item.
        /// </summary>
        private void OnItemAdded(int index, ExpressionInfo value)
        {
            if (_onItemAdded != null)
            {
                _onItemAdded(this, new ExpressionInfoCollectionEventArgs(index, value));
            }
        }
        private void OnItemRemoved(int index, ExpressionInfo value)
        {
            if (_onItemRemoved != null)
            {
                _onItemRemoved(this, new ExpressionInfoCollectionEventArgs(index, value));
            }
        }
        /// <summary>
        /// CollectionBase calls this after an Add or Insert has stored the item, so handlers
        /// already see it in the list.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            OnItemAdded(index, (ExpressionInfo)value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            OnItemRemoved(index, (ExpressionInfo)value);
        }

        /// <summary>
        /// For example, setting this[2] from a to b raises ItemRemoved(2, a) and then ItemAdded(2,
        /// b).
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            OnItemRemoved(index, (ExpressionInfo)oldValue);
            OnItemAdded(index, (ExpressionInfo)newValue);
        }

        /// <summary>
        /// Lives only between OnClear and OnClearComplete, so it is excluded from serialization.
        /// </summary>
        [NonSerialized]
        private ExpressionInfo[] _clearedItems;

        protected override void OnClear()
        {
            base.OnClear();
            // The snapshot has to be taken here, because by the time OnClearComplete runs the
            // inner list is already empty.
            _clearedItems = ToArray();
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            ExpressionInfo[] cleared = _clearedItems;
            _clearedItems = null;
            if (cleared == null)
                return;
            // The indexes are the positions each item held before the clear; three items are
            // reported as removed at 0, 1 and 2.
            for (int i = 0; i < cleared.Length; i++)
                OnItemRemoved(i, cleared[i]);
        }
        #region IList<ExpressionInfo> Members

        /// <summary>
        /// Explicit implementation because ICollection&lt;T&gt;.Add returns void; it still goes
        /// through List, so validation and ItemAdded apply.
        /// </summary>
        void ICollection<ExpressionInfo>.Add(ExpressionInfo item)
        {
            List.Add(item);
        }

        #endregion
        #region IEnumerable<ExpressionInfo> Members

        /// <summary>
        /// Hides CollectionBase's non-generic enumerator. OnValidate admits only non-null
        /// ExpressionInfo values, so OfType yields every stored item in list order.
        /// </summary>
        public new IEnumerator<ExpressionInfo> GetEnumerator()
        {
            return List.OfType<ExpressionInfo>().GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Payload for both collection events: the affected item and its index at the time of the
    /// change.
    /// </summary>
    public sealed class ExpressionInfoCollectionEventArgs : EventArgs
    {
        readonly ExpressionInfo _value;
        readonly int _index;

        public ExpressionInfoCollectionEventArgs(int index, ExpressionInfo value)
        {
            _value = value;
            _index = index;
        }

        public ExpressionInfo Value { get { return _value; } }
        public int Index { get { return _index; } }

    }
}
