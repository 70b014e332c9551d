/*
 * Hands out one print page per worksheet of the context's workbook, creating each on first request
 * with the shared context and caching it, so lookups by position, by name or through enumeration
 * all return the same instance for a given sheet.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class PrintSheetPageCollection
    {
        private readonly WorkbookContext2 _context;
        /// <summary>
        /// Keyed by worksheet object and filled only by GetPage, so it holds pages just for the
        /// sheets already asked for.
        /// </summary>
        private readonly Dictionary<IWorksheet, PrintSheetPage> _pages;

        public PrintSheetPageCollection(WorkbookContext2 pages)
        {
            this._context = pages;
            this._pages = new Dictionary<IWorksheet, PrintSheetPage>();
        }

        public PrintSheetPage this[int index]
        {
            get
            {
                return this.GetPage(this._context.Workbook.Worksheets[index] as Worksheet2);
            }
        }

        public PrintSheetPage this[string name]
        {
            get
            {
                return this.GetPage(this._context.Workbook.Worksheets[name] as Worksheet2);
            }
        }

        /// <summary>
        /// Read from the workbook's live sheet list, not from the cache.
        /// </summary>
        public int Count
        {
            get
            {
                return this._context.Workbook.Worksheets.Count;
            }
        }

        public IEnumerator<PrintSheetPage> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        private PrintSheetPage GetPage(Worksheet2 sheet)
        {
            PrintSheetPage worksheets = null;
            if (!this._pages.TryGetValue(sheet, out worksheets))
            {
                worksheets = new PrintSheetPage(this._context, sheet);
                this._pages.Add(sheet, worksheets);
            }
            return worksheets;
        }
    }
}
