using System;
using System.Collections;

namespace GrapeCity.Win.Calendar.Win
{
    /// <summary>
    /// Base of the calendar's list collections (SelectionCollection): an IList over an ArrayList (Container) whose list
    /// operations subclasses override to convert and check items and raise their own events. Written from that subclass.
    /// </summary>
    [Serializable]
    public abstract class BaseCollection : IList
    {
        private readonly ArrayList _container = new ArrayList();

        /// <summary>The items as stored.</summary>
        protected internal ArrayList Container
        {
            get { return _container; }
        }

        public int Count
        {
            get { return _container.Count; }
        }

        public virtual object this[int index]
        {
            get { return _container[index]; }
            set { _container[index] = value; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _container.SyncRoot; }
        }

        public virtual int Add(object value)
        {
            return _container.Add(value);
        }

        public virtual void Insert(int index, object value)
        {
            _container.Insert(index, value);
        }

        public virtual void Remove(object value)
        {
            _container.Remove(value);
        }

        public virtual void RemoveAt(int index)
        {
            _container.RemoveAt(index);
        }

        public virtual void Clear()
        {
            _container.Clear();
        }

        public virtual bool Contains(object value)
        {
            return _container.Contains(value);
        }

        public virtual int IndexOf(object value)
        {
            return _container.IndexOf(value);
        }

        public virtual void CopyTo(Array array)
        {
            _container.CopyTo(array);
        }

        public virtual void CopyTo(Array array, int index)
        {
            _container.CopyTo(array, index);
        }

        public virtual void CopyTo(int index, Array array, int arrayIndex, int count)
        {
            _container.CopyTo(index, array, arrayIndex, count);
        }

        public virtual IEnumerator GetEnumerator()
        {
            return _container.GetEnumerator();
        }
    }
}
