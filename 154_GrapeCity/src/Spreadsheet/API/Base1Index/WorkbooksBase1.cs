/*
 * Exposes a workbook collection with 1-based indexing. Both indexers wrap the workbook they find
 * in a new WorkbookBase1, and only the integer indexer shifts the index. Add, Open, OpenXML and
 * enumeration return the inner collection's workbooks without wrapping, as does Count.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class WorkbooksBase1 : IWorkbooks
    {
        private IWorkbooks _workbooks;

        public WorkbooksBase1(IWorkbooks workbooks)
        {
            _workbooks = workbooks;
        }

        /// <summary>
        /// Index 1 reads inner item 0. A fresh wrapper is made on every access.
        /// </summary>
        public IWorkbook this[int index] => new WorkbookBase1(_workbooks[index - 1]);

        /// <summary>
        /// A name lookup needs no shift, so only the wrapping applies.
        /// </summary>
        public IWorkbook this[string name] => new WorkbookBase1(_workbooks[name]);

        public int Count => _workbooks.Count;

        public WorkbookSet WorkbookSet => _workbooks.WorkbookSet;

        public IWorkbook Add(string name = null)
        {
            return _workbooks.Add(name);
        }

        public bool Add(IWorkbook workbook)
        {
            return _workbooks.Add(workbook);
        }

        public IEnumerator<IWorkbook> GetEnumerator()
        {
            return _workbooks.GetEnumerator();
        }

        public IWorkbook Open(string filename, ImportContext context = null)
        {
            return _workbooks.Open(filename, context);
        }

        /// <summary>
        /// The closing flag is forwarded as given and defaults to true.
        /// </summary>
        public IWorkbook Open(Stream stream, ImportContext context = null, bool closing = true)
        {
            return _workbooks.Open(stream, context, closing);
        }

        public IWorkbook OpenXML(string filename)
        {
            return _workbooks.OpenXML(filename);
        }

        public IWorkbook OpenXML(Stream stream)
        {
            return _workbooks.OpenXML(stream);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _workbooks.GetEnumerator();
        }
    }
}
