/*
 * Contract for a sheet's comment store. It adds and finds shapes by cell range, removes them,
 * follows row, column and cell inserts and deletes, copies or moves ranges into another
 * collection, and clones itself for a new sheet.
 */
using System.Collections.Generic;

using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Comments interface.
    /// </summary>
    internal interface ICommentCollection : IAutoFilterHost
    {
        VmlDrawing2 Drawings { get; }

        /// <summary>The comments and their authors (SheetCommentManager.Comments).</summary>
        CommentCollection2 Comments { get; }

        ShapeBase Add(CellRange4 range, string text, string commentName = null);

        VmlShape FindShape(CellRange4 range);

        void RemoveOverlapping(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        void RemoveInRange(CellRange4 range);

        void ShiftRows(int row, int count);
        void ShiftColumns(int column, int count);
        void DeleteRows(int row, int count);
        void DeleteColumns(int column, int count);

        void InsertCells(int row, int column, int rowCount, int columnCount, bool shiftDown);
        void DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftUp);

        /// <summary>
        /// The overloads differ in destination, a full range or a row and column anchor; target may
        /// be this collection or another one.
        /// </summary>
        void CopyRange(CellRange4 source, CellRange4 destination, ICommentCollection target);
        void CopyRange(CellRange4 source, int row, int column, ICommentCollection target);
        void MoveRange(CellRange4 source, int row, int column, ICommentCollection target);

        /// <summary>
        /// Returns the concrete SheetCommentManager rather than the interface.
        /// </summary>
        SheetCommentManager CloneForSheet(Worksheet4 sheet);
    }
}
