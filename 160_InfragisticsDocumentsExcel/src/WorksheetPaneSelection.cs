/*
 * Stores one pane's selection: an active cell, an id number, the pane location and a list of
 * selected regions. CreateDefault builds a selection for the given pane, top-left by default, with
 * the active cell at (0,0), and InitializeFrom overwrites every field from another instance.
 */
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    internal class WorksheetPaneSelection
    {
        private List<WorksheetRegionAddress> _ranges;

        internal WorksheetPaneSelection()
        {
            _ranges = new List<WorksheetRegionAddress>();
        }

        internal WorksheetCellAddress ActiveCell { get; set; }
        internal int ActiveCellRangesId { get; set; }
        internal PaneLocation Location { get; set; }

        internal IList<WorksheetRegionAddress> Ranges
        {
            get
            {
                return _ranges;
            }
        }

        internal static WorksheetPaneSelection CreateDefault(PaneLocation location = PaneLocation.TopLeft)
        {
            var paneSelection = new WorksheetPaneSelection();
            paneSelection.ActiveCell = new WorksheetCellAddress(0, 0);
            paneSelection.Location = location;
            // Ranges starts with one region, so a default selection is never empty.
            paneSelection.Ranges.Add(new WorksheetRegionAddress(0, 0, 0, 0));

            return paneSelection;
        }

        internal void InitializeFrom(WorksheetPaneSelection source)
        {
            this.Location = source.Location;
            this.ActiveCell = source.ActiveCell;
            this.ActiveCellRangesId = source.ActiveCellRangesId;
            // Clearing first drops earlier regions, and appending the source items keeps the two
            // instances' lists separate.
            this.Ranges.Clear();
            this._ranges.AddRange(source.Ranges);
        }
    }
}
