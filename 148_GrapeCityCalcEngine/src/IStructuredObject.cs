/*
 * A table-like object with a name, a range, header and totals row counts, and columns addressed by
 * id. Ids are separate from positions: GetColumnId and GetColumnName convert between an id and a
 * name, GetColumnIndex maps an id to a position, and SetColumnName takes an index.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface IStructuredObject : IEquatable<IStructuredObject>
    {
        bool IsUndefined();

        string Name { get; }
        int GetColumnId(string columnName);
        string GetColumnName(int id);
        void SetColumnName(int index, string columnName);
        int GetColumnIndex(int id);

        RangeReference Range { get; }
        int HeaderRowCount { get; }
        int TotalsRowCount { get; }

        IReferenceSource ReferenceSource { get; }
        IStructuredObject GetReplacedStructuredObj();
    }
}
