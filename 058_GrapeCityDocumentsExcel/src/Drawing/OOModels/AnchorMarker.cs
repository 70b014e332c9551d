/*
 * Records one anchor point as a column and a row, each split into an int index and a long offset
 * inside that cell. OneCellAnchor keeps one marker and TwoCellAnchor keeps two, and all four
 * values are plain value types.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal class AnchorMarker
    {
        // Fields
        private int colIndex;
        private long colOffset;
        private int rowIndex;
        private long rowOffset;

        // Properties
        public int ColIndex
        {
            get
            {
                return this.colIndex;
            }
            set
            {
                this.colIndex = value;
            }
        }

        public long ColOffset
        {
            get
            {
                return this.colOffset;
            }
            set
            {
                this.colOffset = value;
            }
        }

        public int RowIndex
        {
            get
            {
                return this.rowIndex;
            }
            set
            {
                this.rowIndex = value;
            }
        }

        public long RowOffset
        {
            get
            {
                return this.rowOffset;
            }
            set
            {
                this.rowOffset = value;
            }
        }

        // Methods
        public AnchorMarker Clone()
        {
            // Every field is a value type, so the member-wise copy is fully independent: changing
            // RowOffset on the copy leaves the original unchanged.
            return (AnchorMarker)base.MemberwiseClone();
        }
    }
}
