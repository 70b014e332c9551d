using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    /// <summary>The worksheets of a workbook, in tab order.</summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> worksheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count { get { return this.worksheets.Count; } }

        public Worksheet this[int index] { get { return this.worksheets[index]; } }

        /// <summary>Returns the worksheet with the name, ignoring case.</summary>
        public Worksheet this[string name]
        {
            get
            {
                foreach (Worksheet worksheet in this.worksheets)
                {
                    if (string.Equals(worksheet.Name, name, StringComparison.CurrentCultureIgnoreCase))
                        return worksheet;
                }
                throw new InvalidOperationException(Utilities.GetString("LER_Exception_KeyNotFound"));
            }
        }

        /// <summary>Adds a worksheet with the name at the end.</summary>
        public Worksheet Add(string name)
        {
            this.workbook.VerifySheetName(null, name, "name");
            Worksheet worksheet = new Worksheet(name, this.workbook, this.workbook.GetNewSheetId());
            this.worksheets.Add(worksheet);
            return worksheet;
        }

        public bool Exists(string name)
        {
            return this.worksheets.Exists(w => string.Equals(w.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public int IndexOf(Worksheet worksheet)
        {
            return this.worksheets.IndexOf(worksheet);
        }

        public void Remove(Worksheet worksheet)
        {
            if (this.worksheets.Remove(worksheet))
                worksheet.OnRemovedFromWorkbook();
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return this.worksheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
