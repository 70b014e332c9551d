/*
 * Declares a read-only row with index, height and outline properties, enumerable as its ICellValue
 * cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IRowData : IOutlineProperties, IEnumerable<ICellValue>
    {
        float Height { get; }
        int Index { get; }
    }
}
