/*
 * Immutable value type that stores an item's index together with its starting offset and its
 * length (extent), and exposes their sum as the end position. Equality is by value over all three
 * fields. The object Equals override and both operators route through the typed Equals, so two
 * positions are equal only when index, offset and extent all match.
 */
using System;

namespace Infragistics.Documents.Excel
{
    internal struct WorksheetItemPosition : IEquatable<WorksheetItemPosition>
    {
        private readonly int _extent;
        private readonly int _index;
        private readonly long _offset;

        public WorksheetItemPosition(int index, long offset, int extent)
        {
            this._index = index;
            this._extent = extent;
            this._offset = offset;
        }

        public override bool Equals(object obj)
        {
            return ((obj is WorksheetItemPosition) && this.Equals((WorksheetItemPosition) obj));
        }

        public override int GetHashCode()
        {
            // Mixes all three fields into one hash. For example, index 2, extent 3 and offset 10
            // gives (2 + 3) ^ 10 = 15.
            return ((this._index + this._extent.GetHashCode()) ^ this._offset.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("Index {0}: Offset {1}, Extent {2}", this.Index, this.Offset, this.Extent);
        }

        public static bool operator ==(WorksheetItemPosition d1, WorksheetItemPosition d2)
        {
            return d1.Equals(d2);
        }

        public static bool operator !=(WorksheetItemPosition d1, WorksheetItemPosition d2)
        {
            return !(d1 == d2);
        }

        internal long End
        {
            get
            {
                // The end is exclusive: offset 10 with extent 5 gives 15, the first position past
                // the item. The int extent is widened to long before the addition.
                return (this._offset + this._extent);
            }
        }

        public int Extent
        {
            get
            {
                return this._extent;
            }
        }

        public int Index
        {
            get
            {
                return this._index;
            }
        }

        public long Offset
        {
            get
            {
                return this._offset;
            }
        }

        #region IEquatable<WorksheetItemPosition> Members

        public bool Equals(WorksheetItemPosition other)
        {
            return
                other._index == this._index &&
                other._offset == this._offset &&
                other._extent == this._extent;
        }

        #endregion
    }
}
