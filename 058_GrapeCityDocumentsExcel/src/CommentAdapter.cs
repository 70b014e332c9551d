/*
 * Wraps one note-style comment (Comment2) on a worksheet. Its text, author and visibility are read
 * either from the comment data or from the comment shape at its anchor cell. The comment store
 * comes from the sheet's Pictures collection and is shared by every adapter on that sheet, so
 * GetIndex, Next and Previous walk its list by position. Each call that returns a comment builds a
 * new adapter, so two adapters can wrap the same note. JSON import and export go through
 * CommentWriter, using row and column sizes taken from the sheet.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class CommentAdapter : IComment, IPivotComment
    {
        private readonly Worksheet2 _sheet;
        private readonly ICommentCollection _comments;
        private readonly Comment2 _comment;

        public CellRange4 Location
        {
            get
            {
                return _comment.Range;
            }
        }

        public string Author
        {
            get
            {
                // AuthorIndex is a position in the store's shared author list.
                return _comments.Comments.Authors[_comment.AuthorIndex];
            }
        }

        public IRange AnchorCell
        {
            get
            {
                // A new range object is built on every read.
                return new CellRange(_sheet, Location, ResizeUnit.Cell);
            }
        }

        public string Text
        {
            get
            {
                // Text is read from the shape at the anchor cell, not from the stored text runs.
                return Shape.TextFrame.TextRange.Text;
            }
            set
            {
                // Null, empty or unchanged text is ignored, so this setter cannot clear a comment.
                if (value == Text || value == null || value == "")
                    return;
                // The runs are replaced by one unformatted run, and the shape's text body gets the
                // same string so both copies match. Any rich formatting is dropped.
                _comment.TextRuns.Clear();
                _comment.TextRuns.Add(new DefaultRichTextFormat { Text = value });
                ((ShapeTextFrame)Shape.TextFrame).TextBody.Text2 = value;
            }
        }

        public bool Visible
        {
            get
            {
                // The setter writes the same flag to IsUnlocked, so showing a comment also unlocks
                // it and hiding it clears that flag.
                return ((CommentShape2)Shape).Core.IsVisible3;
            }
            set
            {
                ((CommentShape2)Shape).Core.IsVisible3 = value;
                ((CommentShape2)Shape).Core.IsUnlocked = value;
            }
        }

        public IShape Shape
        {
            get
            {
                // The shape is looked up again on every read, by the comment's top-left row and
                // column.
                return ((ShapeCollection3)_sheet.Shapes).GetShapeAt(_comment.Range.Row, _comment.Range.Column);
            }
        }

        CellRange4 IPivotComment.Range
        {
            get
            {
                return _comment.Range;
            }
        }

        string IPivotComment.Text
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        IList<DefaultRichTextFormat> IPivotComment.Runs
        {
            get
            {
                return _comment.TextRuns;
            }
            set
            {
                _comment.TextRuns = value;
            }
        }

        public ICommentCollection CommentStore
        {
            get
            {
                return _comments;
            }
        }

        /// <summary>
        /// This removes every comment shape whose note bounds lie inside this comment's range, not
        /// only this comment.
        /// </summary>
        public void Delete()
        {
            ((CommentCollection)_sheet.Comments).DeleteAt(_comment.Range);
        }

        public IComment Next()
        {
            int idx = GetIndex();
            // Returns null when this is the last comment in the store.
            if (idx >= _comments.Comments.Comments.Count - 1)
                return null;
            return new CommentAdapter(_sheet, _comments.Comments.Comments[idx + 1]);
        }

        public IComment Previous()
        {
            int idx = GetIndex();
            // Returns null when this is the first comment in the store.
            if (idx <= 0)
                return null;
            return new CommentAdapter(_sheet, _comments.Comments.Comments[idx - 1]);
        }

        public CommentAdapter(Worksheet2 sheet, Comment2 comment)
        {
            _sheet = sheet;
            _comments = _sheet.Core.Pictures;
            _comment = comment;
        }

        public int GetIndex()
        {
            // This is a linear search by reference, and it yields -1 when the note is not in the
            // store.
            return _comments.Comments.Comments.IndexOf(_comment);
        }

        public void FromJson(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                CommentModel model = new CommentModel();
                model.Sheet = _sheet.Core as Worksheet3;
                // The defaults are set before reading, so any property missing from the JSON keeps
                // a size of 100 by 160 and an offset of (10, -18).
                model.Height = 100;
                model.Width = 160;
                model.Location = new Dictionary<string, object>();
                model.Location.Add("x", 10);
                model.Location.Add("y", -18);
                CommentWriter.ReadCommentProperties(reader, model);
                // ApplyChartSizes fills these two maps from the sheet, and the maps are then used
                // to place the shape.
                RangeMap<double> first = new RangeMap<double>();
                RangeMap<double> second = new RangeMap<double>();
                StyleWriter.ApplyChartSizes(_sheet.Core as Worksheet3, first, second);
                CommentWriter.ApplyCommentToShape(this, model, first, second);
            }
        }

        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            RangeMap<double> first = new RangeMap<double>();
            RangeMap<double> second = new RangeMap<double>();
            StyleWriter.ApplyChartSizes(_sheet.Core as Worksheet3, first, second);
            // The export also records the shape's z-order position.
            CommentWriter.WriteCommentShape((Shape as CommentShape2).Core, writer, second, first, Shape.ZOrderPosition);
            return writer.ToString();
        }
    }
}
