/*
 * Contract for a sheet's threaded note store, matching ICommentCollection member for member except
 * that it exposes Threads and clones into a SheetThreadedCommentManager.
 */
using System.Collections.Generic;

using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Comment interface.
    /// </summary>
    internal interface INoteCollection : IAutoFilterHost
    {
        ThreadedCommentCollection Threads { get; }

        VmlDrawing2 Drawings { get; }

        ShapeBase Add(CellRange4 cellRect, string text, string name = null);

        VmlShape FindShape(CellRange4 range);

        /// <summary>
        /// RemoveOverlapping takes a sequence of ranges, while RemoveInRange takes a single range.
        /// </summary>
        void RemoveOverlapping(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        void RemoveInRange(CellRange4 range);

        void ShiftRows(int row, int count);
        void ShiftColumns(int column, int count);
        void DeleteRows(int row, int count);
        void DeleteColumns(int column, int count);

        void InsertCells(int row, int column, int rowCount, int columnCount, bool shiftDown);
        void DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftUp);

        /// <summary>
        /// CopyRange and MoveRange take a target INoteCollection, which may differ from this one,
        /// so notes can cross to another sheet.
        /// </summary>
        void CopyRange(CellRange4 source, CellRange4 destination, INoteCollection target);
        void CopyRange(CellRange4 source, int row, int column, INoteCollection target);
        void MoveRange(CellRange4 source, int row, int column, INoteCollection target);

        SheetThreadedCommentManager CloneForSheet(Worksheet4 sheet);
    }
}
