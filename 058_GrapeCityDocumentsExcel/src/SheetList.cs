/*
 * Enumerable list of Worksheet5 sheets, readable by position or by name, with IndexOf and Contains
 * checks.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal interface SheetList : IEnumerable<Worksheet5>
    {
        int IndexOf(Worksheet5 worksheet);
        bool Contains(Worksheet5 worksheet);
        Worksheet5 this[int index] { get; }
        Worksheet5 this[string worksheetName] { get; }
        int Count { get; }
    }
}
