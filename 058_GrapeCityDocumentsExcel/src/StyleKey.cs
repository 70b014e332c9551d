/*
 * Gives a combination of range, format, column-spec style and protection override value equality,
 * so it can key a dictionary or set. Equals and GetHashCode read the same four properties, and the
 * default equality comparers handle nulls.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class StyleKey
    {
        CellRange4 range;
        CellFormat3 format;
        AutoIo.Styles.ColumnSpec style;
        StyleOverride protection;

        internal CellFormat3 Format
        {
            get { return format; }
            set { this.format = value; }
        }

        internal AutoIo.Styles.ColumnSpec Style
        {
            get { return style; }
            set { this.style = value; }
        }

        internal StyleOverride Protection
        {
            get { return protection; }
            set { this.protection = value; }
        }

        internal CellRange4 Range
        {
            get { return range; }
            set { this.range = value; }
        }

        /// <summary>
        /// Returns false for null or any other type; otherwise all four properties must match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is StyleKey))
            {
                return false;
            }
            StyleKey other = obj as StyleKey;
            return Range.Equals(other.Range) && EqualityComparer<CellFormat3>.Default.Equals(Format, other.Format) && EqualityComparer<AutoIo.Styles.ColumnSpec>.Default.Equals(Style, other.Style) && EqualityComparer<StyleOverride>.Default.Equals(Protection, other.Protection);
        }

        /// <summary>
        /// Multiplies the running value by -1521134295 before adding each hash. Changing a property
        /// of a key already stored in a hash table changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (((unchecked(167886438 * -1521134295 + Range.GetHashCode()) * -1521134295 + EqualityComparer<CellFormat3>.Default.GetHashCode(Format)) * -1521134295 + EqualityComparer<AutoIo.Styles.ColumnSpec>.Default.GetHashCode(Style)) * -1521134295 + EqualityComparer<StyleOverride>.Default.GetHashCode(Protection));
        }
    }
}
