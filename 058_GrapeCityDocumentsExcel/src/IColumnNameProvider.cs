/*
 * Lists column names and returns the value held under a given name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IColumnNameProvider
    {
        IReadOnlyCollection<string> GetColumnNames();
        object GetValue(string columnName);
    }
}
