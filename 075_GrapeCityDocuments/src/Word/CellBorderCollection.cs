using GrapeCity.Documents.Core;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of special borders applied to a cell (<see cref="Cell.Borders"/>).
    /// </summary>
    public class CellBorderCollection: TableBorderCollection
    {
        /// <summary>
        /// Diagonal borders exist only on cells; both are created when first read and keyed under
        /// RootKey.
        /// </summary>
        Border _firstToLastRow;
        Border _firstToLastCol;

        internal CellBorderCollection(IFormattingSource2 doc, string parentKey) : base(doc, parentKey) { }

        // 只能cell上才可用的属性
        /// <summary>
        /// Gets a cell border that separates the upper left cell from the other cells.
        /// </summary>
        public Border TopLeftToBottomRight => _firstToLastRow
            ?? (_firstToLastRow = new Border(Store, ConcateKeys(RootKey, "TopLeftToBottomRight")));

        /// <summary>
        /// Gets a cell border that separates the upper right cell from the other cells.
        /// </summary>
        public Border TopRightToBottomLeft => _firstToLastCol
            ?? (_firstToLastCol = new Border(Store, ConcateKeys(RootKey, "TopRightToBottomLeft")));

        internal CellBorderCollection Clone(IFormattingSource2 doc, string pKey)
        {
            var b = new CellBorderCollection(doc, pKey);
            CopyFormattingTo(b);
            return b;
        }

        /// <summary>
        /// Adds the two diagonal borders after the standard ones from the base list.
        /// </summary>
        internal override List<Border> GetBorders()
        {
            // Fills the shared list through the base call when it is missing; the diagonals are
            // then added to that list.
            if (_borders == null)
                base.GetBorders();
            _borders.Add(TopLeftToBottomRight);
            _borders.Add(TopRightToBottomLeft);
            return _borders;
        }

        // 判断borders的属性
        internal bool HasTopLeftToBottomRight => _firstToLastRow != null || HasDirectFormatting(ConcateKeys(RootKey, "TopLeftToBottomRight"), "Border");
        internal bool HasDirectInsideVertical => _firstToLastCol != null || HasDirectFormatting(ConcateKeys(RootKey, "TopRightToBottomLeft"), "Border");
    }
}
