using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    // The rows of a worksheet as the workbook jobs use them while WorksheetRowCollection.cs is
    // still listed in NotYetBuilt.props; that file's fuller collection replaces this one then.
    public partial class WorksheetRowCollection : IEnumerable<WorksheetRow>
    {
        private readonly Worksheet worksheet;
        private readonly SortedDictionary<int, WorksheetRow> rows = new SortedDictionary<int, WorksheetRow>();

        internal WorksheetRowCollection(Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>Returns the row at the index, creating it the first time it is asked for.</summary>
        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!this.rows.TryGetValue(index, out row))
                {
                    if (index < 0 || index >= this.worksheet.Workbook.MaxRowCount)
                        throw new System.ArgumentOutOfRangeException("index");

                    row = new WorksheetRow(this.worksheet, index);
                    this.rows.Add(index, row);
                }
                return row;
            }
        }

        public Worksheet Worksheet { get { return this.worksheet; } }

        internal WorksheetRow GetIfCreated(int index)
        {
            WorksheetRow row;
            this.rows.TryGetValue(index, out row);
            return row;
        }

        /// <summary>The rows created so far, in index order.</summary>
        public IEnumerator<WorksheetRow> GetEnumerator()
        {
            return this.rows.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
