using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a collection of ReportItem.
    /// </summary>
    public partial class ReportItemCollection
    {
        /// <summary>
        /// The backing list. Every mutator that should notify subscribers goes through the methods
        /// that raise ItemAdded or ItemRemoved.
        /// </summary>
        private readonly List<ReportItem> _list = new List<ReportItem>();

        /// <summary>
        /// Creates a new instance of an empty <see cref="ReportItemCollection"/>.
        /// </summary>
        public ReportItemCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ReportItemCollection"/> class with items provided.
        /// </summary>
        /// <param name="items">The items that the report item collection should include.</param>
        public ReportItemCollection(IEnumerable<ReportItem> items)
        {
            // Seeds the list without raising ItemAdded. A null sequence throws
            // ArgumentNullException from List.AddRange.
            _list.AddRange(items);
        }

        /// <summary>
        /// Gets or sets the report item at the specified zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index of the report item within the collection.</param>
        public ReportItem this[int index]
        {
            get { return _list[index]; }
            set
            {
                // A replacement is reported to subscribers as a removal of the old item followed
                // by an add at the same index.
                ReportItem oldItem = _list[index];
                _list[index] = value;
                OnItemRemoved(new ReportItemCollectionEventArgs(index, oldItem));
                OnItemAdded(new ReportItemCollectionEventArgs(index, value));
            }
        }

        private ReportItemCollectionEventHandler _itemAdded;
        private ReportItemCollectionEventHandler _itemRemoved;

        /// <summary>
        /// Occurs when <see cref="ReportItem"/> component is added.
        /// </summary>
        public event ReportItemCollectionEventHandler ItemAdded
        {
            // Explicit accessors over a private delegate field, so OnItemAdded and OnItemRemoved
            // can invoke the handlers directly.
            add { _itemAdded += value; }
            remove { _itemAdded -= value; }
        }

        /// <summary>
        /// Occurs when <see cref="ReportItem"/> component is removed.
        /// </summary>
        public event ReportItemCollectionEventHandler ItemRemoved
        {
            add { _itemRemoved += value; }
            remove { _itemRemoved -= value; }
        }

        /// <summary>
        /// Gets the number of elements contained in the ReportItem. <see cref="ReportItemCollection"/> .
        /// </summary>
        /// <returns>
        /// The number of elements contained in the <see cref="ReportItemCollection"/> .
        /// </returns>
        public int Count => _list.Count;

        /// <summary>
        /// Copies the elements of the collection in a new array of <see cref="ReportItem"/> elements.
        /// </summary>
        /// <returns>
        /// An array that contains the copies of the elements.
        /// </returns>
        public ReportItem[] ToArray() => _list.ToArray();

        /// <summary>
        /// Gets the report item with the specified name. <br/>
        /// The search is case-sensitive.
        /// </summary>
        ///
        /// <returns>
        /// The ReportItem object.
        /// </returns>
        /// <param name="name">The name of the report item to be retrieved.</param>
        public ReportItem this[string name]
        {
            get
            {
                foreach (ReportItem ri in _list)
                {
                    // Case-sensitive comparison in the invariant culture. The first match wins,
                    // and null is returned when nothing matches. Item names are never null, so a
                    // null name never matches.
                    if (string.Compare(name, ri.Name, false, CultureInfo.InvariantCulture) == 0)
                    {
                        return ri;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// List.Sort is not stable, so items the comparer treats as equal may change order. No
        /// events are raised.
        /// </summary>
        internal void Sort(IComparer<ReportItem> comparer) => _list.Sort(comparer);
    }

    /// <summary>
    /// Provides data for <see cref="ReportItemCollection.ItemAdded"/> event.
    /// </summary>
    public class ReportItemCollectionEventArgs : EventArgs
    {
        private readonly ReportItem _value;
        private readonly int _index;

        /// <summary>
        /// Creates a new instance of the <see cref="ReportItemCollectionEventArgs"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public ReportItemCollectionEventArgs(int index, ReportItem value)
        {
            _value = value;
            // Index is the position at the moment the event is raised. For removals it is the
            // position the item had before it was taken out.
            _index = index;
        }

        /// <summary>
        /// Gets the <see cref="ReportItem"/> component being changed.
        /// </summary>
        public ReportItem Value => _value;

        /// <summary>
        /// Gets the zero-based index from which the report item is being added.
        /// </summary>
        public int Index => _index;
    }
}
