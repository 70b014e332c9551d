/*
 * Keeps a worksheet's pane selections in a list and finds them by a linear search on pane
 * location. GetSelection returns null and IndexOf returns -1 when no pane matches. InitializeFrom
 * merges another selection into this one: panes found in the source are overwritten or added, and
 * panes found only here are left unchanged.
 */
using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    internal class WorksheetSelection
    {
        private List<WorksheetPaneSelection> _paneSelections;

        internal WorksheetSelection()
        {
            _paneSelections = new List<WorksheetPaneSelection>();
        }

        internal IList<WorksheetPaneSelection> PaneSelections
        {
            get
            {
                return _paneSelections;
            }
        }

        internal WorksheetPaneSelection GetSelection(PaneLocation location)
        {
            int index = this.IndexOf(location);
            if (index >= 0)
                return _paneSelections[index];

            return null;
        }

        internal int IndexOf(PaneLocation location)
        {
            // Only the first match is returned, because callers can add duplicate locations
            // through the mutable PaneSelections list.
            for (int i = 0; i < this.PaneSelections.Count; i++)
            {
                if (_paneSelections[i].Location == location)
                    return i;
            }

            return -1;
        }

        internal void InitializeFrom(WorksheetSelection source)
        {
            foreach (var srcPaneSelection in source.PaneSelections)
            {
                int index = this.IndexOf(srcPaneSelection.Location);
                WorksheetPaneSelection dstPaneSelection = null;
                if (index >= 0)
                    dstPaneSelection = this.PaneSelections[index];
                else
                {
                    // A missing pane is created empty and added before the copy, so after the loop
                    // every source location exists here.
                    dstPaneSelection = new WorksheetPaneSelection();
                    this.PaneSelections.Add(dstPaneSelection);
                }

                dstPaneSelection.InitializeFrom(srcPaneSelection);
            }
        }
    }
}
