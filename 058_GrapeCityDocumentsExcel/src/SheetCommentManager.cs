/*
 * Keeps a worksheet's cell comments and their VML shape groups in step with structural edits to
 * the sheet. All comments live in one CommentCollection2; Add inserts at a row-then-column
 * position, and the shift, delete and insert methods rewrite each affected comment's Range as a
 * new single-cell range. Copy and move work on clones taken by GetCommentsInRange and re-map
 * author indexes into the target's list. Comments and Drawings are created on first read, so
 * methods use them without null checks.
 */
namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;

using System.Collections.Generic;

internal class SheetCommentManager : ICommentCollection, IAutoFilterHost, ICommentManager
{
    private Worksheet4 worksheet;
    private CommentCollection2 comments;
    private VmlDrawing2 drawings;

    /// <summary>
    /// Searches a range that starts at row 0, column 0 and spans 1048576 rows and 16384 columns.
    /// </summary>
    public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

    /// <summary>
    /// Merges every comment range into an IntervalList, trims it to rng and turns its Bounds into a
    /// range; when nothing remains, the sentinels keep their int.MaxValue and int.MinValue values
    /// and CellRange4.Empty comes back unchanged.
    /// </summary>
    public CellRange4 GetUsedRange(CellRange4 rng)
    {
        CellRange4 usedRange = CellRange4.Empty;

        var minRow = int.MaxValue;
        var maxRow = int.MinValue;
        var minColumn = int.MaxValue;
        var maxColumn = int.MinValue;

        var indexRangeList = new IntervalList();
        foreach (var item in Comments.Comments)
        {
            indexRangeList.AddRegion(item.Range);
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
            // The count is EndRow minus FirstRow as reported by Bounds, e.g. FirstRow 2 and EndRow
            // 5 give Row 2 and RowCount 3.
            usedRange.RowCount = maxRow - minRow;
        }

        if (minColumn != int.MaxValue && maxColumn != int.MinValue)
        {
            usedRange.Column = minColumn;
            usedRange.ColumnCount = maxColumn - minColumn;
        }

        return usedRange;
    }

    public CommentCollection2 Comments
    {
        get
        {
            if (comments == null)
            {
                comments = new CommentCollection2();
            }
            return comments;
        }
        set => comments = value;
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

    public SheetCommentManager(Worksheet4 worksheet)
    {
        this.worksheet = worksheet;
    }

    #region Find comment
    /// <summary>
    /// Gets the shape of the comment at a given cell
    /// </summary>
    /// <param name="address">The cell whose comment shape will be returned.</param>
    /// <returns>The found shape, or null.</returns>
    public VmlShape FindShape(CellRange4 address)
    {
        // Returns the first shape in group order on the top-left cell of address; the size of
        // address is not compared.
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


    /// <summary>
    /// Returns the comment shapes of the worksheet as a dictionary, with keys being the cell addresses.
    /// </summary>
    /// <returns>The dictionary.</returns>
    public Dictionary<string, VmlShape> GetCellMap()
    {
        Dictionary<string, VmlShape> collection = new Dictionary<string, VmlShape>();
        foreach (VmlDrawing3 group in Drawings.ShapeGroups)
        {
            foreach (VmlShape shape in group.Shapes)
            {
                // The key is the ToString text of a one-cell range; when two shapes share a cell,
                // the first one found is kept.
                var str = new CellRange4(shape.Row, shape.Column, 1, 1).ToString();
                if (!collection.ContainsKey(str))
                {
                    collection.Add(str, shape);
                }
            }
        }
        return collection;
    }
    #endregion

    /// <summary>
    /// Returns null and changes nothing when a comment with an equal Range already exists;
    /// otherwise it builds a one-run comment, inserts it in sorted order and has the sheet's
    /// ShapeCollection2 create its shape.
    /// </summary>
    public ShapeBase Add(CellRange4 range,
        string text,
        string commentName)
    {
        foreach(var comment in Comments.Comments)
        {
            if (range.Equals(comment.Range))
                return null;
        }

        var newComment = new Comment2();
        newComment.Range = range;
        // Takes the last entry of the author list; on a new collection that is the seeded entry at
        // index 0.
        newComment.AuthorIndex = Comments.Authors.Count - 1;
        newComment.TextRuns.Add(new DefaultRichTextFormat() { Text = text });

        var index = GetIndex(range);
        Comments.Comments.Insert(index, newComment);
        return ((ShapeCollection2)worksheet.Shapes).AddCommentShape(newComment, text, commentName);
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not skip the item that slides into a removed slot.
    /// </summary>
    public void RemoveInRange(CellRange4 range)
    {
        for (var i = Comments.Comments.Count - 1; i >= 0; i--)
        {
            var comment = Comments.Comments[i];
            if (range.Contains(comment.Range))
            {
                Comments.Comments.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Each shape gets a new group appended after the existing ones, so FindShape and GetCellMap
    /// reach it after older shapes on the same cell.
    /// </summary>
    public void AddShape(VmlShape commentShape)
    {
        var group = new VmlDrawing3();
        group.Shapes.Add(commentShape);
        Drawings.ShapeGroups.Add(group);
    }

    /// <summary>
    /// Returns the position of the first comment that comes after range in row-then-column order,
    /// or Count to append; e.g. comments at (1,4) and (3,0) with range (1,7) skip the first, stop
    /// at row 3 and return 1.
    /// </summary>
    int GetIndex(CellRange4 range)
    {
        for (var i = 0; i < Comments.Comments.Count; i++)
        {
            var comment = Comments.Comments[i].Range;
            if (range.Row < comment.Row)
                return i;
            if (range.Row == comment.Row && range.Column < comment.Column)
                return i;
        }
        return Comments.Comments.Count;
    }

    /// <summary>
    /// For each range, removes the comments inside it except one lying exactly on the range's
    /// top-left cell; RemoveInRange on the comment's own Range also drops any other comment that
    /// Range contains.
    /// </summary>
    public void RemoveOverlapping(IEnumerable<CellRange4> ranges)
    {
        foreach (var range in ranges)
        {
            for (var i = Comments.Comments.Count - 1; i >= 0; i--)
            {
                var comment = Comments.Comments[i];
                if (range.Contains(comment.Range) &&
                    !comment.Range.Equals(new CellRange4(range.Row, range.Column, 1, 1)))
                {
                    RemoveInRange(comment.Range);
                }
            }
        }
    }

    /// <summary>
    /// Every comment at or below row moves down by count and is rebuilt as a single cell, e.g. row
    /// 5 and count 2 move a comment at row 5 to row 7 and leave one at row 4.
    /// </summary>
    public void ShiftRows(int row, int count)
    {
        foreach (var comment in Comments.Comments)
        {
            if (row <= comment.Range.Row)
            {
                comment.Range = new CellRange4(comment.Range.Row + count, comment.Range.Column, 1, 1);
            }
        }
    }

    /// <summary>
    /// Column form of ShiftRows, e.g. column 3 and count 1 move a comment at column 3 to column 4.
    /// </summary>
    public void ShiftColumns(int column, int count)
    {
        foreach (var comment in Comments.Comments)
        {
            if (column <= comment.Range.Column)
            {
                comment.Range = new CellRange4(comment.Range.Row, comment.Range.Column + count, 1, 1);
            }
        }
    }

    /// <summary>
    /// Comments in rows row through row+count-1 are removed and those below move up by count, e.g.
    /// row 2 and count 3 remove rows 2 to 4 and move row 7 to row 4; the backward loop keeps
    /// indexes valid while Remove shrinks the list.
    /// </summary>
    public void DeleteRows(int row, int count)
    {
        for (var i = Comments.Comments.Count - 1; i >= 0; i--)
        {
            var comment = Comments.Comments[i];
            if (comment.Range.Row >= row)
            {
                if (comment.Range.Row < row + count)
                {
                    Comments.Comments.Remove(comment);
                }
                else
                {
                    comment.Range = new CellRange4(comment.Range.Row - count, comment.Range.Column, 1, 1);
                }
            }
        }
    }

    public void DeleteColumns(int column, int count)
    {
        for (var i = Comments.Comments.Count - 1; i >= 0; i--)
        {
            var comment = Comments.Comments[i];
            if (comment.Range.Column >= column)
            {
                if (comment.Range.Column < column + count)
                {
                    Comments.Comments.Remove(comment);
                }
                else
                {
                    comment.Range = new CellRange4(comment.Range.Row, comment.Range.Column - count, 1, 1);
                }
            }
        }
    }

    /// <summary>
    /// Only comments in the row band of the inserted block (shiftRight) or its column band (shift
    /// down), and at or past its start, move; e.g. shiftRight with row 2, rowCount 2, column 3,
    /// columnCount 1 moves (3,5) to (3,6) and leaves (4,5) where it is.
    /// </summary>
    public void InsertCells(int row, int column, int rowCount, int columnCount, bool shiftRight)
    {
        if (shiftRight)
        {
            foreach (var comment in Comments.Comments)
            {
                if (comment.Range.Column >= column && comment.Range.Row >= row && comment.Range.Row < row + rowCount)
                {
                    comment.Range = new CellRange4(comment.Range.Row, comment.Range.Column + columnCount, 1, 1);
                }
            }
        }
        else
        {
            foreach (var comment in Comments.Comments)
            {
                if (comment.Range.Row >= row && comment.Range.Column >= column && comment.Range.Column < column + columnCount)
                {
                    comment.Range = new CellRange4(comment.Range.Row + rowCount, comment.Range.Column, 1, 1);
                }
            }
        }
    }

    /// <summary>
    /// Within the block's band, comments inside the deleted block are removed and those beyond it
    /// move back by columnCount (shiftLeft) or rowCount; the early return keeps the vertical pass
    /// from also running.
    /// </summary>
    public void DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftLeft)
    {
        if (shiftLeft)
        {
            for (var i = Comments.Comments.Count - 1; i >= 0; i--)
            {
                var comment = Comments.Comments[i];
                if (comment.Range.Column >= column && comment.Range.Row >= row && comment.Range.Row < row + rowCount)
                {
                    if (comment.Range.Column < column + columnCount)
                    {
                        Comments.Comments.Remove(comment);
                    }
                    else
                    {
                        comment.Range = new CellRange4(comment.Range.Row, comment.Range.Column - columnCount, 1, 1);
                    }
                }
            }
            return;
        }
        for (var i = Comments.Comments.Count - 1; i >= 0; i--)
        {
            var comment = Comments.Comments[i];
            if (comment.Range.Row >= row && comment.Range.Column >= column && comment.Range.Column < column + columnCount)
            {
                if (comment.Range.Row < row + rowCount)
                {
                    Comments.Comments.Remove(comment);
                }
                else
                {
                    comment.Range = new CellRange4(comment.Range.Row - rowCount, comment.Range.Column, 1, 1);
                }
            }
        }
    }

    public void CopyRange(CellRange4 source, CellRange4 destination, ICommentCollection target)
    {
        // Tiles source over destination in whole multiples only, e.g. a 2-row source into a 5-row
        // destination gives rowRepeat 2, so the fifth row gets nothing; a source with zero rows or
        // columns throws DivideByZeroException.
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

    public void CopyRange(CellRange4 source, int row, int column, ICommentCollection target)
    {
        // These are clones, so changing their Range and AuthorIndex below leaves this sheet's
        // comments untouched; clearing the destination first replaces comments already there
        // instead of doubling them.
        var copies = GetCommentsInRange(source);
        var destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
        target.RemoveInRange(destination);
        int rowOffset = row - source.Row;
        int columnOffset = column - source.Column;
        foreach (var comment in copies)
        {
            comment.Range = new CellRange4(comment.Range.Row + rowOffset, comment.Range.Column + columnOffset, comment.Range.RowCount, comment.Range.ColumnCount);
            target.Comments.Comments.Add(comment);
            // AuthorIndex still points into this sheet's list here, so the name is read from it
            // and then matched or appended in the target's list, e.g. index 3 here may become
            // index 1 there.
            string author = Comments.Authors[comment.AuthorIndex];
            if (target.Comments.Authors.Contains(author))
            {
                comment.AuthorIndex = target.Comments.Authors.IndexOf(author);
            }
            else
            {
                target.Comments.Authors.Add(author);
                comment.AuthorIndex = target.Comments.Authors.Count - 1;
            }
        }
    }

    /// <summary>
    /// Like CopyRange, but source is cleared in this sheet before destination is cleared in the
    /// target, so with overlapping ranges only the moved clones remain.
    /// </summary>
    public void MoveRange(CellRange4 source, int row, int column, ICommentCollection target)
    {
        var moved = GetCommentsInRange(source);
        var destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
        RemoveInRange(source);
        target.RemoveInRange(destination);
        int rowOffset = row - source.Row;
        int columnOffset = column - source.Column;
        foreach (var comment in moved)
        {
            comment.Range = new CellRange4(comment.Range.Row + rowOffset, comment.Range.Column + columnOffset, comment.Range.RowCount, comment.Range.ColumnCount);
            target.Comments.Comments.Add(comment);
            string author = Comments.Authors[comment.AuthorIndex];
            if (target.Comments.Authors.Contains(author))
            {
                comment.AuthorIndex = target.Comments.Authors.IndexOf(author);
            }
            else
            {
                target.Comments.Authors.Add(author);
                comment.AuthorIndex = target.Comments.Authors.Count - 1;
            }
        }
    }

    public List<Comment2> GetCommentsInRange(CellRange4 range)
    {
        var result = new List<Comment2>();
        foreach (var comment in Comments.Comments)
        {
            if (range.Contains(comment.Range))
                result.Add(comment.Clone());
        }
        return result;
    }

    /// <summary>
    /// MemberwiseClone copies the fields, then worksheet is repointed and comments and drawings are
    /// replaced by their Clone results; fields not yet created stay null in the copy.
    /// </summary>
    public SheetCommentManager CloneForSheet(Worksheet4 sheet)
    {
        var copy = (SheetCommentManager)MemberwiseClone();
        copy.worksheet = sheet;
        if (comments != null)
        {
            copy.comments = comments.Clone();
        }
        if (drawings != null)
        {
            copy.drawings = drawings.Clone();
        }
        return copy;
    }
}
