/*
 * Extends IColumnInfo with a read-only integer Index for the entry.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IColumnInfoEntry : IColumnInfo
    {
        int Index { get; }
    }
}
