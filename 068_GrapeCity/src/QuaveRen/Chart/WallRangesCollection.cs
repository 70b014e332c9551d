using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Represents a collection of <see cref="WallRange"/> objects, which are present on a <see cref="Graph"/>.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(StdCollectionTypeConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class WallRangesCollection : CollectionBase, IGraphItem, ICloneable
    {
        /// <summary>
        /// Deep-copies the collection. Each range is cloned and re-parented to the new collection
        /// through OnInsert.
        /// </summary>
        public object Clone()
        {
            var wallRanges = new WallRangesCollection();

            foreach (WallRange wallRange in this)
            {
                wallRanges.Add((WallRange) wallRange.Clone());
            }

            return wallRanges;
        }

        [NonSerialized]
        internal IGraphItem parentItem;

        /// <summary>
        /// A value indicating whether item is attachable to a parent (can have a parent).
        /// </summary>
        bool IGraphItem.IsAttachable
        {
            get { return isAttachable; }
            set { isAttachable = value; }
        }
        private bool isAttachable = true;

        IGraphItem IGraphItem.Parent { get { return parentItem; } }

        /// <summary>
        /// When attaching is disabled, the call is ignored and neither the parent nor the dirty
        /// state changes.
        /// </summary>
        void IGraphItem.AttachParent(IGraphItem item)
        {
            if (!isAttachable) return;
            // Attaching marks the collection dirty, which passes the change up to the new parent.
            parentItem = item;
            ((IGraphItem)this).IsDirty = true;
        }

        bool IGraphItem.IsDirty
        {
            get
            {
                // The collection keeps no dirty state of its own. Reporting true means callers
                // never skip it, and each range decides for itself through its own cache.
                return true; // it is never changed in code, controls components inside of it
            }
            set
            {
                // Only a set to true is passed upward. Clearing the flag here has no effect, and
                // without a parent the call does nothing.
                if (value && parentItem != null) // container cannot handle dirty state, controls components inside of it
                    parentItem.IsDirty = true;
            }
        }

        /// <summary>
        /// This constructor is internal, so collections are only created within the library, for
        /// example by Clone.
        /// </summary>
        internal WallRangesCollection()
        {
        }

        #region IList Members

        /// <summary>
        /// Gets the number of <see cref="WallRange"/> objects in the <see cref="WallRangesCollection"/>.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return base.Count;
            }
        }

        /// <summary>
        /// Gets or sets the capacity of <see cref="WallRangesCollection"/>. This property
        /// is used when serializing the collection.
        /// </summary>
        [Browsable(false)]
        public int Capacity
        {
            get
            {
                return base.Capacity;
            }
            set
            {
                base.Capacity = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="WallRange"/> object located at the specified index.
        /// </summary>
        public WallRange this[int index]
        {
            get
            {
                return (WallRange)List[index];
            }
            // The setter re-parents the new range. The replaced range keeps its old parent link.
            set
            {
                List[index] = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// Gets the <see cref="WallRange"/> object by name.
        /// </summary>
        /// <param name="wallRangeName">Name of the wall range.</param>
        /// <returns>A <see cref="WallRange"/> object.</returns>
        public WallRange this[string wallRangeName]
        {
            // Lookup is linear and returns the first range whose Name matches exactly. It returns
            // null when no range matches, including on an empty collection.
            get
            {
                foreach (WallRange wallRange in this.List)
                {
                    if (wallRange.Name == wallRangeName)
                        return wallRange;
                }
                return null;
            }
        }

        /// <summary>
        /// Adds a new <see cref="WallRange"/> object to the collection.
        /// </summary>
        /// <param name="value">A <see cref="WallRange"/> object to add.</param>
        /// <returns>A value indicating the adding result.</returns>
        public int Add(WallRange value)
        {
            return (List.Add(value));
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="value">The value.</param>
        public void AddRange(WallRange[] value)
        {
            // A null array is ignored rather than rejected. Each element goes through Add, so each
            // is parented the same way.
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    this.Add(value[i]);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current <see cref="WallRangesCollection"/> object
        /// contains the specified <see cref="WallRange"/> object.
        /// </summary>
        /// <param name="value">The <see cref="WallRange"/> object.</param>
        /// <returns>A Boolean value.</returns>
        public bool Contains(WallRange value)
        {
            return (List.Contains(value));
        }

        /// <summary>
        /// Copies the <see cref="WallRange"/> objects of the collection to an array.
        /// </summary>
        /// <param name="array">The array that receives the <see cref="WallRange"/> objects.</param>
        /// <param name="index">The index in the array at which copying begins.</param>
        public void CopyTo(WallRange[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the location of the specified <see cref="WallRange"/> object within the collection.
        /// </summary>
        /// <param name="value">A <see cref="WallRange"/> object.</param>
        /// <returns>An index of the <see cref="WallRange"/> object.</returns>
        public int IndexOf(WallRange value)
        {
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Inserts a <see cref="WallRange"/> object at the specified index to the collection.
        /// </summary>
        /// <param name="index">An index at which a <see cref="WallRange"/> object is inserted.</param>
        /// <param name="value">A <see cref="WallRange"/> object to insert.</param>
        public void Insert(int index, WallRange value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes a <see cref="WallRange"/> object from the collection.
        /// </summary>
        /// <param name="value">A <see cref="WallRange"/> object to remove.</param>
        public void Remove(WallRange value)
        {
            // Dirty is also set by OnRemoveComplete, so a successful removal marks the parent
            // dirty twice. That is harmless because the flag is only ever set to true.
            List.Remove(value);
            ((IGraphItem) this).IsDirty = true;
        }

        #endregion

        #region CollectionBase Overrides

        /// <summary>
        /// Parenting happens before the base insert, so the range already reports to this
        /// collection when the insertion completes. This hook covers Add, Insert and AddRange.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (value is WallRange)
                ((IGraphItem)(WallRange) value).AttachParent(this);
            base.OnInsert(index, value);
        }

        /// <summary>
        /// Clear and removal change what is drawn, so the parent must be told to redraw.
        /// </summary>
        protected override void OnClearComplete()
        {
            ((IGraphItem) this).IsDirty = true;
            base.OnClearComplete();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((IGraphItem) this).IsDirty = true;
            base.OnRemoveComplete(index, value);
        }
        #endregion

        /// <summary>
        /// Builds the per-draw list of annotations in collection order. Each range supplies its
        /// cached snapshot when nothing changed, and entries that are not TickMarkAnnotation are
        /// skipped.
        /// </summary>
        internal TickMarkAnnotationCollection GetRenderList(int drawingTag)
        {
            var list = new TickMarkAnnotationCollection();
            foreach (var item in this)
            {
                var annotation = ((WallRange)item).__nbc07fdc0d074166add6118ab(drawingTag) as TickMarkAnnotation;

                if (annotation != null)
                {
                    list.Add(annotation);
                }
            }
            return list;
        }
    }
}
