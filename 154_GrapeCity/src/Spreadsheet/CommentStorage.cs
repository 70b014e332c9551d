/*
 * Stores a worksheet's comments in a sparse row/column matrix of CommentBase values, which come in
 * two kinds. A legacy Comment owns a CellNote that is placed in the worksheet's drawing layer. A
 * ThreadedComment is indexed by its Guid in a lookup dictionary. SetCore detaches the old value
 * and attaches the new one, so the two counters, the lookup and the drawing stay in step with the
 * matrix. Copy, move, swap and row/column insertion or removal use the base matrix operations,
 * then fix each comment's stored Row/Column and the anchors of its cell note.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents comment storage for specified worksheet.
    /// </summary>
    sealed class CommentStorage : CellMatrix<CommentBase>
    {
        /// <summary>
        /// Owning worksheet. It gives access to the workbook (hover comment, authors), the workbook
        /// set (user name), the drawing layer for cell notes, and the row count. SetCore tests it
        /// for null before adding a note, but most other members dereference it directly.
        /// </summary>
        internal Worksheet _worksheet;
        /// <summary>
        /// Maps each stored threaded comment's _id to the comment. SetCore and ClearInternal add
        /// and remove entries, and TryGetThreadedComment and CreateNewGuid use it to test whether
        /// an id is already taken in this sheet.
        /// </summary>
        internal Dictionary<Guid, ThreadedComment> _threadedCommentsLookup;
        /// <summary>
        /// Number of legacy Comment values currently stored. While both counters are zero,
        /// ClearInternal and the insert/remove overrides do nothing at all, not even the base call.
        /// </summary>
        internal int _commentCount;
        internal int _threadedCommentCount;

        /// <summary>
        /// Initialize a new instance of CommentStorage class.
        /// </summary>
        /// <param name="worksheet">Specified worksheet.</param>
        public CommentStorage(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _threadedCommentsLookup = new Dictionary<Guid, ThreadedComment>();
        }

        /// <summary>
        /// Sum of both counters. Any other CommentBase subclass written into the matrix is not
        /// counted.
        /// </summary>
        internal int Count { get { return _commentCount + _threadedCommentCount; } }

        /// <summary>
        /// Replaces the value of one cell. The old value is detached first. A threaded comment
        /// leaves the lookup. A legacy comment is hidden if it is the workbook's hover comment, and
        /// its cell note is deleted. Each removal lowers the matching counter.
        /// </summary>
        private protected override void SetCore(int row, int column, CommentBase value)
        {
            CommentBase old;
            old = this[row, column];
            if (old != null)
            {
                ThreadedComment threadedComment = old as ThreadedComment;
                if (threadedComment != null)
                {
                    _threadedCommentsLookup.Remove(threadedComment._id);
                    _threadedCommentCount--;

                    //ThreadedComment don't have cellnote
                }
                else
                {
                    Comment legacycomment = old as Comment;
                    if (legacycomment != null)
                    {
                        if (legacycomment == _worksheet.Workbook.HoverComment)
                        {
                            legacycomment.Visible = false;
                        }
                        legacycomment._cellNote.DeleteCore(true, false);
                        _commentCount--;
                    }
                }
            }
            // The old value is read and detached before the base overwrites the cell, because
            // afterwards it can no longer be reached.
            base.SetCore(row, column, value);

            // The new comment records this storage and its cell position, so it can later find its
            // storage and report where it sits.
            if (value != null)
            {
                //old may be null
                value._commentStorage = this;
                value.Row = row;
                value.Column = column;

                ThreadedComment threadedComment = value as ThreadedComment;
                if (threadedComment != null)
                {
                    // Dictionary.Add throws if another stored threaded comment has the same _id.
                    // This is why copies within the same workbook set get fresh ids before being
                    // written.
                    _threadedCommentsLookup.Add(threadedComment._id, threadedComment);
                    _threadedCommentCount++;
                    //ThreadedComment don't have its Cellnote
                    return;
                }

                Comment legacycomment = value as Comment;
                if (legacycomment != null)
                {
                    // The note is only added to the drawing when there is a worksheet and the
                    // comment has a note. The legacy counter is raised in every case.
                    if (_worksheet != null)
                    {
                        if (legacycomment._cellNote != null)
                        {
                            //create cell note for the comment, but don't make it visible
                            _worksheet.Drawing.Add(legacycomment._cellNote, -1, true, true);
                        }
                    }
                    _commentCount++;
                }
            }
        }

        /// <summary>
        /// Remove comments in specified range.
        /// </summary>
        /// <param name="row">First row index.</param>
        /// <param name="column">First column index.</param>
        /// <param name="rowCount">Specified number of rows.</param>
        /// <param name="columnCount">Specified number of columns.</param>
        public override void Clear(int row, int column, int rowCount, int columnCount)
        {
            bool isThreadCommentCleared;
            // The flag reporting cleared threaded comments is discarded by this public entry
            // point.
            ClearInternal(row, column, rowCount, columnCount, out isThreadCommentCleared);
        }

        /// <summary>
        /// Removes every comment in the inclusive range from row to row + rowCount - 1 and from
        /// column to column + columnCount - 1. For example, row 2 with rowCount 3 covers rows 2, 3
        /// and 4. The out flag tells whether any threaded comment was among them. Each item is
        /// detached the same way SetCore detaches an old value. The counts are summed in the loop
        /// and subtracted once afterwards, and base.Clear then empties the cells.
        /// </summary>
        internal void ClearInternal(int row, int column, int rowCount, int columnCount, out bool isThreadCommentCleared)
        {
            isThreadCommentCleared = false;
            if (_commentCount != 0 || _threadedCommentCount != 0)
            {
                int countThreadedComments;
                countThreadedComments = 0;
                int countComments;
                countComments = 0;
                foreach (var item in this.EnumerateNonEmptyItems(row, column, row + rowCount - 1, column + columnCount - 1))
                {
                    CommentBase comment;
                    comment = item.Value;
                    ThreadedComment threadedComment = comment as ThreadedComment;
                    if (threadedComment != null)
                    {
                        _threadedCommentsLookup.Remove(threadedComment._id);
                        countThreadedComments++;

                        isThreadCommentCleared = true;
                    }
                    else
                    {
                        Comment legacyComment = comment as Comment;
                        if (legacyComment != null)
                        {
                            if (legacyComment == _worksheet.Workbook.HoverComment)
                            {
                                legacyComment.Visible = false;
                            }
                            legacyComment._cellNote.DeleteCore(true, false);
                            countComments++;
                        }
                    }
                }
                // The counters are only lowered after enumeration ends, so the matrix is not
                // changed while it is being walked.
                _threadedCommentCount -= countThreadedComments;
                _commentCount -= countComments;
                base.Clear(row, column, rowCount, columnCount);
            }
        }

        internal override void Copy(int fromRow, int fromColumn, CellMatrix<CommentBase> target, int toRow, int toColumn, int rowCount, int columnCount, bool insideMove, bool notifyUI)
        {
            bool isThreadCommentChanged;
            // Comment locations are not kept, and no list collects the cloned comments. Threaded
            // ids are renewed whenever CopyInternal finds the copy is internal to the workbook
            // set.
            CopyInternal(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, insideMove, notifyUI, false, out isThreadCommentChanged, null);
        }

        /// <summary>
        /// Copies the comments of a source range in this storage to target at the same relative
        /// offsets. Unless skipBlanks is set, the destination is cleared first. The copy counts as
        /// internal when target is this storage, or another CommentStorage in the same workbook
        /// set. That flag is passed on as generateNewId, so threaded copies get ids that do not
        /// clash with the originals. A target that is not a CommentStorage is never internal,
        /// except when it is this storage.
        /// </summary>
        internal void CopyInternal(int fromRow, int fromColumn, CellMatrix<CommentBase> target, int toRow, int toColumn, int rowCount, int columnCount, bool insideMove, bool notifyUI, bool keepCommentLocation, out bool isThreadCommentChanged, List<ICommentThreaded> comments = null, bool skipBlanks = false)
        {
            isThreadCommentChanged = false;
            var targetStorage = target as CommentStorage;
            Worksheet targetWorksheet = targetStorage?._worksheet;
            //sheet to self, or inner sheet of the workbook, means internal copy
            bool isinternalcopy = target == this || targetStorage != null && _worksheet._workbookSet == targetWorksheet._workbookSet;
            bool isThreadCommentCopied;
            // When source and destination overlap inside this storage, the source is first
            // snapshotted into a plain CellMatrix. Because the snapshot is not a CommentStorage,
            // no notes are placed and no ids change. Only then is the destination cleared and the
            // snapshot copied back. Without the snapshot, copying rows 0..3 to rows 2..5 would
            // clear rows 2..3 before they were read.
            if (target == this && Reference.IsIntersected(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1))
            {
                var copy = new CellMatrix<CommentBase>();
                //keep the original thread info
                CopyInternal(fromRow, fromColumn, copy, fromRow, fromColumn, rowCount, columnCount, false, notifyUI, keepCommentLocation, out isThreadCommentChanged);
                Clear(toRow, toColumn, rowCount, columnCount);
                CopyCellNote(copy, this, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, insideMove, notifyUI, isinternalcopy, keepCommentLocation, out isThreadCommentCopied, comments);
                isThreadCommentChanged = isThreadCommentChanged || isThreadCommentCopied;
                return;
            }
            // With skipBlanks, destination cells whose source cell is empty keep their existing
            // comments. Only cells that receive a source comment are overwritten, through the
            // indexer.
            if (!skipBlanks)
            {
                target.Clear(toRow, toColumn, rowCount, columnCount);
            }
            CopyCellNote(this, target, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, insideMove, notifyUI, isinternalcopy, keepCommentLocation, out isThreadCommentCopied, comments);
            isThreadCommentChanged = isThreadCommentChanged || isThreadCommentCopied;
        }

        /// <summary>
        /// Clones each non-empty source cell for the target worksheet and writes it at the same
        /// offset from the destination origin. For example, a copy from (2,3) to (10,3) gives
        /// deltaRow 8, so a comment at (4,5) lands at (12,5). For a legacy comment, the cloned note
        /// is also positioned in the target drawing. This is skipped when insideMove is set or the
        /// target has no drawing.
        /// </summary>
        private void CopyCellNote(CellMatrix<CommentBase> source, CellMatrix<CommentBase> target, int fromRow, int fromColumn, int toRow, int toColumn,
            int rowCount, int columnCount, bool insideMove, bool notifyUI, bool generateNewId, bool keepCommentLocation, out bool isThreadCommentCopied, List<ICommentThreaded> comments = null)
        {
            WorksheetDrawing sourceDrawing = _worksheet.Drawing;
            var targetStorage = target as CommentStorage;
            Worksheet targetWorksheet = targetStorage?._worksheet;
            WorksheetDrawing targetDrawing = targetWorksheet?.Drawing;
            int deltaRow = toRow - fromRow;
            int deltaColumn = toColumn - fromColumn;

            isThreadCommentCopied = false;
            foreach (var entry in source.EnumerateNonEmptyItems(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1))
            {
                CellReference key = entry.Key;
                // targetWorksheet is null when target is a plain CellMatrix, so the clone is then
                // made with no worksheet.
                CommentBase value = entry.Value.Clone(targetWorksheet);
                if (comments != null)
                {
                    //if generateNewId is true and you want to find the thread comment in new target, use this List, not get index.
                    comments.Add((ICommentThreaded)value);
                }

                Comment legacyComment = value as Comment;
                if (legacyComment != null)
                {
                    int row, column;
                    row = key.Row + deltaRow;
                    column = key.Column + deltaColumn;

                    // In this case the clone is written directly and no anchors are computed.
                    if (insideMove || targetDrawing == null)
                    {
                        target[row, column] = legacyComment;
                        continue;
                    }
                    CellNote oldCellNote;
                    oldCellNote = ((Comment)entry.Value)._cellNote;
                    // The source note's bounds are read from the source drawing. Only its size is
                    // carried over to the new note's end anchor.
                    var oldBounds = sourceDrawing.GetRectangle(null, oldCellNote, 1, 1, true);
                    CellNote cellNote = legacyComment._cellNote;
                    Placement placement;
                    placement = cellNote._placement;
                    // _cellNote is cleared around the indexer write, so SetCore counts the comment
                    // without adding the note yet. The note is added below, once its anchors and
                    // placement are set.
                    legacyComment._cellNote = null;
                    target[row, column] = legacyComment;
                    legacyComment._cellNote = cellNote;
                    AnchorPoint start, end;
                    // When keepCommentLocation is set, the clone's note reuses the source note's
                    // anchors and placement unchanged.
                    if (keepCommentLocation)
                    {
                        start = oldCellNote._startAnchorPoint;
                        end = oldCellNote._endAnchorPoint;

                        cellNote._placement = oldCellNote._placement;
                    }
                    else
                    {
                        //Just realise move_and_size (excel), new CellNote's position is the same as the origin cell(-10, +15) 
                        start = new AnchorPoint(row, -10, column + 1, 15);
                        // The note's corner is anchored at the target row with offset -10 and at
                        // the next column with offset 15. That anchor is converted to absolute
                        // coordinates, the rectangle is pulled inside the layout, and the result
                        // is turned back into a start anchor measured from the origin. The end
                        // anchor holds the original height and width.
                        targetDrawing.GetDistance(ref AnchorPoint.Origin, ref start, out double locationX, out double locationY, 1, 1);
                        oldBounds.Location = new GrapeCity.Drawing.Point(locationX, locationY);
                        targetDrawing.PullRectangleInsideLayout(ref oldBounds);

                        start = targetDrawing.MoveBy(AnchorPoint.Origin, oldBounds.left, oldBounds.top, 1);
                        end = new AnchorPoint(0, oldBounds.Height, 0, oldBounds.Width);
                        // Placement is Move while the note is added to the drawing. The saved
                        // placement is then restored through the Placement property, not the
                        // field.
                        cellNote._placement = Placement.Move;


                    }

                    cellNote._startAnchorPoint = start;
                    cellNote._endAnchorPoint = end;
                    targetDrawing.Add(cellNote, -1, true, true);

                    cellNote.Placement = placement;
                    // Without notifyUI, the note is placed but the UI is not told.
                    if (!notifyUI)
                    {
                        continue;
                    }
                    cellNote.NotifyUI(true, true, true);
                    continue;
                }

                ThreadedComment threadedComment = value as ThreadedComment;
                if (threadedComment != null)
                {
                    // The thread and its replies get ids that are not yet in the target lookup.
                    // This way, SetCore's Add does not collide with the original thread that is
                    // still stored.
                    if (generateNewId)
                    {
                        CreateNewGuid(threadedComment, targetStorage);
                        //parentId is same except the threadedCommentId
                        ReGenerateGuid4Replies(threadedComment, targetStorage);
                    }
                    target[key.Row + deltaRow, key.Column + deltaColumn] = value;
                    isThreadCommentCopied = true;
                }
            }
        }

        /// <summary>
        /// re-generate id for thread comments, before move to new place.
        /// </summary>
        /// <param name="threadedComment"></param>
        /// <param name="commentStorage"></param>
        private void CreateNewGuid(ThreadedComment threadedComment, CommentStorage commentStorage)
        {
            ThreadedComment t;
            do
            {
                threadedComment._id = Guid.NewGuid();
            }
            while (commentStorage.TryGetThreadedComment(threadedComment._id, out t)); // loop, to make new guid for duplicate one
        }

        /// <summary>
        /// Walks the replies in order and gives them new ids. A reply whose _dateTime equals the
        /// previous reply's has its own ReGenerateGuid called with the previous reply's already
        /// renewed id. Every other reply gets an independent id from CreateNewGuid. For times t1,
        /// t1, t2, replies 0 and 2 use CreateNewGuid, and reply 1 is given reply 0's new id. Null
        /// or empty reply lists are left untouched.
        /// </summary>
        private void ReGenerateGuid4Replies(ThreadedComment threadedComment, CommentStorage commentStorage)
        {
            int replyCount = 0;
            if (threadedComment._replies != null)
            {
                if ((replyCount = threadedComment._replies.Count) > 0)
                {
                    for (
                        int i = 0;
                        i < replyCount;
                        i++)
                    {
                        //if need multiple replies, and its time is null, it means inform
                        //if there is, it means answer the question, no need to generate new guid
                        if (i > 0 && threadedComment._replies[i]._dateTime == threadedComment._replies[i - 1]._dateTime)
                        {
                            threadedComment._replies[i].ReGenerateGuid(threadedComment._replies[i], commentStorage, threadedComment._replies[i - 1]._id);
                            continue;
                        }
                        CreateNewGuid(threadedComment._replies[i], commentStorage);
                    }
                }
            }
        }

        /// <summary>
        /// Move comments.
        /// </summary>
        /// <param name="fromRow">From row index.</param>
        /// <param name="fromColumn">From column index.</param>
        /// <param name="target">Target CellMatrix.</param>
        /// <param name="toRow">To row index.</param>
        /// <param name="toColumn">To column index.</param>
        /// <param name="rowCount">Specified number of rows.</param>
        /// <param name="columnCount">Specified number of columns.</param>
        public override void Move(int fromRow, int fromColumn, CellMatrix<CommentBase> target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            bool isThreadCommentMoved;
            // The flag reporting whether any threaded comment was moved is discarded here.
            MoveInternal(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, out isThreadCommentMoved);
        }

        /// <summary>
        /// Moves comments from a source range to target, then fixes their positions and notes. For
        /// an overlapping move inside this storage, the source is snapshotted into a plain
        /// CellMatrix, and both ranges are cleared. Each snapshot comment is then written back at
        /// its recorded Row/Column, the source position, so base.Move can relocate it like the
        /// non-overlapping case. Otherwise only the destination is cleared, so comments already
        /// there are removed through the target's Clear rather than overwritten.
        /// </summary>
        internal void MoveInternal(int fromRow, int fromColumn, CellMatrix<CommentBase> target, int toRow, int toColumn, int rowCount, int columnCount, out bool isThreadCommentMoved)
        {
            bool isintramovefordest;
            isintramovefordest = target == this;
            if (isintramovefordest && Reference.IsIntersected(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1))
            {
                var copy = new CellMatrix<CommentBase>();
                this.Copy(fromRow, fromColumn, copy, fromRow, fromColumn, rowCount, columnCount, false, false);
                this.Clear(fromRow, fromColumn, rowCount, columnCount);
                this.Clear(toRow, toColumn, rowCount, columnCount);
                foreach (var item in copy.EnumerateNonEmptyItems(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1))
                {
                    var comment = item.Value;
                    this[comment.Row, comment.Column] = comment;
                }
            }
            else
            {
                target.Clear(toRow, toColumn, rowCount, columnCount);
            }
            base.Move(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount);

            var notifyComments = new GrapeCity.CalcEngine.DynamicArray<CellNote>(0);
            var targetStorage = target as CommentStorage;
            WorksheetDrawing sourceDrawing = this._worksheet.Drawing;
            // From here on, target must be a CommentStorage with a worksheet, because its drawing
            // is dereferenced.
            WorksheetDrawing targetDrawing = targetStorage._worksheet.Drawing;
            isThreadCommentMoved = false;
            int deltaRow = toRow - fromRow;
            int deltaColumn = toColumn - fromColumn;
            foreach (CommentBase comment in target.EnumerateNonEmptyValues(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1))
            {
                // Only moves within this storage shift the stored Row/Column by the delta. For
                // example, in a move from (2,3) to (5,3), a comment at (2,4) is placed at (5,4) by
                // base.Move, and its Row becomes 2 + 3 = 5.
                if (isintramovefordest)
                {
                    comment.Row += deltaRow;
                    comment.Column += deltaColumn;
                }
                Comment legacyComment = comment as Comment;
                if (legacyComment != null)
                {
                    CellNote cellNote = legacyComment._cellNote;
                    //special calc for cell move
                    AnchorPoint start = new AnchorPoint(fromRow, 0, fromColumn, 0);
                    AnchorPoint end = new AnchorPoint(toRow, 0, toColumn, 0);
                    targetDrawing.GetDistance(ref start, ref end, out double locationX, out double locationY, 1, 1);
                    if (targetDrawing.CanMove(new DrawingObject[] { cellNote }, ref locationX, ref locationY, false, this._worksheet.View.DisplayFormulas, 1))
                    {
                        targetDrawing.MoveBy(cellNote, locationX, locationY, this._worksheet.View.DisplayFormulas);
                    }
                    else //move and size with cell
                    {
                        //Just realise move_and_size (excel), new CellNote's position is the same as the origin cell(-10, +15) 
                        WorksheetDrawing worksheetDrawing = cellNote.WorksheetDrawing;
                        Placement oldPlacement = cellNote._placement;
                        var oldBounds = worksheetDrawing.GetRectangle(null, cellNote, 1, 1, true);
                        start = new AnchorPoint(legacyComment.Row, -10, legacyComment.Column + 1, 15);
                        worksheetDrawing.GetDistance(ref AnchorPoint.Origin, ref start, out double locationX1, out double locationY1, 1, 1);
                        oldBounds.Location = new GrapeCity.Drawing.Point(locationX1, locationY1);
                        worksheetDrawing.PullRectangleInsideLayout(ref oldBounds);

                        start = worksheetDrawing.MoveBy(AnchorPoint.Origin, oldBounds.left, oldBounds.top, 1);
                        end = new AnchorPoint(0, oldBounds.Height, 0, oldBounds.Width);
                        cellNote._placement = Placement.Move;
                        cellNote._startAnchorPoint = start;
                        cellNote._endAnchorPoint = end;

                        cellNote.Placement = oldPlacement;
                        worksheetDrawing.InvalidateLayout(cellNote, true, false, true);

                    }
                    notifyComments.Add(cellNote);
                    continue;
                }

                ThreadedComment threadedComment = comment as ThreadedComment;
                if (threadedComment != null)
                {
                    isThreadCommentMoved = true;
                }
            }

            // Notes are collected during the loop and notified only after all of them are
            // repositioned, and only when the target worksheet is active.
            if (targetStorage._worksheet.IsActive)
            {
                int size = notifyComments._size;
                if (size > 0)
                {
                    CellNote[] array = notifyComments._innerArray;
                    for (int i = 0; i < size; i++)
                    {
                        array[i].NotifyUI(true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Before the base moves the sparse entries, the note of each legacy comment is notified
        /// with false as its first argument. The walk covers every non-empty entry of source, not
        /// only those from sourceIndex for length entries.
        /// </summary>
        public override void MoveRange(SparseArray<CommentBase> source, int sourceIndex, SparseArray<CommentBase> target, int targetIndex, int length)
        {
            //un-attach
            long key = source.NextNonEmptyQuickAccessKey(-1, out CommentBase cell);
            while (key != -1)
            {
                Comment legacyComment = cell as Comment;
                if (legacyComment != null)
                {
                    legacyComment._cellNote.NotifyUI(false, true, true); //need to check whether should update, because cross band
                }
                key = source.NextNonEmptyQuickAccessKey(key, out cell);
            }

            base.MoveRange(source, sourceIndex, target, targetIndex, length);
        }

        /// <summary>
        /// Swap two ranges of comments.
        /// </summary>
        /// <param name="row">Range 1 row index.</param>
        /// <param name="column">Range 1 column index.</param>
        /// <param name="toRow">Range 2 row index.</param>
        /// <param name="toColumn">Range 2 column index.</param>
        /// <param name="rowCount">Number of rows to swap.</param>
        /// <param name="columnCount">Number of columns to swap.</param>
        public override void Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Exchanges two equal-sized ranges. Range 1 is copied into a scratch matrix at range
            // 2's coordinates. Range 2 is then moved onto range 1 in this storage, and the scratch
            // contents are moved into range 2.
            var temporaryStorage = new CellMatrix<CommentBase>();
            this.Copy(row, column, temporaryStorage, toRow, toColumn, rowCount, columnCount);
            this.Move(toRow, toColumn, this, row, column, rowCount, columnCount);
            temporaryStorage.Move(toRow, toColumn, this, toRow, toColumn, rowCount, columnCount); //notify ui
        }

        /// <summary>
        /// Insert columns.
        /// </summary>
        /// <param name="column">Specified column index.</param>
        /// <param name="columnCount">Number of rows to insert.</param>
        public override void InsertColumns(int column, int columnCount)
        {
            // The base shifts the cells first. Then every comment at or right of column +
            // columnCount has its Column raised. For example, inserting 2 at column 3 moves a
            // comment from 5 to 7, the scan starts at 5, and its Column becomes 5 + 2 = 7. A
            // comment at column 2 is not touched.
            if (_commentCount != 0 || _threadedCommentCount != 0)
            {
                base.InsertColumns(column, columnCount); //do not consider NativeUI and Screen
                column += columnCount;
                foreach (CommentBase comment in this.EnumerateNonEmptyValues(0, column, int.MaxValue, int.MaxValue))
                {
                    //Note HoverComment will be set new row/column in Worksheet.InsertColumns
                    comment.Column += columnCount;
                }
            }
        }

        /// <summary>
        /// Remove columns.
        /// </summary>
        /// <param name="column">Specified column index.</param>
        /// <param name="columnCount">Number of columns to insert.</param>
        public override void RemoveColumns(int column, int columnCount)
        {
            // After the base removes the columns, every comment found at or right of the first
            // removed column has its Column lowered. For example, removing 2 at column 3 leaves a
            // comment from 6 at 4, and its Column becomes 6 - 2 = 4.
            if (_commentCount != 0 || _threadedCommentCount != 0)
            {
                base.RemoveColumns(column, columnCount); //do not consider NativeUI and Screen
                foreach (CommentBase comment in this.EnumerateNonEmptyValues(0, column, int.MaxValue, int.MaxValue))
                {
                    //Note HoverComment will be set new row/column in Worksheet.RemoveColumns
                    comment.Column -= columnCount;
                }
            }
        }

        /// <summary>
        /// Insert rows.
        /// </summary>
        /// <param name="row">Specified row index.</param>
        /// <param name="rowCount">Number of rows to insert.</param>
        public override void InsertRows(int row, int rowCount)
        {
            // Same scheme as InsertColumns, applied to rows. Comments whose new row is at or below
            // row + rowCount have their Row raised by rowCount.
            if (_commentCount != 0 || _threadedCommentCount != 0)
            {
                base.InsertRows(row, rowCount); //do not consider NativeUI and Screen
                row += rowCount;
                foreach (CommentBase comment in this.EnumerateNonEmptyValues(row, 0, int.MaxValue, int.MaxValue))
                {
                    //Note HoverComment will be set new row/column in Worksheet.InsertRows
                    comment.Row += rowCount;
                }
            }
        }

        /// <summary>
        /// Remove rows.
        /// </summary>
        /// <param name="row">Specified row index.</param>
        /// <param name="rowCount">Number of rows to insert.</param>
        public override void RemoveRows(int row, int rowCount)
        {
            // Same scheme as RemoveColumns, applied to rows. Comments found at or below the first
            // removed row have their Row lowered by rowCount.
            if (_commentCount != 0 || _threadedCommentCount != 0)
            {
                base.RemoveRows(row, rowCount); //do not consider NativeUI and Screen
                foreach (CommentBase comment in this.EnumerateNonEmptyValues(row, 0, int.MaxValue, int.MaxValue))
                {
                    //Note HoverComment will be set new row/column in Worksheet.RemoveRows
                    comment.Row -= rowCount;
                }
            }
        }

        internal string GetCurrentUser()
        {
            return _worksheet._workbookSet.UserName;
        }

        internal bool TryGetThreadedComment(Guid id, out ThreadedComment threadedComment)
        {
            // Only this sheet's lookup is searched.
            return _threadedCommentsLookup.TryGetValue(id, out threadedComment);
        }

        /// <summary>
        /// return comment by specified index.
        /// </summary>
        /// <param name="index">index of comment to get.</param>
        /// <returns></returns>
        internal Comment GetLegacyComment(int index)
        {
            SparseArray<SparseArray<CommentBase>> rows = _cells;
            long rowK = rows.NextNonEmptyQuickAccessKey(-1, out SparseArray<CommentBase> row, out int rowIndex);
            while (rowK != -1 && rowIndex <= int.MaxValue)
            {
                long k = row.NextNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (k != -1 && columnIndex <= int.MaxValue)
                {
                    Comment legacyComment = cell as Comment;
                    if (legacyComment != null)
                    {
                        if (index == 0)
                        {
                            return legacyComment;
                        }
                        index--;

                    }
                    k = row.NextNonEmptyQuickAccessKey(k, out cell, out columnIndex);
                }
                rowK = rows.NextNonEmptyQuickAccessKey(rowK, out row, out rowIndex);
            }
            return null;
        }

        /// <summary>
        /// Like GetLegacyComment, but it counts every stored comment of either kind.
        /// </summary>
        internal CommentBase GetComment(int index)
        {
            SparseArray<SparseArray<CommentBase>> rows = _cells;
            long rowK = rows.NextNonEmptyQuickAccessKey(-1, out SparseArray<CommentBase> row, out int rowIndex);
            while (rowK != -1 && rowIndex <= int.MaxValue)
            {
                long k = row.NextNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (k != -1 && columnIndex <= int.MaxValue)
                {
                    if (index == 0)
                    {
                        return cell;
                    }
                    index--;

                    k = row.NextNonEmptyQuickAccessKey(k, out cell, out columnIndex);
                }
                rowK = rows.NextNonEmptyQuickAccessKey(rowK, out row, out rowIndex);
            }
            return null;
        }


        /// <summary>
        /// Load worksheet comments.
        /// </summary>
        /// <param name="comments">Comments array to load.</param>
        internal void LoadLegacyCommentsAfterImport(DynamicArray<Comment> comments)
        {
            comments.Sort();
            Comment[] array = comments._innerArray;
            for (int i = 0, size = comments._size; i < size; i++)
            {
                Comment comment = array[i];
                CellNote cellNote = comment._cellNote;

                RichText text = comment._richText;
                if (text != null && text._runs._size > 0 && cellNote._txBody != null)
                {
                    RichText.Run run = text._runs._innerArray[0];
                    cellNote._txBody[0].DefaultFormat.ApplyFont(_worksheet.Workbook, run._font);
                }

                this[comment.Row, comment.Column] = comment;
            }
        }

        internal Authors Authors
        {
            get
            {
                return this._worksheet._workbook.Authors;
            }
        }

        /// <summary>
        /// Returns the smallest column holding a visible legacy Comment, or int.MaxValue when there
        /// is none. Each row is scanned left to right. The scan of a row stops at its first visible
        /// comment, or as soon as the column reaches the current minimum, since nothing further
        /// right can lower it.
        /// </summary>
        internal int FirstNonEmptyCommentColumn()
        {
            SparseArray<SparseArray<CommentBase>> rows = _cells;
            int min = int.MaxValue;
            long rowK = rows.NextNonEmptyQuickAccessKey(-1, out SparseArray<CommentBase> row, out int rowIndex);
            while (rowK != -1)
            {
                long k = row.NextNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (columnIndex != -1)
                {
                    if (columnIndex >= min)
                    {
                        break;
                    }
                    Comment comment = cell as Comment;
                    if (comment != null && comment.Visible)
                    {
                        min = columnIndex;
                        break;
                    }
                    k = row.NextNonEmptyQuickAccessKey(k, out cell, out columnIndex);
                }
                rowK = rows.NextNonEmptyQuickAccessKey(rowK, out row, out rowIndex);
            }
            return min;
        }

        internal int FirstNonEmptyCommentRow()
        {
            var cells = _cells;

            // Returns the first row, in ascending order, that holds a visible legacy Comment, or
            // -1. The scan stops once a row index reaches _worksheet.RowCount - 1. Within a row,
            // columns are scanned until columnIndex is -1.
            for (int row = NextNonEmptyRow(-1); row >= 0 && row < _worksheet.RowCount - 1; row = NextNonEmptyRow(row))
            {
                var rowArray = _cells[row];
                long column = rowArray.NextNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (columnIndex != -1)
                {
                    Comment comment = cell as Comment;
                    if (comment != null && comment.Visible)
                    {
                        return row;
                    }
                    column = rowArray.NextNonEmptyQuickAccessKey(column, out cell, out columnIndex);
                }
            }
            return -1;
        }

        internal int LastNonEmptyCommentRow()
        {
            int row = PreviousNonEmptyRow(-1);
            var cells = _cells;
            // Rows beyond RowCount - 1 are skipped. Returns -1 when no visible legacy comment is found.
            while (row >= 0 && row <= _worksheet.RowCount - 1)
            {
                var rowArray = _cells[row];
                // Within each row, columns are scanned right to left, and the first visible legacy
                // comment found ends the whole search.
                long column = rowArray.PreviousNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (columnIndex != -1)
                {
                    //Note we do not check whether Comment._cellNote != null, because RemoveThreadedRepliesAndCellNote removes Comment._cellNote.
                    //But Keep the Comment in commentstorage ready for ThreadedComments comes from inform
                    Comment comment = cell as Comment;
                    if (comment != null && comment.Visible)
                    {
                        return row;
                    }
                    column = rowArray.PreviousNonEmptyQuickAccessKey(column, out cell, out columnIndex);
                }
                row = PreviousNonEmptyRow(row);
            }
            return -1;
        }

        /// <summary>
        /// Returns the largest column holding a visible legacy Comment, or -1 when there is none.
        /// Each row is scanned right to left. The scan of a row stops at its first visible comment,
        /// or once the column is at or below the current maximum.
        /// </summary>
        internal int LastNonEmptyCommentColumn()
        {
            var cells = _cells;
            int max = -1;
            long rowK = cells.NextNonEmptyQuickAccessKey(-1, out SparseArray<CommentBase> row, out int rowIndex);
            while (rowK != -1)
            {
                long k = row.PreviousNonEmptyQuickAccessKey(-1, out CommentBase cell, out int columnIndex);
                while (columnIndex != -1)
                {
                    if (columnIndex <= max)
                    {
                        break;
                    }
                    //Note we do not check whether Comment._cellNote != null, because RemoveThreadedRepliesAndCellNote removes Comment._cellNote.
                    //But Keep the Comment in commentstorage ready for ThreadedComments comes from inform
                    Comment comment = cell as Comment;
                    if (comment != null && comment.Visible)
                    {
                        max = columnIndex;
                        break;
                    }
                    k = row.PreviousNonEmptyQuickAccessKey(k, out cell, out columnIndex);
                }
                rowK = cells.NextNonEmptyQuickAccessKey(rowK, out row, out rowIndex);
            }
            return max;
        }
    }
}
