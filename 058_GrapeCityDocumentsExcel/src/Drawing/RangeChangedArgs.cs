using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Carries the arguments of a ShapeMoved event: the ranges and the CellFormat3 passed to
    /// ApplyToCells. The enumerable reference is stored as given, so it is enumerated only when a
    /// listener reads it.
    /// </summary>
    internal class RangeChangedArgs : EventArgs
    {
        private IEnumerable<CellRange4> items;
        private CellFormat3 target;

        public RangeChangedArgs(IEnumerable<CellRange4> items, CellFormat3 target)
        {
            this.Items = items;
            this.Target = target;
        }
        public IEnumerable<CellRange4> Items
        {
            get { return this.items; }
            private set { this.items = value; }
        }
        public CellFormat3 Target
        {
            get { return this.target; }
            private set { this.target = value; }
        }
    }
}
