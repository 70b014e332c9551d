using System;
using System.Linq;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AnchorRecord
    {
        private int columnIndex;
        /// <summary>
        /// Represents the zero-based column index of the top left corner
        /// </summary>
        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }

        private double columnOffset;

        /// <summary>
        /// Represents the horizontal offset from the top left corner (ColumnIndex)
        /// </summary>
        public double ColumnOffset
        {
            get { return columnOffset; }
            set { columnOffset = value; }
        }

        private int rowIndex;
        public int RowIndex { get => rowIndex; set => rowIndex = value; }

        private double rowOffset;
        public double RowOffset { get => rowOffset; set => rowOffset = value; }

        private int endColumnIndex;
        public int EndColumnIndex { get => endColumnIndex; set => endColumnIndex = value; }

        private double endColumnOffset;
        public double EndColumnOffset { get => endColumnOffset; set => endColumnOffset = value; }

        private int endRowIndex;
        public int EndRowIndex { get => endRowIndex; set => endRowIndex = value; }

        private double endRowOffset;
        public double EndRowOffset { get => endRowOffset; set => endRowOffset = value; }

        /// <summary>
        /// Create an anchor from a string in the format RowIndex, RowOffset, ColumnIndex, ColumnOffset,
        /// EndRowIndex, EndRowOffset, EndColumnIndex, EndColumnOffset
        /// </summary>
        public static AnchorRecord Parse(string a)
        {
            // Field order is row before column for both corners, unlike the property order in this
            // class.
            string[] tempValues = a.Split(',');
            int count = tempValues.Count();
            // Any count other than eight fields, including an empty string (one field), yields
            // null rather than an exception; callers must check for null.
            if (count != 8)
            {
                return null;
            }

            AnchorRecord ht = new AnchorRecord();
            // A non-numeric or overflowing field still throws FormatException or
            // OverflowException; only the field count is checked first.
            ht.RowIndex = int.Parse(tempValues[0]);
            // Offsets are read with the invariant culture so "12.5" parses the same everywhere,
            // while the int fields use the current culture.
            ht.RowOffset = double.Parse(tempValues[1], CultureInfo.InvariantCulture);
            ht.ColumnIndex = int.Parse(tempValues[2]);
            ht.ColumnOffset = double.Parse(tempValues[3], CultureInfo.InvariantCulture);
            ht.EndRowIndex = int.Parse(tempValues[4]);
            ht.EndRowOffset = double.Parse(tempValues[5], CultureInfo.InvariantCulture);
            ht.EndColumnIndex = int.Parse(tempValues[6]);
            ht.EndColumnOffset = double.Parse(tempValues[7], CultureInfo.InvariantCulture);
            return ht;
        }

        /// <summary>
        /// Convert this to a comma-separated string
        /// </summary>
        public string Serialize()
        {
            // Offsets are truncated toward zero, not rounded, so 12.9 becomes "12" and -0.5
            // becomes "0"; a Parse of this output returns whole offsets only. The order here
            // matches the order Parse reads.
            return this.RowIndex.ToString() + "," + ((int)(this.RowOffset)).ToString() + "," + this.ColumnIndex.ToString() + "," + 
                ((int)(this.ColumnOffset)).ToString() + "," + this.EndRowIndex.ToString() + "," + ((int)(this.EndRowOffset)).ToString() + "," +
                this.EndColumnIndex.ToString() + "," + ((int)(this.EndColumnOffset)).ToString();
        }

        /// <summary>
        /// Create a clone of the anchor data
        /// </summary>
        public AnchorRecord Clone()
        {
            // A shallow copy suffices because every field is a value type.
            return (AnchorRecord)this.MemberwiseClone();
        }
    }
}
