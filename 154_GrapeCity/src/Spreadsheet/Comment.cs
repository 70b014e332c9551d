/*
 * Represents a legacy cell note: rich text owned by the comment plus a CellNote shape that points
 * back to it through _cellNote._comment, a link set wherever a shape is attached. Public edits go
 * through the Text overloads, and the IComment variants first call NotifyUI(false) on the shape.
 * Import reads one comment element of an OpenXml comments part. SynchronizeShape4Import then
 * either binds the comment to a matching legacy drawing shape or a new default one, or has the
 * body skipped when the author belongs to threaded comments. Next and Previous walk the storage
 * row by row and pass over entries that are not a Comment.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using OpenXmlHelper = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Comment : CommentBase, IComment, IComparable<Comment>
    {
        /// <summary>
        /// Created lazily by RichText and by Text; it is null until then, so GetText can return
        /// null.
        /// </summary>
        internal RichText _richText;
        internal CellNote _cellNote;

        internal Comment() { }

        internal Comment(CellNote cellNote)
        {
            _cellNote = cellNote;
            cellNote._comment = this;
        }

        /// <summary>
        /// Builds a new note shape that carries the anchors and the hidden flag; author and storage
        /// are not set here.
        /// </summary>
        public Comment(string text, AnchorPoint startAnchorPoint, AnchorPoint endAnchorPoint, bool hidden)
        {
            _richText = new RichText(text);
            var cellNote = WorksheetDrawing.CreateCellNoteShape();
            cellNote._comment = this;
            cellNote._startAnchorPoint = startAnchorPoint;
            cellNote._endAnchorPoint = endAnchorPoint;
            cellNote._cNvPr._hidden = hidden;

            _cellNote = cellNote;
        }

        private protected override CommentBase CreateInstance()
        {
            return new Comment();
        }

        /// <summary>
        /// The base copies author, storage and cell. The shape is cloned and pointed at the copy,
        /// so the two comments don't share a note.
        /// </summary>
        internal override CommentBase Clone(Worksheet targetWorksheet)
        {
            var comment = (Comment)(base.Clone(targetWorksheet));
            comment._richText = _richText?.Clone();

            if (_cellNote != null)
            {
                comment._cellNote = (CellNote)_cellNote.Clone(null, false, true);
                comment._cellNote._comment = comment;
            }

            return comment;
        }

        internal override string GetText()
        {
            return _richText?.Text;
        }

        string IComment.Author => _author._displayName;

        IShape IComment.Shape => _cellNote;

        public bool Visible
        {
            get
            {
                return !_cellNote.HiddenNonVisualDrawing;
            }

            set
            {
                // The hidden flag equal to the requested visibility means the state changes.
                // Hiding notifies the UI before the flag flips; showing repaints the note and
                // notifies afterwards.
                if (_cellNote.HiddenNonVisualDrawing == value)
                {
                    if (value == false)
                    {
                        _cellNote.NotifyUI(false);
                    }

                    _cellNote.Visible = value;

                    if (value == true)
                    {
                        _cellNote.WorksheetDrawing.InvalidatePainting(_cellNote);
                        _cellNote.NotifyUI(true);
                    }
                }

                // Runs on every hide, even when the note is already hidden, so a hidden note is
                // never left as the workbook's hover comment or as a selected shape.
                if (value == false)
                {
                    var ws = _commentStorage._worksheet;
                    var workbook = ws._workbook;

                    if (ReferenceEquals(this, workbook.HoverComment))
                    {
                        workbook.HoverComment = null;
                    }

                    if (_cellNote.Selected)
                    {
                        ws._drawing.Deselect(_cellNote);
                    }
                }
            }
        }

        IComment IComment.Next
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
                        // Storage may hold other CommentBase kinds; those are passed over and the
                        // scan resumes from their column.
                        if (commentStorage[row, column] is Comment comment)
                        {
                            return comment;
                        }

                        continue;
                    }

                    row = commentStorage.NextNonEmptyRow(row);

                    if (row < 0)
                    {
                        return null;
                    }

                    // -1 starts the next row's scan before column 0.
                    column = -1;
                }
            }
        }

        IComment IComment.Previous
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
                        if (commentStorage[row, column] is Comment comment)
                        {
                            return comment;
                        }

                        continue;
                    }

                    row = commentStorage.PreviousNonEmptyRow(row);

                    if (row < 0)
                    {
                        return null;
                    }

                    // int.MaxValue starts the scan of the earlier row after its last column.
                    column = int.MaxValue;
                }
            }
        }

        public RichText RichText => _richText ?? (_richText = new RichText());

        /// <summary>
        /// Stores the given object as it is, without copying it or notifying the UI.
        /// </summary>
        public void Text(RichText text)
        {
            _richText = text;
        }

        public override string Text(string text, int start, bool? overwrite)
        {
            // A negative start is clamped to 0 when there is something to write. With null text
            // and null overwrite the text stays unchanged and is only returned.
            if (text != null || overwrite != null)
            {
                if (start < 0)
                {
                    start = 0;
                }
            }

            if (start >= 0)
            {
                int length;

                if (_richText == null)
                {
                    _richText = new RichText();
                    length = 0;
                }
                else
                {
                    length = _richText.Text.Length;
                }

                // false inserts at start; null or true replaces everything from start to the end.
                // Example: a text of length 5 with start 2 calls Overwrite(2, 3, text).
                if (overwrite != null && !overwrite.Value)
                {
                    _richText.Insert(start, text);
                }
                else
                {
                    _richText.Overwrite(start, length - start, text);
                }
            }

            // Null only when no rich text exists and nothing was written.
            return _richText?.Text;
        }

        void IComment.Text(RichText text)
        {
            _cellNote.NotifyUI(false);
            Text(text);
        }

        /// <summary>
        /// Hands out a copy, so a caller's edits can't change this comment; an empty RichText is
        /// returned when none exists.
        /// </summary>
        RichText IComment.RichText => _richText?.Clone() ?? new RichText();

        string IComment.Text(string text, int start, bool? overwrite)
        {
            _cellNote.NotifyUI(false);
            return Text(text, start, overwrite);
        }

        internal void Import(XmlReader reader, ImportContext context, Shape[] legacyDrawingShapes, System.Collections.Generic.List<Author> authors, int commentCount)
        {
            // Read before moving to the attributes, because after that move IsEmptyElement no
            // longer describes the element.
            var emptyElement = reader.IsEmptyElement;
            var shapeId = 0;
            RangeReference cellReference = default;

            reader.MoveToFirstAttribute();

            do
            {
                switch (reader.LocalName)
                {
                    case "ref":
                        // An unparsable ref leaves Row and Column as they were.
                        if (!FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref cellReference))
                        {
                            break;
                        }

                        Row = cellReference.Row;
                        Column = cellReference.Column;

                        break;
                    case "authorId":
                        // authorId is a position in the authors list; int.Parse throws on
                        // non-numeric text, and the indexer throws on an out-of-range value.
                        _author = authors[int.Parse(reader.Value)];
                        break;
                    case "shapeId":
                        shapeId = int.Parse(reader.Value);
                        break;
                }
            } while (reader.MoveToNextAttribute());

            // Short-circuits: a non-zero shapeId skips synchronizing and skips the body. Otherwise
            // the body is skipped only for a threaded-comment author.
            if (shapeId != 0 || SynchronizeShape4Import(context, legacyDrawingShapes))
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
                return;
            }

            if (!emptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        // Nested elements are consumed by ReadRichText or IgnoreReadingElement, so
                        // the first end tag met here is taken as the comment's own.
                        case XmlNodeType.EndElement:
                            return;
                        case XmlNodeType.Element:
                            if (reader.LocalName == "text")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    // Steps past whitespace and other nodes to the first child
                                    // element, where ReadRichText starts.
                                    do
                                    {
                                        reader.Read();
                                    } while (reader.NodeType != XmlNodeType.Element);

                                    _richText = new RichText();
                                    _richText.ReadRichText(reader);
                                }

                                break;
                            }

                            OpenXmlHelper.IgnoreReadingElement(reader);

                            break;
                    }
                }
            }
        }

        internal bool SynchronizeShape4Import(ImportContext context, Shape[] legacyDrawingShapes)
        {
            // Returning true tells Import to skip the body, and no shape is bound.
            if (_author.IsThreadedCommentAuthor())
            {
                return true;
            }

            var row = Row;
            var column = Column;
            CellNote cellNote = null;

            if (legacyDrawingShapes != null)
            {
                for (int i = 0; i < legacyDrawingShapes.Length; i++)
                {
                    var shape = legacyDrawingShapes[i];

                    if (shape.Type == ShapeType.Comment)
                    {
                        cellNote = (CellNote)shape;

                        var comment = cellNote.Comment;

                        if (comment != null)
                        {
                            // Takes the first comment shape whose comment sits at the same cell.
                            if (comment.Row == row && comment.Column == column)
                            {
                                break;
                            }
                        }

                        // Cleared so that a non-matching shape isn't kept if the loop ends without
                        // a match.
                        cellNote = null;
                    }
                }
            }

            if (cellNote == null)
            {
                // With no matching shape, a default note is made at the cell and set free
                // floating.
                cellNote = WorksheetDrawing.CreateDefaultCellNote(context.Worksheet, Row, Column);
                cellNote.Placement = Placement.FreeFloating;
            }

            _cellNote = cellNote;
            cellNote._comment = this;
            // false tells Import to go on and read the text.
            return false;
        }

        /// <summary>
        /// A legacy comment whose author carries a Guid is treated as a copy of a threaded comment.
        /// </summary>
        internal bool IsReplicatedThreadedComment()
        {
            return _author.IsThreadedCommentAuthor();
        }

        public override bool IsLegacyComment()
        {
            return true;
        }

        int IComparable<Comment>.CompareTo(Comment other)
        {
            // Orders comments by their shapes' _arrayIndex, so both comments need a shape.
            return _cellNote._arrayIndex - other._cellNote._arrayIndex;
        }
    }
}
