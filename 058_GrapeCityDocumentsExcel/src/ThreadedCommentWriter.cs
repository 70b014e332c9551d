/*
 * Writes a worksheet's threaded comment shapes in the same JSON object form that CommentWriter
 * uses for plain comments, but with fewer properties: text, location, placement, size when it is
 * not 160 by 100, fill and line colors, the cell position and a zIndex. The text property flattens
 * the thread into one string holding a fixed notice, the first comment's text and each reply on
 * its own lines. Location and size carry the same 7 and 14 indicator shifts as CommentWriter.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal class ThreadedCommentWriter
    {
        private  const string Comment = nameof(Comment);
        private  const string text = nameof(text);
        private  const string location = nameof(location);
        private  const string displayMode = nameof(displayMode);
        private  const string commentState = nameof(commentState);
        private  const string width = nameof(width);
        private  const string height = nameof(height);
        private  const string fontFamily = nameof(fontFamily);
        private  const string fontStyle = nameof(fontStyle);
        private  const string fontSize = nameof(fontSize);
        private  const string fontWeight = nameof(fontWeight);
        private  const string textDecoration = nameof(textDecoration);
        private  const string foreColor = nameof(foreColor);
        private  const string backColor = nameof(backColor);
        private  const string opacity = nameof(opacity);
        private  const string locked = nameof(locked);
        private  const string lockText = nameof(lockText);
        private  const string dynamicMove = nameof(dynamicMove);
        private  const string dynamicSize = nameof(dynamicSize);
        private  const string horizontalAlign = nameof(horizontalAlign);
        private  const string autoSize = nameof(autoSize);
        private  const string borderWidth = nameof(borderWidth);
        private  const string borderStyle = nameof(borderStyle);
        private  const string borderColor = nameof(borderColor);
        private  const string padding = nameof(padding);
        private  const string zIndex = nameof(zIndex);
        private  const string showShadow = nameof(showShadow);
        private  const string rowIndex = nameof(rowIndex);
        private  const string colIndex = nameof(colIndex);
        /// <summary>
        /// Indicator width: location is reduced by half of it, 7, and width and height are
        /// increased by all of it, matching CommentWriter.
        /// </summary>
        private  const int _iconWidth = 14;

        // Font constants
        private const string Arial = "Arial";
        private const string bold = "bold";
        private const string normal = "normal";
        private const string italic = "italic";

        // Lines constants
        private const string solid = "solid";
        private const string dotted = "dotted";
        private const string dashed = "dashed";
        private const string @double = "double";

        /// <summary>
        /// Emits every CommentThreaded shape in sh.Shapes order with numbers from 1, written as
        /// zIndex; no array tokens are written here.
        /// </summary>
        internal static void WriteThreadedComments(Worksheet3 sh, JsonStreamWriter2 stream,
            RangeMap<double> colWidthProvider, RangeMap<double> rowHeightProvider)
        {
            var commentList = new List<ShapeBase>();
            foreach (ShapeBase shape in sh.Shapes)
            {
                if (shape.Type == ShapeType.CommentThreaded)
                {
                    commentList.Add(shape);
                }
            }

            int commentNumber = 1;
            foreach (var commentShape in commentList)
            {
                WriteThreadedCommentShape(commentShape, stream, colWidthProvider, rowHeightProvider, commentNumber);
                commentNumber++;
            }
        }

        internal static void WriteThreadedCommentShape(ShapeBase sh, JsonStreamWriter2 stream,
            RangeMap<double> colWidthProvider, RangeMap<double> rowHeightProvider, int z)
        {
            // sh must be a ThreadedCommentShape; x comes from MeasureHeight over column widths and
            // y from MeasureWidth over row heights, each less 7.
            ThreadedCommentShape shape = sh as ThreadedCommentShape;
            var x = shape.MeasureHeight(colWidthProvider) - _iconWidth / 2;
            var y = shape.MeasureWidth(rowHeightProvider) - _iconWidth / 2;

            stream.StartObject();
            WriteThreadedCommentText(sh, stream);

            // location
            WriteLocation(x, y, stream);

            StyleWriter.WritePlacement(shape, stream);

            // A shape 146 points wide gives 160 and is omitted, and likewise a height of 86 gives
            // 100 and is not written.
            if (FormulaUtil.PixelsToPoints(shape.Width) + _iconWidth != 160d)
            {
                stream.WriteProperty(width, FormulaUtil.PixelsToPoints(shape.Width) + _iconWidth);
            }

            if (FormulaUtil.PixelsToPoints(shape.Height) + _iconWidth != 100d)
            {
                stream.WriteProperty(height, FormulaUtil.PixelsToPoints(shape.Height) + _iconWidth);
            }

            if (shape.Fill.Color.ColorType != SolidColorType.None)
            {
                stream.WriteProperty(backColor, StyleWriter.ToCssRgb((Color2)shape.Fill.Color.RGB, shape.Fill.Color.TintAndShade));
            }

            if (shape.Line.Color.ColorType != SolidColorType.None)
            {
                stream.WriteProperty(borderColor, StyleWriter.ToCssRgb((Color2)shape.Line.Color.RGB, shape.Line.Color.TintAndShade));
            }

            // The cell comes from the threaded comment's Location, and zIndex is always written
            // after it.
            stream.WriteProperty(rowIndex, shape.ThreadedComment.Location.Row);
            stream.WriteProperty(colIndex, shape.ThreadedComment.Location.Column);

            stream.WriteProperty(zIndex, z);

            stream.EndObject();
        }

        /// <summary>
        /// Builds the text as a fixed notice, then a Comment: line with the thread's first text
        /// indented five spaces, then for each entry of Format.Threads a Reply: line with its text
        /// indented four spaces, all separated by CRLF.
        /// </summary>
        internal static void WriteThreadedCommentText(ShapeBase sh, JsonStreamWriter2 stream)
        {
            DrawingObject threadCmt = (DrawingObject)((ThreadedCommentShape)sh).ThreadedComment;
            StringBuilder sb = new StringBuilder();
            sb.Append("[Threaded comment]\r\n\r\nYour version of Excel allows you to read this threaded comment; however, any edits to it will get removed if the file is opened in a newer version of Excel. Learn more: ");
            sb.Append("Comment:\r\n");
            sb.Append("     ").Append(threadCmt.Text);
            foreach (DrawingObject resp in threadCmt.Format.Threads)
            {
                sb.Append("\r\nReply:\r\n");
                sb.Append("    ").Append(resp.Text);
            }
            stream.WriteProperty(text, sb.ToString());
        }
        /// <summary>
        /// Same nested x and y object as CommentWriter writes, so both kinds of comment share one
        /// location format.
        /// </summary>
        private static void WriteLocation(double x, double y, JsonStreamWriter2 stream)
        {
            stream.WritePropertyName(location);
            stream.StartObject();
            stream.WriteProperty("x", x);
            stream.WriteProperty("y", y);
            stream.EndObject();
            stream.EndProperty();
        }
    }
}
