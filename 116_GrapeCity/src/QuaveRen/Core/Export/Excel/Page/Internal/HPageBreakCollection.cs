/*
 * Presents the horizontal page breaks of every WorksheetData in a shared sheet list as one flat
 * collection that can be counted, indexed and enumerated, skipping any other SheetData type.
 * Count, the indexer and the enumerator all walk the list in its order, so a break's position is
 * the number of breaks on earlier worksheets plus its place on its own sheet. Each read wraps the
 * stored PageBreakInfo in a new HPageBreak that carries this collection and the owning worksheet,
 * and Remove uses that worksheet to find the break again.
 */
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.MSApi;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class HPageBreakCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Stored by reference, so sheets later added to or removed from the caller's list are seen
        /// by every member and by enumerators created afterwards.
        /// </summary>
        private IList<SheetData> sheets;

        public HPageBreakCollection(IList<SheetData> sheets)
        {
            this.sheets = sheets;
        }

        public void Remove(HPageBreak hPageBreak)
        {
            foreach (var worksheet in this.sheets)
            {
                if (worksheet is WorksheetData)
                {
                    WorksheetData worksheet1 = ((WorksheetData)worksheet);

                    // Both tests are needed because after Add the same PageBreakInfo object can
                    // sit in several worksheets' lists; only the copy on the break's own worksheet
                    // is removed.
                    if (worksheet1.HPageBreaks.Contains(hPageBreak.BreakInfo) && worksheet1 == hPageBreak.Location.Worksheet)
                        worksheet1.HPageBreaks.Remove(hPageBreak.BreakInfo);
                }
            }
        }

        public int Count
        {
            get
            {
                int num = 0;
                foreach (SheetData sheetData in this.sheets)
                {
                    if (sheetData is WorksheetData)
                    {
                        WorksheetData worksheet = ((WorksheetData)sheetData);
                        num += worksheet.HPageBreaks.Count;
                    }
                }

                return num;
            }
        }

        /// <summary>
        /// Walks the worksheets, subtracting each one's break count until the remainder falls
        /// inside a sheet. Example: with counts 2 and 3, index 3 becomes 1 after the first sheet,
        /// and the result is the second sheet's break at position 1.
        /// </summary>
        public HPageBreak this[int index]
        {
            get
            {
                foreach (var worksheet in this.sheets)
                {
                    if (worksheet is WorksheetData)
                    {
                        WorksheetData worksheet1 = worksheet as WorksheetData;
                        if (worksheet1.HPageBreaks.Count > index)
                            return new HPageBreak((PageBreakInfo) worksheet1.HPageBreaks[index], this, worksheet1);
                        else
                            index -= worksheet1.HPageBreaks.Count;
                    }
                }

                // Reached once the index is at or past Count; the message shows the remainder left
                // after the subtractions.
                throw new System.ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("NotFound"), "HPageBreak", index));
            }
        }

        public HPageBreak Add(Range location)
        {
            // One PageBreakInfo built from the range's row is created here, and the loop below
            // adds that same instance to every worksheet.
            var hPageBreak = new PageBreakInfo(location.Row);
            WorksheetData dataWorksheet = null;
            foreach (var worksheet in this.sheets)
            {
                if (worksheet is WorksheetData)
                {
                    WorksheetData worksheet1 = worksheet as WorksheetData;
                    // The returned HPageBreak is bound to the first worksheet in list order, which
                    // need not be the worksheet of location.
                    dataWorksheet = dataWorksheet ?? worksheet1;
                    worksheet1.HPageBreaks.Add(hPageBreak);
                }
            }

            if (dataWorksheet != null)
                return new HPageBreak(hPageBreak, this, dataWorksheet);
            // Reached only when the list holds no WorksheetData.
            throw new System.ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("NotFound"), "Sheet", location.Worksheet.Name));
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new PageBreakEnumerator(this);
        }

        private class PageBreakEnumerator : System.Collections.IEnumerator
        {
            private System.Collections.IEnumerator sheetEnumerator;
            private System.Collections.IEnumerator breakEnumerator;
            /// <summary>
            /// Makes the first MoveNext after construction or Reset ignore breakEnumerator, which
            /// may still belong to an earlier pass.
            /// </summary>
            private bool isStart = true;
            private HPageBreakCollection collection;

            public PageBreakEnumerator(HPageBreakCollection breaks)
            {
                this.collection = breaks;
                this.Reset();
            }

            public bool MoveNext()
            {
                if (!this.isStart && this.breakEnumerator != null && this.breakEnumerator.MoveNext())
                    return true;
                this.isStart = false;
                while (this.sheetEnumerator.MoveNext())
                {
                    if (this.sheetEnumerator.Current is WorksheetData)
                    {
                        WorksheetData worksheet = (WorksheetData) this.sheetEnumerator.Current;
                        // A sheet with no breaks falls through to the next one, so MoveNext
                        // returns true only when Current has a break to show.
                        this.breakEnumerator = worksheet.HPageBreaks.GetEnumerator();
                        if (this.breakEnumerator.MoveNext())
                            return true;
                    }
                }

                return false;
            }

            public void Reset()
            {
                this.sheetEnumerator = this.collection.sheets.GetEnumerator();
                this.isStart = true;
            }

            public object Current
            {
                // Valid only after MoveNext returned true; it pairs the current break with the
                // sheet the sheet enumerator is resting on.
                get { return new HPageBreak((PageBreakInfo) this.breakEnumerator.Current, this.collection, (WorksheetData) this.sheetEnumerator.Current); }
            }
        }
    }
}
