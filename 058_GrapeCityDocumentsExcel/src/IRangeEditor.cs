/*
 * Editing contract for a list of cell ranges, with a RunList<int> index beside the list. It looks
 * up ranges by cell, shifts and deletes them for row, column and cell edits, checks placements and
 * moves, and copies or moves ranges into another IRangeEditor.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IRangeEditor : GrapeCity.Documents.Excel.IAutoFilterHost
    {
        /// <summary>
        /// The nullable return lets absence be signalled; GetRangeAt, given the same arguments,
        /// returns a plain CellRange4.
        /// </summary>
        CellRange4? GetRangeOrNull(int row, int column);
        List<CellRange4> Ranges { get; }
        RunList<int> Index { get; }

        void AppendRange(CellRange4 range);
        IEnumerable<CellRange4> EnumerateOverlapping(CellRange4 range);
        bool IntersectsAny(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        CellRange4 GetRangeAt(int row, int column);
        void ShiftRowsDown(int row, int count);
        void DeleteRows(int row, int count);
        void ShiftColumnsRight(int column, int count);
        void DeleteColumns(int column, int count);
        /// <summary>
        /// Each bool Can member shares its parameter list with an edit, such as CanInsertRows with
        /// ShiftRowsDown and CanMoveTo with MoveRange, so the same arguments can be tested first.
        /// </summary>
        bool CanInsertRows(int row, int count);
        bool CanInsertColumns(int column, int count);
        bool CanPlaceRange(CellRange4 range, bool flag);
        bool CanPlaceRangeChecked(CellRange4 range, bool flag);
        void ShiftCellsInside(int row, int column, int rowCount, int columnCount, bool shiftDown);
        void DeleteCellsInside(int row, int column, int rowCount, int columnCount, bool shiftUp);
        bool CanMergeInto(CellRange4 source, CellRange4 destination, IRangeEditor target);
        bool CanMoveTo(CellRange4 source, int row, int column, IRangeEditor target);
        bool CanMoveAcross(CellRange4 source, int row, int column, IRangeEditor target);
        void Copy(CellRange4 source, CellRange4 destination, IRangeEditor target);
        void Copy(CellRange4 source, int row, int column, IRangeEditor target);
        void MoveRange(CellRange4 source, int row, int column, IRangeEditor target);
        /// <summary>
        /// IsValidRangeSet, AddRanges and RemoveRanges all take the same sequence type.
        /// </summary>
        bool IsValidRangeSet(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        void AddRanges(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        void RemoveRanges(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        CellRange4 ExpandRange(CellRange4 range);
        void RemoveRange(CellRange4 range);
        void RemoveEmptyRanges();
        void RemoveDuplicates();
    }
}
