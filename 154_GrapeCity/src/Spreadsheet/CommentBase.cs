/*
 * Holds what every comment kind shares: author, owning CommentStorage and cell position. Next and
 * Previous walk the storage in row-major order from this cell. Delete clears the cell's slot and
 * signals a repaint, and FetchUserName binds the author to the storage's current user. Clone
 * builds the subclass's own empty instance through CreateInstance and copies the shared fields,
 * looking the author up again when the copy goes to another workbook. Date, Parent, Replies,
 * AddReply and Resolved return defaults for comments without threads.
 */
using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using OpenXmlHelper = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class CommentBase : IEquatable<CommentBase>, ICommentThreaded
    {
        internal Author _author;
        internal CommentStorage _commentStorage;
        private int _row;
        private int _column;

        public int Row { get => _row; set => _row = value; }

        public int Column { get => _column; set => _column = value; }

        internal abstract string GetText();

        public abstract string Text(string text, int start, bool? overwrite);

        IAuthor ICommentThreaded.Author => _author;

        public virtual DateTime? Date => null;

        public virtual ICommentThreaded Parent { get { return null; } }

        public virtual ICommentsThreaded Replies { get { return null; } }

        public virtual ICommentThreaded Next
        {
            get
            {
                var commentStorage = _commentStorage;

                var row = Row;
                var column = Column;

                for (; ; )
                {
                    column = commentStorage.NextNonEmptyColumnInRow(row, column);

                    if (column >= 0)
                    {
                        // Unlike Comment's IComment.Next, this returns whatever kind of entry the
                        // storage holds.
                        return commentStorage[row, column];
                    }

                    row = commentStorage.NextNonEmptyRow(row);

                    if (row < 0)
                    {
                        return null;
                    }

                    // -1 makes the next row's scan start at its first column.
                    column = -1;
                }
            }

        }
        public virtual ICommentThreaded Previous
        {
            get
            {
                var commentStorage = _commentStorage;

                var row = Row;
                var column = Column;

                for (; ; )
                {
                    column = commentStorage.PreviousNonEmptyColumnInRow(row, column);

                    if (column >= 0)
                    {
                        return commentStorage[row, column];
                    }

                    row = commentStorage.PreviousNonEmptyRow(row);

                    if (row < 0)
                    {
                        return null;
                    }

                    // int.MaxValue makes the scan start from the end of the earlier row.
                    column = int.MaxValue;
                }
            }
        }

        bool ICommentThreaded.Resolved
        { get => true; set { } }

        public virtual ICommentThreaded AddReply(string text)
        {
            return null;
        }

        public virtual void Delete()
        {
            // The slot is cleared first; Row and Column still name the old cell, so NotifyUI
            // repaints that cell.
            _commentStorage[Row, Column] = null;
            NotifyUI();
        }

        internal void NotifyUI()
        {
            var currentRow = Row;
            var currentColumn = Column;
            var worksheet = _commentStorage._worksheet;

            // Both the calc engine and the UI manager get a one-cell range for this comment's
            // cell.
            worksheet.NotifyPaintingChange2CalcEngine(currentRow, currentColumn, currentRow, currentColumn, false);
            worksheet.NotifyUIManager(currentRow, currentColumn, currentRow, currentColumn, UI.ActionCategory.General, appendDataChanged: true);
        }

        internal void FetchUserName()
        {
            FetchUserName(_commentStorage);
        }

        internal void FetchUserName(CommentStorage commentStorage)
        {
            var userName = commentStorage.GetCurrentUser();
            // The user name serves as both display name and user id, with provider "None".
            // GetOrSet returns a case-insensitive match or creates an author with a new Guid.
            _author = commentStorage.Authors.GetOrSet(userName, "None", userName);
        }

        bool IEquatable<CommentBase>.Equals(CommentBase other)
        {
            // Identity equality: two comments with equal content are still different.
            return ReferenceEquals(this, other);
        }

        internal virtual CommentBase Clone(Worksheet targetWorksheet)
        {
            var comment = CreateInstance();
            CommentStorage storage;

            if (targetWorksheet != null)
            {
                storage = targetWorksheet.CommentStorage;
                ref Author target = ref comment._author;

                // A copy into another workbook gets a matching author from the target storage's
                // Authors, created there if absent; within one workbook the copy shares the same
                // Author object.
                if (!ReferenceEquals(targetWorksheet._workbook, _commentStorage._worksheet._workbook))
                {
                    target = storage.Authors.GetOrSet(_author._displayName, _author._providerId, _author._userId);
                }
                else
                {
                    target = _author;
                }
            }
            else
            {
                // With no target worksheet the copy stays in this storage and keeps the same
                // author.
                comment._author = _author;
                storage = _commentStorage;
            }

            comment._commentStorage = storage;

            // The cell is copied, but the copy is not put into any storage slot here.
            comment.Row = Row;
            comment.Column = Column;

            return comment;
        }

        /// <summary>
        /// Subclasses return a new empty instance of their own type for Clone to fill.
        /// </summary>
        private protected abstract CommentBase CreateInstance();

        public abstract bool IsLegacyComment();
    }
}
