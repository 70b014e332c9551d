/*
 * Sheets that can be enumerated and indexed by position or by worksheet name, with IndexOf,
 * Contains and Count.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    interface IWorksheetCollection : System.Collections.Generic.IEnumerable<IWorksheet3>, System.Collections.IEnumerable
    {
        int IndexOf(IWorksheet3 sheet);
        bool Contains(IWorksheet3 sheet);
        IWorksheet3 this[int index] { get; }
        IWorksheet3 this[string worksheetName] { get; }
        int Count { get; }
    }
}
