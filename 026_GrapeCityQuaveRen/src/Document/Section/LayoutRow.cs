/*
 * LayoutRow is an ArrayList of one row's layout entries, plus the row's sizing state: minimum,
 * maximum and actual height, bounds, a Row description, and flags for cells that begin or end in
 * the row. Layout code fills a row through Add and the internal setters, and Reset returns it to
 * its constructed state so the same object can be reused. LayoutRowCollection and
 * LayoutColumnCollection are typed ArrayLists whose Clone copies each element through that
 * element's own Clone.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LayoutRow : System.Collections.ArrayList
    {
        /// <summary>
        /// These are the defaults Reset restores: both height limits at 0.1 with heightSet false,
        /// actual height 0, empty bounds and no Row.
        /// </summary>
        private bool areThereCellsThatEndInThisRow = false;
        private bool areThereCellsThatBeginInThisRow = false;
        private bool heightSet = false;
        private float minHeight = 0.1f;
        private float maxHeight = 0.1f;
        private float actualHeight = 0.0f;
        private Row rowInfo = null;
        private RectangleF bounds = RectangleF.Empty;
        
        public void Reset()
        {
            this.areThereCellsThatEndInThisRow = false;
            this.areThereCellsThatBeginInThisRow = false;
            this.heightSet = false;
            this.minHeight = 0.1f;
            this.maxHeight = 0.1f;
            this.actualHeight = 0;
            bounds = RectangleF.Empty;
            this.Clear();
            this.rowInfo = null;
        }

        /// <summary>
        /// Copies the flags, heights and bounds by value and clones the Row, but not the entries,
        /// so the copy starts with a Count of 0.
        /// </summary>
        public override Object Clone()
        {
            LayoutRow newLayoutRow = new LayoutRow();
            newLayoutRow.areThereCellsThatEndInThisRow = this.areThereCellsThatEndInThisRow;
            newLayoutRow.areThereCellsThatBeginInThisRow = this.areThereCellsThatBeginInThisRow;
            newLayoutRow.heightSet = this.heightSet;
            newLayoutRow.minHeight = this.minHeight;
            newLayoutRow.maxHeight = this.maxHeight;
            newLayoutRow.actualHeight = this.actualHeight;
            newLayoutRow.bounds = this.bounds;
            if (this.rowInfo != null)
            {
                newLayoutRow.rowInfo = (Row)this.rowInfo.Clone();
            }
            return newLayoutRow;
        }

        public RectangleF Bounds
        {
            get { return bounds; }
        }

        public Row RowInfo
        {
            get { return this.rowInfo; }
        }

        /// <summary>
        /// Bounds is read-only in public; layout code writes it through this internal setter.
        /// </summary>
        internal RectangleF InternalBounds
        {
            set { bounds = value; }
        }

        internal bool IsHeightSet
        {
            get { return heightSet; }
        }

        /// <summary>
        /// Setting either limit marks the height as set, even when the value is the 0.1 default;
        /// ActualHeight does not touch that flag.
        /// </summary>
        internal float MinHeight
        {
            get { return this.minHeight; }
            set
            {
                this.minHeight = value;
                this.heightSet = true;
            }
        }

        internal float MaxHeight
        {
            get { return maxHeight; }
            set
            {
                this.maxHeight = value;
                this.heightSet = true;
            }
        }

        public float ActualHeight
        {
            get { return actualHeight; }
            set
            {
                this.actualHeight = value;
            }
        }

        public Row InternalRowInfo
        {
            set { rowInfo = value; }
        }

        /// <summary>
        /// This hides ArrayList.Add. A call through an ArrayList or IList reference still reaches
        /// the base method.
        /// </summary>
        internal void Add(Object data)
        {
            base.Add(data);
        }

        internal new Object this[int index]
        {
            get
            {
                return base[index];
            }
        }

        internal bool AreThereCellsThatBeginInThisRow
        {
            get { return areThereCellsThatBeginInThisRow; }
            set { areThereCellsThatBeginInThisRow = value; }
        }

        internal bool AreThereCellsThatEndInThisRow
        {
            get { return areThereCellsThatEndInThisRow; }
            set { areThereCellsThatEndInThisRow = value; }
        }

        public override string ToString()
        {
            return string.Format("LayoutRow Min Height: {0}, Max Height: {1}, Actual Height: {2}\n", this.minHeight, this.maxHeight, this.actualHeight);
        }
    }

    internal class LayoutColumnCollection : ArrayList
    {
        public LayoutColumnCollection(int capacity) : base(capacity) { }
        /// <summary>
        /// The cast throws InvalidCastException if an entry of another type was stored through the
        /// untyped ArrayList members.
        /// </summary>
        public new LayoutColumn this[int index]
        {
            get
            {
                return (LayoutColumn)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Keeps the capacity and clones each column, so the copy shares no LayoutColumn objects
        /// with this collection.
        /// </summary>
        public override object Clone()
        {
            LayoutColumnCollection newColCollection = new LayoutColumnCollection(this.Capacity);
            foreach (LayoutColumn col in this)
            {
                newColCollection.Add(col.Clone());
            }
            return newColCollection;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LayoutRowCollection : ArrayList
    {
        public LayoutRowCollection(int capacity) : base(capacity) { }
        public new LayoutRow this[int index]
        {
            get
            {
                return (LayoutRow)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Each row goes through LayoutRow.Clone, so the new rows keep their heights, bounds and
        /// flags but hold no entries.
        /// </summary>
        public override object Clone()
        {
            LayoutRowCollection newRowCollection = new LayoutRowCollection(this.Capacity);
            foreach (LayoutRow row in this)
            {
                newRowCollection.Add(row.Clone());
            }
            return newRowCollection;
        }
    }
}
