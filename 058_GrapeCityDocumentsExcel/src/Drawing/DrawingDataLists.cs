/*
 * Pairs an anchor list with a group list behind plain get/set properties; nothing here creates the
 * lists, so both start null.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    class DrawingDataLists
    {
        List<ChartElement2> _anchors;
        List<ChartSeriesOptions3> _groups;

        public List<ChartElement2> Anchors { get { return _anchors; } set { _anchors = value; } }
        public List<ChartSeriesOptions3> Groups { get { return _groups; } set { _groups = value; } }
    }
}
