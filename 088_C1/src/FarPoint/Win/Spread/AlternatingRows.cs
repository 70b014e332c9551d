using System.Collections.ObjectModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>One style of a sheet's alternating rows; an empty colour leaves the sheet's own.</summary>
    public class AlternatingRow
    {
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
    }

    /// <summary>
    /// The styles a sheet's rows take in turn: row r takes the one at r modulo the count (two to begin with;
    /// the designer's editor edits them in place).
    /// </summary>
    public class AlternatingRows : Collection<AlternatingRow>
    {
        internal AlternatingRows(SheetView parent)
        {
            Parent = parent;
            Add(new AlternatingRow());
            Add(new AlternatingRow());
        }

        /// <summary>The sheet whose rows take these styles.</summary>
        public SheetView Parent { get; }

        internal AlternatingRow ForRow(int row) => Count == 0 ? null : this[row % Count];
    }

    public partial class SheetView
    {
        /// <summary>The styles the rows take in turn where a cell has no colour of its own.</summary>
        public AlternatingRows AlternatingRows => alternatingRows ?? (alternatingRows = new AlternatingRows(this));

        private AlternatingRows alternatingRows;
    }
}
