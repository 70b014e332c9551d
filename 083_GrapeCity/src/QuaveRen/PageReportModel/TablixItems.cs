using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a collection of <see cref="ReportComponent"/> objects.
    /// </summary>
    public sealed class TablixItems<T> : Collection<T> where T : ReportComponent
    {
        private readonly IReportComponentContainer _parent;

        internal TablixItems(IReportComponentContainer parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// Enforces referential integrity between the parent container and the 
        /// <see cref="GrapeCity.QuaveRen.PageReportModel.ReportComponent"/> objects in the collection.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            // The base insert runs first, so an index that it rejects leaves the item's parent
            // unchanged.
            base.InsertItem(index, item);
            item.Parent = _parent;
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            // The replaced item keeps its parent link; only the new item is pointed at this
            // container.
            item.Parent = _parent;
        }

        protected override void RemoveItem(int index)
        {
            // An out-of-range index skips the unlink and is left to the base call to reject.
            if (index >= 0 && index < this.Count)
            {
                var component = this[index];
                component.Parent = null;
            }
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Every item is unlinked before the list is emptied, because afterwards they can no
            // longer be reached.
            foreach (var component in this)
                component.Parent = null;
            base.ClearItems();
        }

        /// <summary>
        /// Copies the items to a new array.
        /// </summary>
        public T[] ToArray()
        {
            // Returns a fresh array, so changing it does not alter the collection.
            return Items.ToArray();
        }
    }
}
