/*
 * Describes one pane of a worksheet's split or frozen view, mapping a pane index to a PaneRegion
 * from the number of selections and the pane offsets in the sheet view. Scroll positions are read
 * and written through the pane-state anchor for the bottom panes and through the sheet view's
 * Margins pair for the top panes. Only the region and index are stored, so each call reads the
 * current sheet view.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class Pane : IPane
    {
        readonly IWorksheet2 _book;
        readonly PaneRegion _id;
        /// <summary>
        /// The position given by the caller; it is reported as is, even when no region was
        /// assigned.
        /// </summary>
        readonly int _iIndex;

        /// <inheritdoc/>
        public bool Activate()
        {
            // Activation fails only when the pane state is not the default and a different corner
            // is active; otherwise this region becomes the active corner.
            if (this._book.SheetView.PaneState.State != default && this._book.SheetView.PaneState.Corner != this._id)
                throw new InvalidOperationException();
            this._book.SheetView.PaneState.Corner = this._id;
            return true;
        }

        /// <inheritdoc/>
        public int Index => this._iIndex;

        /// <inheritdoc/>
        public int ScrollColumn
        {
            get
            {
                var sheetView = this._book.SheetView;
                // Without a pane state, every region reports 0.
                if (sheetView.PaneState != null)
                {
                    switch (this._id)
                    {
                        case PaneRegion.BottomRight:
                        case PaneRegion.BottomLeft:
                            // Bottom panes read the column from Anchor.Second, and top panes read
                            // it from Margins.Second.
                            return sheetView.PaneState.Anchor.Second;
                        case PaneRegion.TopRight:
                        case PaneRegion.TopLeft:
                            return sheetView.Margins.Second;
                        default:
                            return 0;
                    }
                }
                return 0;
            }
            // Unlike the getter, the setter does not check for a missing pane state; a region
            // outside the four cases is ignored.
            set
            {
                var sheetView = this._book.SheetView;
                switch (this._id)
                {
                    case PaneRegion.BottomRight:
                    case PaneRegion.BottomLeft:
                        sheetView.PaneState.Anchor.Second = value;
                        return;
                    case PaneRegion.TopRight:
                    case PaneRegion.TopLeft:
                        // Margins is replaced by a new pair that keeps the row part.
                        sheetView.Margins = new IntPair { First = sheetView.Margins.First, Second = value };
                        return;
                    default:
                        return;
                }
            }
        }

        /// <inheritdoc/>
        public int ScrollRow
        {
            get
            {
                var sheetView = this._book.SheetView;
                if (sheetView.PaneState != null)
                {
                    switch (this._id)
                    {
                        case PaneRegion.BottomRight:
                        case PaneRegion.BottomLeft:
                            // Rows come from the First parts of the same pairs that hold the
                            // columns.
                            return sheetView.PaneState.Anchor.First;
                        case PaneRegion.TopRight:
                        case PaneRegion.TopLeft:
                            return sheetView.Margins.First;
                        default:
                            return 0;
                    }
                }
                return 0;
            }
            set
            {
                var sheetView = this._book.SheetView;
                switch (this._id)
                {
                    case PaneRegion.BottomRight:
                    case PaneRegion.BottomLeft:
                        sheetView.PaneState.Anchor.First = value;
                        return;
                    case PaneRegion.TopRight:
                    case PaneRegion.TopLeft:
                        // Keeps the column part while replacing the row part.
                        sheetView.Margins = new IntPair { First = value, Second = sheetView.Margins.Second };
                        return;
                }
            }
        }

        public Pane(IWorksheet2 book, int index)
        {
            this._book = book;
            this._iIndex = index;
            // Four selections mean a four-way split: indexes 0 to 3 map to top-left, top-right,
            // bottom-left and bottom-right.
            if (book.SheetView.Selections.Count == 4)
            {
                switch (index)
                {
                    case 0:
                        this._id = PaneRegion.TopLeft;
                        break;
                    case 1:
                        this._id = PaneRegion.TopRight;
                        break;
                    case 2:
                        this._id = PaneRegion.BottomLeft;
                        break;
                    case 3:
                        this._id = PaneRegion.BottomRight;
                        return;
                    default:
                        return;
                }
            }
            else if (book.SheetView.Selections.Count == 2)
            {
                // With two selections, a zero RowOffset maps index 1 to the bottom-left pane, and
                // otherwise a zero ColumnOffset maps it to the top-right pane; index 0 is top-left
                // in both cases.
                if (book.SheetView.PaneState.RowOffset == 0)
                {
                    switch (index)
                    {
                        case 0:
                            this._id = PaneRegion.TopLeft;
                            return;
                        case 1:
                            this._id = PaneRegion.BottomLeft;
                            return;
                        default:
                            return;
                    }
                }
                else
                {
                    // If both offsets are non-zero, or the count is neither 2 nor 4, the region
                    // keeps its default value.
                    if (book.SheetView.PaneState.ColumnOffset == 0)
                    {
                        switch (index)
                        {
                            case 0:
                                this._id = PaneRegion.TopLeft;
                                break;
                            case 1:
                                this._id = PaneRegion.TopRight;
                                break;
                            default:
                                return;
                        }
                    }
                }
            }
        }
    }
}
