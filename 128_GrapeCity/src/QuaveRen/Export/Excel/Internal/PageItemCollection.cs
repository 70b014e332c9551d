/*
 * Keeps the layout items of one cell area and caches the tallest height and widest width among
 * them. Add and Remove mark the cache dirty, and the two size properties recompute it on their
 * next read, skipping background-color items. The collection also remembers the last item added,
 * so Remove can take that entry from the end.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal class PageItemCollection : Collection<LayoutItem>
    {
        private LayoutItem lastPageItemAdded = null;
        /// <summary>
        /// One flag covers both cached sizes. It starts dirty so that the first read computes them.
        /// </summary>
        private bool isTallestPageItemHeightDirty = true;
        private float tallestPageItemHeight = 0F;
        private float widestPageItemWidth = 0F;

        /// <summary>
        /// When the item is the last one added and is still at the end of the list, the final entry
        /// is removed by position; otherwise the item itself is removed.
        /// </summary>
        public void Remove(LayoutItem pi)
        {
            // we eliminate the last thing we added from the list of 
            // things to consider for tallestPageItemHeight
            if (pi == this.LastPageItemAdded)
            {
                this.lastPageItemAdded = null;
                // This matters with duplicates. For [A, B, A] where A was added last, the entry at
                // index 2 goes, while Items.Remove would take index 0.
                if (this.Items.Count > 0 && this.Items[this.Items.Count-1] == pi)
                    this.Items.RemoveAt(this.Items.Count-1);
                else
                    this.Items.Remove(pi);
            }
            else
                this.Items.Remove(pi);

            this.isTallestPageItemHeightDirty = true;
        }

        /// <summary>
        /// Hides rather than overrides the base member, as the indexer, Count and GetEnumerator
        /// here also do. Calls through a Collection&lt;LayoutItem&gt; or IList reference reach the
        /// base versions and skip the last-added and dirty bookkeeping.
        /// </summary>
        public new int Add(LayoutItem value)
        {
            this.Items.Add(value);
            this.lastPageItemAdded = value;
            this.isTallestPageItemHeightDirty = true;
            return this.Items.Count - 1;
        }

        /// <summary>
        /// Getter only, so assigning through the indexer on this type does not compile.
        /// </summary>
        public new LayoutItem this[int index]
        {
            get
            {
                return this.Items[index];
            }
        }

        public int Count
        {
            get
            {
                return this.Items.Count;
            }
        }

        public new  System.Collections.IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        public void Sort(IComparer<LayoutItem> comparer)
        {
            ((List<LayoutItem>) this.Items).Sort(comparer);
        }

        public LayoutItem LastPageItemAdded
        {
            get
            {
                return this.lastPageItemAdded;
            }
        }

        public float WidestPageItemWidth
        {
            get
            {
                if (this.isTallestPageItemHeightDirty)
                    this.CalculateSizes();

                return this.widestPageItemWidth;
            }
        }

        public float TallestPageItemHeight
        {
            get
            {
                if (this.isTallestPageItemHeightDirty)
                    this.CalculateSizes();

                return this.tallestPageItemHeight;
            }
        }

        private void CalculateSizes()
        {
            float tmpTallestHeight = 0;
            float tmpWidestWidth = 0;

            for (int i = 0; i < this.Items.Count; i++)
            {
                LayoutItem pi = this.Items[i];
                // Background-color items are left out of both maxima. An empty collection, or one
                // holding only such items, gives 0 for both.
                if(!pi.IsBackColor)
                {
                    tmpTallestHeight = Math.Max(tmpTallestHeight, pi.Bounds.Height);
                    tmpWidestWidth = Math.Max(tmpWidestWidth, pi.Bounds.Width);
                }
            }

            this.widestPageItemWidth = tmpWidestWidth;
            this.tallestPageItemHeight = tmpTallestHeight;
            this.isTallestPageItemHeightDirty = false;
        }
    }
}
