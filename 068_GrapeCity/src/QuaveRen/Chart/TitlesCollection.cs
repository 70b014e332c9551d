/*
 * A typed, CollectionBase-backed list of Title objects. CollectionBase's insert and set hooks give
 * each incoming title a name if it lacks one and make this collection its parent. On insertion
 * into a chart, a title without an explicitly chosen area is docked to the first chart area.
 * Removals, clears and reparenting mark the collection dirty, which forwards the flag to the
 * parent and raises Changed. Title's Name setter calls ValidateUniqueNames to keep names distinct
 * within one collection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    [TypeConverter(typeof(InternalC.StdCollectionTypeConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class TitlesCollection : CollectionBase, IGraphItem, ICloneable
    {
        [NonSerialized]
        private IGraphItem parent;
        /// <summary>
        /// Backing delegate for the internal Changed event, which IsDirty raises.
        /// </summary>
        private EventHandler Change;
        /// <summary>
        /// Auto-naming tries suffixes 1 through 999 before giving up.
        /// </summary>
        private const int MAX_NAME_COUNT = 1000;
        /// <summary>
        /// While false, AttachParent leaves the current parent unchanged.
        /// </summary>
        private bool isAttachable = true;

        public TitlesCollection()
        {
        }

        public object Clone()
        {
            // Each title is cloned and added one by one, so the insert hook re-parents the clones
            // to the copy. The copy starts with no parent, so OwningChart is null and no dock area
            // is assigned during cloning.
            TitlesCollection copy = new TitlesCollection();
            foreach (Title title in this)
            {
                copy.Add((Title)title.Clone());
            }
            return copy;
        }

        internal event EventHandler Changed
        {
            add
            {
                Change += value;
            }
            remove
            {
                Change -= value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsAttachable
        {
            get
            {
                return isAttachable;
            }
            set
            {
                isAttachable = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        IGraphItem IGraphItem.Parent
        {
            get
            {
                return parent;
            }
        }

        void IGraphItem.AttachParent(IGraphItem newParent)
        {
            if (!isAttachable)
            {
                return;
            }
            // Reparenting marks the collection dirty, which notifies the new parent and Changed
            // subscribers.
            parent = newParent;
            ((IGraphItem)this).IsDirty = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsDirty
        {
            get
            {
                // Reading always reports dirty. The setter only reacts to true, and assigning
                // false does nothing.
                return true;
            }
            set
            {
                if (value && parent != null)
                {
                    parent.IsDirty = true;
                }
                if (value && Change != null)
                {
                    Change(this, EventArgs.Empty);
                }
            }
        }

        public Title this[int index]
        {
            get
            {
                return (Title)List[index];
            }
            set
            {
                List[index] = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        public Title this[string titleName]
        {
            get
            {
                // A linear search with exact, case-sensitive comparison that returns the first
                // match or null. A null key matches a title whose Name is null.
                foreach (Title title in List)
                {
                    if (title.Name == titleName)
                    {
                        return title;
                    }
                }
                return null;
            }
        }

        public int Add(Title value)
        {
            // Naming, parenting and docking happen in OnInsertComplete, which CollectionBase runs
            // after the item is stored.
            return List.Add(value);
        }

        public void AddRange(Title[] value)
        {
            if (value == null || value.Length == 0)
            {
                return;
            }
            // Titles are added one at a time, so auto-names for later items already see the
            // earlier ones. If an item throws, the items before it stay in the list.
            for (int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        public bool Contains(Title value)
        {
            return List.Contains(value);
        }

        public void CopyTo(Title[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(Title value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, Title value)
        {
            List.Insert(index, value);
        }

        public void Remove(Title value)
        {
            // CollectionBase's Remove throws for an item not in the list, so that case is turned
            // into a silent no-op here.
            if (!List.Contains(value))
            {
                return;
            }
            List.Remove(value);
            ((IGraphItem)this).IsDirty = true;
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            Title title = (Title)newValue;
            // The title is named before it is attached, and its Parent is not yet this collection
            // when EnsureName sets the name.
            EnsureName(title);
            ((IGraphItem)title).AttachParent(this);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            Title title = (Title)value;
            EnsureName(title);
            ((IGraphItem)title).AttachParent(this);
            ISharpGraph chart = OwningChart;
            if (chart == null)
            {
                return;
            }
            // When no area was chosen, the chart's first area is used. With no areas, DockArea
            // stays as it was. Assigning it through the setter also marks it explicit from then
            // on.
            if (!title.dockAreaSetExplicitly)
            {
                ChartArea area = chart.ChartAreas.Count > 0 ? chart.ChartAreas[0] : null;
                if (area == null)
                {
                    return;
                }
                title.DockArea = area;
                return;
            }
            // In design mode, an area that does not belong to this chart is replaced by this
            // chart's area of the same name.
            if (chart.IsDesignMode && title.DockArea != null && !chart.ChartAreas.Contains(title.DockArea))
            {
                title.DockArea = chart.ChartAreas[title.DockArea.Name];
            }
        }

        private void EnsureName(Title title)
        {
            // Names that are empty or only whitespace count as missing.
            if (title.Name != null && title.Name.Trim().Length != 0)
            {
                return;
            }
            for (int index = 1; index < MAX_NAME_COUNT; index++)
            {
                // Picks the lowest free number. For example, with the prefix plus "1" and plus "3"
                // in use, an unnamed title gets the prefix plus "2".
                string candidate = StringTable.GetString(36636) + index.ToString();
                if (this[candidate] == null)
                {
                    title.Name = candidate;
                    return;
                }
            }
            throw new ArgumentException(StringTable.GetString(36646), StringTable.GetString(36664));
        }

        protected override void OnClearComplete()
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnClearComplete();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnRemoveComplete(index, value);
        }

        internal void ValidateUniqueNames()
        {
            // Comparison uses string equality, so it is case-sensitive, and two null names also
            // count as duplicates. For example, names "X", "Y", "X" fail on the third item.
            ArrayList names = new ArrayList();
            foreach (object item in this)
            {
                string name = ((Title)item).Name;
                if (names.Contains(name))
                {
                    throw new ArgumentException(string.Format(strings.LocalizedText341, StringTable.GetString(36675), name), StringTable.GetString(36677));
                }
                names.Add(name);
            }
        }

        internal ISharpGraph OwningChart
        {
            get
            {
                // Only a SharpGraphPropertyHolder parent yields a chart. With any other parent, or
                // none, insertion skips the dock-area step.
                SharpGraphPropertyHolder holder = parent as SharpGraphPropertyHolder;
                if (holder != null)
                {
                    return holder.Graph;
                }
                return null;
            }
        }
    }
}
