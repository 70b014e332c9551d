using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Carries the changed ranges and the cell format applied to them. The sequence is stored as
    /// given, not copied.
    /// </summary>
    internal class RangeChangedArgs : EventArgs
    {
        private IEnumerable<CellRange> items;
        private FormattedCell target;

        public RangeChangedArgs(IEnumerable<CellRange> items, FormattedCell target)
        {
            this.Items = items;
            this.Target = target;
        }
        public IEnumerable<CellRange> Items
        {
            get { return this.items; }
            private set { this.items = value; }
        }
        public FormattedCell Target
        {
            get { return this.target; }
            private set { this.target = value; }
        }
    }
}
