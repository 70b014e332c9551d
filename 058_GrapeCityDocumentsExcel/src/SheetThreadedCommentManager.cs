/*
 * Keeps a worksheet's threaded comments and their VML shape groups in step with structural edits
 * to the sheet. Each thread is a DrawingObject in one ThreadedCommentCollection, and the entries
 * in its Format are given its Address by SyncReplies wherever that is called. Add registers an
 * entry through the workbook's Extensions and inserts the thread in row-then-column order.
 * CopyRange gives copies fresh Guid ids and brings their entries into the target workbook.
 */
namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;

using System.Collections.Generic;

internal class SheetThreadedCommentManager : INoteCollection, IAutoFilterHost, IThreadedCommentManager
{
    private Worksheet4 worksheet;
    private ThreadedCommentCollection threads;
    private VmlDrawing2 drawings;

    /// <summary>
    /// Searches a range starting at 0,0 that spans 1048576 rows and 16384 columns.
    /// </summary>
    public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

    /// <summary>
    /// Merges every thread's Location into an IntervalList, trims it to rng and converts its
    /// Bounds; with no threads inside rng it returns CellRange4.Empty, and counts are end minus
    /// first, e.g. first row 1 and end row 4 give RowCount 3.
    /// </summary>
    public CellRange4 GetUsedRange(CellRange4 rng)
    {
        CellRange4 usedRange = CellRange4.Empty;

        var minRow = int.MaxValue;
        var maxRow = int.MinValue;
        var minColumn = int.MaxValue;
        var maxColumn = int.MinValue;

        var indexRangeList = new IntervalList();
        foreach (var item in Threads.Threads)
        {
            indexRangeList.AddRegion(item.Location);
        }
        indexRangeList.KeepOnly(rng);
        if (!indexRangeList.IsEmpty)
        {
            var rect = indexRangeList.Bounds;
            minRow = System.Math.Min(minRow, rect.FirstRow);
            maxRow = System.Math.Max(maxRow, rect.EndRow);
            minColumn = System.Math.Min(minColumn, rect.FirstColumn);
            maxColumn = System.Math.Max(maxColumn, rect.EndColumn);
        }

        if (minRow != int.MaxValue && maxRow != int.MinValue)
        {
            usedRange.Row = minRow;
            usedRange.RowCount = maxRow - minRow;
        }

        if (minColumn != int.MaxValue && maxColumn != int.MinValue)
        {
            usedRange.Column = minColumn;
            usedRange.ColumnCount = maxColumn - minColumn;
        }

        return usedRange;
    }

    public ThreadedCommentCollection Threads
    {
        get
        {
            if (threads == null)
            {
                threads = new ThreadedCommentCollection();
            }
            return threads;
        }
        set => threads = value;
    }

    public VmlDrawing2 Drawings
    {
        get
        {
            if (drawings == null)
            {
                drawings = new VmlDrawing2();
            }
            return drawings;
        }
        set => drawings = value;
    }

    public SheetThreadedCommentManager(Worksheet4 worksheet)
    {
        this.worksheet = worksheet;
    }

    /// <summary>
    /// This constructor leaves worksheet null, so Add and CopyPersons, which read
    /// worksheet.Workbook, need an instance built with the other constructor.
    /// </summary>
    public SheetThreadedCommentManager(ThreadedCommentCollection threads)
    {
        this.threads = threads;
    }

    #region Find comment
    /// <summary>
    /// Gets the shape of the comment at a given cell
    /// </summary>
    /// <param name="address">The cell whose comment shape will be returned.</param>
    /// <returns>The found shape, or null.</returns>
    public VmlShape FindShape(CellRange4 address)
    {
        foreach (VmlDrawing3 group in Drawings.ShapeGroups)
        {
            foreach (VmlShape shape in group.Shapes)
            {
                if (shape.Row == address.Row && shape.Column == address.Column)
                    return shape;
            }
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Returns null and changes nothing when a thread already has an equal Location; otherwise it
    /// adds an entry for name to the workbook's Extensions, puts that entry's Id into the new
    /// DrawingObject, inserts it in order and creates its shape.
    /// </summary>
    public ShapeBase Add(CellRange4 range, string text, string name = null)
    {
        foreach (var comment in Threads.Threads)
        {
            if (range.Equals(comment.Location))
                return null;
        }

        var s = ((EntryOwner)worksheet.Workbook.Extensions).AddEntry(name);
        var c = new DrawingObject(text, range, Threads, s.Id);

        var index = GetIndex(range);
        Threads.Threads.Insert(index, c);

        ShapeBase result = null;
        if(name == null)
        {
            result = ((ShapeCollection2)worksheet.Shapes).AddThreadedCommentShape(c, text, null);
        }
        else
        {
            result = ((ShapeCollection2)worksheet.Shapes).AddThreadedCommentShape(c, text, name);
        }

        return result;
    }

    /// <summary>
    /// Returns clones of the threads whose Address lies inside rng, so callers can re-address them
    /// without touching this sheet.
    /// </summary>
    public List<DrawingObject> GetThreadsInRange(CellRange4 rng)
    {
        var result = new List<DrawingObject>();
        foreach (var item in Threads.Threads)
        {
            if (rng.Contains(item.Address))
                result.Add(item.Clone());
        }
        return result;
    }

    /// <summary>
    /// Returns the position of the first thread after range in row-then-column order, or Count;
    /// e.g. threads at (0,2) and (2,0) with range (2,5) return 2, because (2,5) does not come
    /// before (2,0).
    /// </summary>
    int GetIndex(CellRange4 range)
    {
        for (var i = 0; i < Threads.Threads.Count; i++)
        {
            var comment = Threads.Threads[i].Address;
            if (range.Row < comment.Row)
                return i;
            if (range.Row == comment.Row && range.Column < comment.Column)
                return i;
        }
        return Threads.Threads.Count;
    }

    /// <summary>
    /// Removes the threads inside each range except one lying exactly on its top-left cell;
    /// RemoveInRange on that thread's Address also drops any other thread that Address contains.
    /// </summary>
    public void RemoveOverlapping(IEnumerable<CellRange4> ranges)
    {
        foreach (var range in ranges)
        {
            for (var i = Threads.Threads.Count - 1; i >= 0; i--)
            {
                var address = Threads.Threads[i].Address;
                if (range.Contains(address) &&
                    !address.Equals(new CellRange4(range.Row, range.Column, 1, 1)))
                {
                    RemoveInRange(address);
                }
            }
        }
    }

    public void RemoveInRange(CellRange4 range)
    {
        for (var i = Threads.Threads.Count - 1; i >= 0; i--)
        {
            var thread = Threads.Threads[i];
            if (range.Contains(thread.Address))
            {
                Threads.Threads.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Threads at or below row move down by count and their Format entries follow through
    /// SyncReplies, e.g. row 3 and count 2 move a thread at row 3 to row 5.
    /// </summary>
    public void ShiftRows(int row, int count)
    {
        foreach (var thread in Threads.Threads)
        {
            if (row <= thread.Location.Row)
            {
                thread.Address = new CellRange4(thread.Address.Row + count, thread.Address.Column, 1, 1);
                SyncReplies(thread);
            }
        }
    }

    public void ShiftColumns(int column, int count)
    {
        foreach (var thread in Threads.Threads)
        {
            if (column <= thread.Address.Column)
            {
                thread.Address = new CellRange4(thread.Address.Row, thread.Address.Column + count, 1, 1);
            }
        }
    }

    /// <summary>
    /// The test row minus row-start below count removes rows row through row+count-1, e.g. row 4
    /// and count 2 remove threads at rows 4 and 5 and move one at row 9 to row 7.
    /// </summary>
    public void DeleteRows(int row, int count)
    {
        for (var i = Threads.Threads.Count - 1; i >= 0; i--)
        {
            var thread = Threads.Threads[i];
            if (thread.Address.Row >= row)
            {
                if (thread.Address.Row - row < count)
                {
                    Threads.Threads.Remove(thread);
                }
                else
                {
                    thread.Address = new CellRange4(thread.Address.Row - count, thread.Address.Column, 1, 1);
                    SyncReplies(thread);
                }
            }
        }
    }

    public void DeleteColumns(int column, int count)
    {
        for (var i = Threads.Threads.Count - 1; i >= 0; i--)
        {
            var thread = Threads.Threads[i];
            if (thread.Address.Column >= column)
            {
                if (thread.Address.Column - column < count)
                {
                    Threads.Threads.Remove(thread);
                }
                else
                {
                    thread.Address = new CellRange4(thread.Address.Row, thread.Address.Column - count, 1, 1);
                    SyncReplies(thread);
                }
            }
        }
    }

    /// <summary>
    /// Moves threads in the inserted block's row band (shiftRight) or column band (shift down) that
    /// lie at or past its start; e.g. shifting down at row 1, column 2 with rowCount 3 and
    /// columnCount 2 moves (5,3) to (8,3) and leaves (5,4).
    /// </summary>
    public void InsertCells(int row, int column, int rowCount, int columnCount, bool shiftRight)
    {
        if (shiftRight)
        {
            foreach (var thread in Threads.Threads)
            {
                if (thread.Address.Column >= column && thread.Address.Row >= row && thread.Address.Row < row + rowCount)
                {
                    thread.Address = new CellRange4(thread.Address.Row, thread.Address.Column + columnCount, 1, 1);
                    SyncReplies(thread);
                }
            }
        }
        else
        {
            foreach (var thread in Threads.Threads)
            {
                if (thread.Address.Row >= row && thread.Address.Column >= column && thread.Address.Column < column + columnCount)
                {
                    thread.Address = new CellRange4(thread.Address.Row + rowCount, thread.Address.Column, 1, 1);
                    SyncReplies(thread);
                }
            }
        }
    }

    /// <summary>
    /// Within the block's band, threads inside the deleted block are removed and those past it move
    /// back by the deleted count with their entries resynced; the early return skips the vertical
    /// pass.
    /// </summary>
    public void DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftLeft)
    {
        if (shiftLeft)
        {
            for (var i = Threads.Threads.Count - 1; i >= 0; i--)
            {
                var thread = Threads.Threads[i];
                if (thread.Address.Column >= column && thread.Address.Row >= row && thread.Address.Row < row + rowCount)
                {
                    if (thread.Address.Column < column + columnCount)
                    {
                        Threads.Threads.Remove(thread);
                    }
                    else
                    {
                        thread.Address = new CellRange4(thread.Address.Row, thread.Address.Column - columnCount, 1, 1);
                        SyncReplies(thread);
                    }
                }
            }
            return;
        }
        for (var i = Threads.Threads.Count - 1; i >= 0; i--)
        {
            var thread = Threads.Threads[i];
            if (thread.Address.Row >= row && thread.Address.Column >= column && thread.Address.Column < column + columnCount)
            {
                if (thread.Address.Row < row + rowCount)
                {
                    Threads.Threads.Remove(thread);
                }
                else
                {
                    thread.Address = new CellRange4(thread.Address.Row - rowCount, thread.Address.Column, 1, 1);
                    SyncReplies(thread);
                }
            }
        }
    }

    public void CopyRange(CellRange4 source, CellRange4 destination, INoteCollection target)
    {
        // Whole-multiple tiling: a 3-column source into an 8-column destination gives columnRepeat
        // 2 and leaves the last two columns uncovered; a zero-sized source throws
        // DivideByZeroException.
        int rowRepeat = destination.RowCount / source.RowCount;
        int columnRepeat = destination.ColumnCount / source.ColumnCount;
        for (var r = 0; r < rowRepeat; r++)
        {
            for (var c = 0; c < columnRepeat; c++)
            {
                int row = destination.Row + source.RowCount * r;
                int column = destination.Column + source.ColumnCount * c;
                CopyRange(source, row, column, target);
            }
        }
    }

    /// <summary>
    /// target is cast to SheetThreadedCommentManager for GetIndex and for its workbook's
    /// Extensions, so it must be one built with a worksheet.
    /// </summary>
    public void CopyRange(CellRange4 source, int row, int column, INoteCollection target)
    {
        var copies = GetThreadsInRange(source);
        var destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
        target.RemoveInRange(destination);
        int rowOffset = row - source.Row;
        int columnOffset = column - source.Column;
        foreach (var thread in copies)
        {
            thread.Address = new CellRange4(thread.Address.Row + rowOffset, thread.Address.Column + columnOffset, thread.Address.RowCount, thread.Address.ColumnCount);
            // Id must be set before ResetReplyIds, which gives each entry a new Guid and copies
            // this Id into its Tag, so copies share no ids with the originals.
            thread.Id = System.Guid.NewGuid().ToString();
            SyncReplies(thread);
            ResetReplyIds(thread);
            int index = ((SheetThreadedCommentManager)target).GetIndex(thread.Address);
            target.Threads.Threads.Insert(index, thread);
        }
        // Runs once all copies are placed and walks every thread in the target, not only the new
        // ones.
        CopyPersons(target.Threads, (EntryOwner)((SheetThreadedCommentManager)target).worksheet.Workbook.Extensions);
    }

    /// <summary>
    /// For each thread, finds its entry by thread.Name in this sheet's workbook and then by that
    /// entry's Name in persons; a missing one is duplicated into persons, otherwise the existing Id
    /// replaces thread.Name, and the same is done for thread.Format.
    /// </summary>
    public void CopyPersons(ThreadedCommentCollection targetThreads, EntryOwner persons)
    {
        foreach (var thread in targetThreads.Threads)
        {
            var person = ((EntryOwner)worksheet.Workbook.Extensions).FindEntry(thread.Name);
            var existing = persons.GetEntry(person.Name);
            if (existing == null)
            {
                persons.GetEntries().Add(person.Duplicate());
            }
            else
            {
                thread.Name = existing.Id;
            }
            CopyPersons(thread.Format, persons);
        }
    }

    /// <summary>
    /// Source is cleared before the target's destination; the moved threads are clones that keep
    /// their ids, unlike CopyRange.
    /// </summary>
    public void MoveRange(CellRange4 source, int row, int column, INoteCollection target)
    {
        var moved = GetThreadsInRange(source);
        var destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
        RemoveInRange(source);
        target.RemoveInRange(destination);
        int rowOffset = row - source.Row;
        int columnOffset = column - source.Column;
        foreach (var thread in moved)
        {
            thread.Address = new CellRange4(thread.Address.Row + rowOffset, thread.Address.Column + columnOffset, thread.Address.RowCount, thread.Address.ColumnCount);
            SyncReplies(thread);
            int index = ((SheetThreadedCommentManager)target).GetIndex(thread.Address);
            target.Threads.Threads.Insert(index, thread);
        }
    }

    /// <summary>
    /// MemberwiseClone copies the fields, then worksheet is repointed and threads and drawings are
    /// replaced by their Clone results; fields not yet created stay null.
    /// </summary>
    public SheetThreadedCommentManager CloneForSheet(Worksheet4 sheet)
    {
        var copy = (SheetThreadedCommentManager)MemberwiseClone();
        copy.worksheet = sheet;
        if (threads != null)
        {
            copy.threads = threads.Clone();
        }
        if (drawings != null)
        {
            copy.drawings = drawings.Clone();
        }
        return copy;
    }

    /// <summary>
    /// Copies the thread's Address onto every entry of thread.Format.Threads.
    /// </summary>
    private void SyncReplies(DrawingObject thread)
    {
        var address = thread.Address;
        foreach (DrawingObject reply in thread.Format.Threads)
        {
            reply.Address = address;
        }
    }

    private void ResetReplyIds(DrawingObject thread)
    {
        string parentId = thread.Id;
        foreach (DrawingObject reply in thread.Format.Threads)
        {
            reply.Id = System.Guid.NewGuid().ToString();
            reply.Tag = parentId;
        }
    }
}
