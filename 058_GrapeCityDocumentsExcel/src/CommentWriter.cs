/*
 * Converts worksheet comment shapes to and from a JSON object form. WriteComments walks a sheet's
 * shapes and writes one object per comment. Width, height, font family, font size and border width
 * are left out when they equal 160, 100, Arial, 9 and 1. ReadComments parses an array of such
 * objects into CommentModel records, filling width, height and location with defaults first.
 * ApplyComments turns those records into new comment shapes on the workbook's sheets, and
 * ApplyCommentToShape copies one record onto an existing comment. The writer subtracts half the
 * 14-unit indicator width from location and adds all of it to size, and both apply methods undo
 * these shifts so positions round-trip.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CommentWriter
    {
        /// <summary>
        /// Property names of the JSON comment object; nameof makes each value equal to its
        /// identifier, so the switch in ReadCommentProperties matches the same strings the writer
        /// emits.
        /// </summary>
        private const string Comment = nameof(Comment);
        private const string text = nameof(text);
        private const string location = nameof(location);
        private const string displayMode = nameof(displayMode);
        private const string commentState = nameof(commentState);
        private const string width = nameof(width);
        private const string height = nameof(height);
        private const string fontFamily = nameof(fontFamily);
        private const string fontStyle = nameof(fontStyle);
        private const string fontSize = nameof(fontSize);
        private const string fontWeight = nameof(fontWeight);
        private const string textDecoration = nameof(textDecoration);
        private const string foreColor = nameof(foreColor);
        private const string backColor = nameof(backColor);
        private const string opacity = nameof(opacity);
        private const string locked = nameof(locked);
        private const string lockText = nameof(lockText);
        private const string dynamicMove = nameof(dynamicMove);
        private const string dynamicSize = nameof(dynamicSize);
        private const string horizontalAlign = nameof(horizontalAlign);
        private const string autoSize = nameof(autoSize);
        private const string borderWidth = nameof(borderWidth);
        private const string borderStyle = nameof(borderStyle);
        private const string borderColor = nameof(borderColor);
        private const string padding = nameof(padding);
        private const string zIndex = nameof(zIndex);
        private const string showShadow = nameof(showShadow);
        private const string indicatorSize = nameof(indicatorSize);
        private const string indicatorColor = nameof(indicatorColor);
        private const string ignoreDefaultLocation = nameof(ignoreDefaultLocation);
        private const string rowIndex = nameof(rowIndex);
        private const string colIndex = nameof(colIndex);
        /// <summary>
        /// Indicator width: half of it, 7 by integer division, is subtracted from location on write
        /// and added back on apply, and the full 14 is added to width and height on write and
        /// subtracted on apply.
        /// </summary>
        private const int _iconWidth = 14;

        // Font constants
        private const string Arial = "Arial";
        /// <summary>
        /// Values of fontWeight and fontStyle; apply compares only against bold and italic, so any
        /// other value, normal included, clears the flag.
        /// </summary>
        private const string bold = "bold";
        private const string normal = "normal";
        private const string italic = "italic";

        // Lines constants
        private const string solid = "solid";
        /// <summary>
        /// Border style keywords shared by SerializeBorderStyle and DeserializeLineStyle; double
        /// stands apart because it maps to LineStyle.ThinThin rather than to a dash style.
        /// </summary>
        private const string dotted = "dotted";
        private const string dashed = "dashed";
        private const string @double = "double";

        /// <summary>
        /// Emits every shape of type Comment in the order sh.Shapes yields them, numbering them 1,
        /// 2, 3 and so on; WriteCommentShape writes that number as zIndex. No array tokens are
        /// written here, so the caller must open and close the surrounding array.
        /// </summary>
        internal static void WriteComments(Worksheet3 sh, JsonStreamWriter2 stream,
            RangeMap<double> colWidthProvider, RangeMap<double> rowHeightProvider)
        {
            // Comments are gathered first and written in a second pass, so the numbering counts
            // comment shapes only and skips every other shape.
            var commentList = new List<ShapeBase>();
            foreach (ShapeBase shape in sh.Shapes)
            {
                if (shape.Type == ShapeType.Comment)
                    commentList.Add(shape);
            }

            int commentNumber = 1;
            foreach (var comment in commentList)
            {
                WriteCommentShape(comment, stream, colWidthProvider, rowHeightProvider, commentNumber);
                commentNumber++;
            }
        }

        /// <summary>
        /// Writes one comment object; sh must be a CommentShape, since the cast yields null for
        /// other classes. Values equal to fixed defaults are skipped, which is why ReadComments
        /// seeds width 160, height 100 and a location before reading.
        /// </summary>
        internal static void WriteCommentShape(ShapeBase sh, JsonStreamWriter2 stream,
            RangeMap<double> colWidthProvider, RangeMap<double> rowHeightProvider, int z)
        {
            CommentShape shape = sh as CommentShape;
            // The x offset comes from HeightInRange over the column widths and y from WidthInRange
            // over the row heights, each reduced by 7; a result of 24 is written as 17, and
            // ApplyComments adds the 7 back.
            var x = shape.HeightInRange(colWidthProvider) - _iconWidth / 2;
            var y = shape.WidthInRange(rowHeightProvider) - _iconWidth / 2;

            stream.StartObject();
            stream.WriteProperty(text, sh.TextFrame.TextRange.Text);

            // location
            WriteLocation(x, y, stream);

            // displayMode 1 marks an unlocked shape; on apply, 1 sets both IsVisible3 and
            // IsUnlocked, and a missing value leaves them as Add created them.
            if (sh.IsUnlocked)
            {
                stream.WriteProperty(displayMode, 1);
            }

            if (shape.Note.Properties.CommentState.HasValue)
            {
                stream.WriteProperty(commentState, shape.Note.Properties.CommentState.Value);
            }

            // Width is written in points plus the 14 indicator width; a shape 146 points wide
            // gives 160, which matches the reader default and is omitted.
            if (FormulaUtil.PixelsToPoints(shape.Width) + _iconWidth != 160d)
            {
                stream.WriteProperty(width, FormulaUtil.PixelsToPoints(shape.Width) + _iconWidth);
            }

            // Same rule for height: 86 points plus 14 gives the default 100 and nothing is
            // written.
            if (FormulaUtil.PixelsToPoints(shape.Height) + _iconWidth != 100d)
            {
                stream.WriteProperty(height, FormulaUtil.PixelsToPoints(shape.Height) + _iconWidth);
            }

            var font = sh.TextFrame.TextRange.Font;
            // Arial and size 9 are left out of the output, and ReadComments does not seed them
            // back as defaults the way it does width and height.
            if (font.Name != Arial)
            {
                stream.WriteProperty(fontFamily, font.Name);
            }

            if (font.Italic)
            {
                stream.WriteProperty(fontStyle, italic);
            }

            if (font.Size != 9)
            {
                // Size is written as a CSS length such as 11pt, which ReadCommentProperties parses
                // back with CssLength.Parse.
                stream.WriteProperty(fontSize, font.Size.ToString() + "pt");
            }

            if (font.Bold)
            {
                stream.WriteProperty(fontWeight, bold);
            }

            // TextDecoration - 1: underline, 2: strikethrough, 3: underline and strikethrough
            if (font.Underline == TextUnderlineType.Single && font.Strikethrough)
            {
                // The combined case is tested before the single ones; otherwise underline plus
                // strikethrough would match the underline branch and be written as 1.
                stream.WriteProperty(textDecoration, 3);
            }
            else if (font.Underline == TextUnderlineType.Single)
            {
                stream.WriteProperty(textDecoration, 1);
            }
            else if (font.Strikethrough)
            {
                stream.WriteProperty(textDecoration, 2);
            }

            // Colors with ColorType None are left out; others go with their TintAndShade through
            // StyleWriter.ToCssRgb to form the string that ParseColorInfo reads back.
            if (font.Color.ColorType != SolidColorType.None)
            {
                stream.WriteProperty(foreColor, StyleWriter.ToCssRgb((Color2)font.Color.RGB, font.Color.TintAndShade));
            }

            if (shape.Fill.Color.ColorType != SolidColorType.None)
            {
                stream.WriteProperty(backColor, StyleWriter.ToCssRgb((Color2)shape.Fill.Color.RGB, shape.Fill.Color.TintAndShade));
            }

            // Opacity is the complement of transparency: 0.25 transparency is written as 0.75, and
            // apply restores 1 - 0.75 = 0.25. Zero transparency writes nothing.
            if (shape.Fill.Transparency != 0)
            {
                stream.WriteProperty(opacity, 1 - shape.Fill.Transparency);
            }

            // locked is written only when IsVisible is false, so the emitted value is always
            // false; on apply the locked value is assigned back to IsVisible.
            if (!shape.IsVisible)
            {
                stream.WriteProperty(locked, shape.IsVisible);
            }

            // On apply, missing dynamicMove and dynamicSize both count as true before
            // StyleWriter.ToPlacement combines them.
            StyleWriter.WritePlacement(shape, stream);

            // Border width is kept in points with 1 as the omitted default; apply converts it back
            // to pixels with PointsToPixels.
            if (FormulaUtil.PixelsToPoints(shape.Line.Weight) != 1d)
            {
                stream.WriteProperty(borderWidth, FormulaUtil.PixelsToPoints(shape.Line.Weight));
            }

            // A borderStyle value is always written, since every branch of SerializeLineStyle and
            // SerializeBorderStyle writes one.
            SerializeLineStyle(shape, stream);
            if (shape.Line.Color.ColorType != SolidColorType.None)
            {
                stream.WriteProperty(borderColor, StyleWriter.ToCssRgb((Color2)shape.Line.Color.RGB, shape.Line.Color.TintAndShade));
            }

            // Padding is emitted as a nested object of four point values, and only when the text
            // frame's margins differ from the defaults; ApplyComments converts each back to
            // pixels.
            if (sh.TextFrame != null && !(sh.TextFrame as ShapeTextFrame).HasDefaultMargins)
            {
                ITextFrame textFrame = sh.TextFrame;
                stream.WritePropertyName(padding);
                stream.StartObject();
                stream.WriteProperty("left", FormulaUtil.PixelsToPoints(textFrame.MarginLeft));
                stream.WriteProperty("top", FormulaUtil.PixelsToPoints(textFrame.MarginTop));
                stream.WriteProperty("right", FormulaUtil.PixelsToPoints(textFrame.MarginRight));
                stream.WriteProperty("bottom", FormulaUtil.PixelsToPoints(textFrame.MarginBottom));
                stream.EndObject();
                stream.EndProperty();
            }

            // zIndex is always written and equals the comment's position among comment shapes,
            // starting at 1.
            stream.WriteProperty(zIndex, z);

            if (shape.Note.Properties.ShadowOn.HasValue)
            {
                stream.WriteProperty(showShadow, shape.Note.Properties.ShadowOn.Value);
            }

            // rowIndex and colIndex are always written; ApplyComments skips any record lacking
            // either or holding a negative value.
            stream.WriteProperty(rowIndex, shape.Note.Bounds.Row);
            stream.WriteProperty(colIndex, shape.Note.Bounds.Column);

            // Indicator size, indicator color and ignoreDefaultLocation are copied only when set;
            // ApplyComments writes them back to the same Note.Properties fields.
            if (shape.Note.Properties.ShapeIndicatorSize.HasValue)
            {
                stream.WriteProperty(indicatorSize, shape.Note.Properties.ShapeIndicatorSize.Value);
            }

            if (!string.IsNullOrEmpty(shape.Note.Properties.ShapeIndicatorColor))
            {
                stream.WriteProperty(indicatorColor, shape.Note.Properties.ShapeIndicatorColor);
            }

            if (shape.Note.Properties.IgnoreDefaultLocation.HasValue)
            {
                stream.WriteProperty(ignoreDefaultLocation, shape.Note.Properties.IgnoreDefaultLocation.Value);
            }

            stream.EndObject();
        }
        /// <summary>
        /// Writes location as a nested object with x and y; ReadCommentProperties clears and
        /// refills that object, and the apply methods look up its x and y keys.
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

        /// <summary>
        /// Collapses dash styles into three keywords: both dot styles become dotted, all six dash
        /// variants become dashed, and solid or any unlisted style becomes solid. Reading maps
        /// dotted back to SquareDot and dashed back to Dash, so roundDot or longDashDot return as
        /// those.
        /// </summary>
        private static void SerializeBorderStyle(LineDashStyle2 style, JsonStreamWriter2 stream)
        {
            switch (style)
            {
                case LineDashStyle2.solid:
                    stream.WriteProperty(borderStyle, solid);
                    return;
                case LineDashStyle2.squareDot:
                case LineDashStyle2.roundDot:
                    stream.WriteProperty(borderStyle, dotted);
                    return;
                case LineDashStyle2.dash:
                case LineDashStyle2.dashDot:
                case LineDashStyle2.dashDotDot:
                case LineDashStyle2.longDash:
                case LineDashStyle2.longDashDot:
                case LineDashStyle2.longDashDotDot:
                    stream.WriteProperty(borderStyle, dashed);
                    return;
                default:
                    stream.WriteProperty(borderStyle, solid);
                    return;
            }
        }

        /// <summary>
        /// ThinThin line style takes priority and writes double without looking at the dash style;
        /// otherwise AutoShapeGeometryMap converts the dash style to LineDashStyle2 before the
        /// keyword mapping.
        /// </summary>
        private static void SerializeLineStyle(CommentShape shape, JsonStreamWriter2 stream)
        {
            ILineFormat line = shape.Line;
            if (line.Style == LineStyle.ThinThin)
            {
                stream.WriteProperty(borderStyle, @double);
                return;
            }

            SerializeBorderStyle(AutoShapeGeometryMap.ToInternalDashStyle(line.DashStyle), stream);
        }

        /// <summary>
        /// Deserializes field Comments[].
        /// </summary>
        internal static IList<CommentModel> ReadComments(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            IList<CommentModel> commentList = new List<CommentModel>();

            // The reader is expected on the array's StartArray token; its depth identifies the
            // matching EndArray, while EndArray tokens of nested arrays sit deeper and do not end
            // the loop.
            var depth = reader.Depth;
            // A new, empty CommentCollection2 is put on the sheet's comment manager before
            // reading, replacing the collection it held; sheet.Pictures must be a
            // SheetCommentManager or the cast throws.
            var comments = new CommentCollection2();
            ((SheetCommentManager)sheet.Pictures).Comments = comments;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
                {
                    break;
                }

                // Each object in the array becomes one model; other token types at this level are
                // passed over.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var commentModel = new CommentModel();
                    commentModel.Sheet = sheet;
                    // Defaults match what WriteCommentShape omits: width 160, height 100, and a
                    // location of x 10, y -18, which ApplyComments turns into 17 and -11 by adding
                    // 7. A location in the JSON replaces both coordinates.
                    commentModel.Width = 160d;
                    commentModel.Height = 100d;
                    commentModel.Location = new Dictionary<string, object>();
                    commentModel.Location.Add("x", 10);
                    commentModel.Location.Add("y", -18);

                    // ReadCommentProperties consumes tokens up to the object's own EndObject, so
                    // the outer loop resumes after it.
                    ReadCommentProperties(reader, commentModel);
                    commentList.Add(commentModel);
                }
            }

            return commentList;
        }

        /// <summary>
        /// Called with the reader on a StartObject token, it reads until the EndObject at that same
        /// depth. For each property name it advances one token and converts the value; names not in
        /// the switch are ignored, and their value tokens simply pass through the loop.
        /// </summary>
        internal static void ReadCommentProperties(Newtonsoft.Json.JsonTextReader reader, CommentModel commentModel)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case text:
                            reader.Read();
                            commentModel.Text = reader.Value as string;
                            break;
                        case location:
                            // The seeded x and y are cleared first, so only coordinates present in
                            // the JSON remain.
                            commentModel.Location.Clear();
                            reader.Read();
                            StyleWriter.ReadObjectProperties(commentModel.Location, reader);
                            break;
                        case displayMode:
                            reader.Read();
                            commentModel.DisplayMode = Convert.ToInt32(reader.Value);
                            break;
                        case commentState:
                            reader.Read();
                            commentModel.CommentState = Convert.ToInt32(reader.Value);
                            break;
                        case width:
                            reader.Read();
                            // Width, height, borderWidth and the other integer fields go through
                            // Convert.ToInt32, which rounds a fractional number to the nearest
                            // integer with halves to even, so a width of 160.5 becomes 160.
                            commentModel.Width = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case height:
                            reader.Read();
                            commentModel.Height = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case fontFamily:
                            reader.Read();
                            commentModel.FontFamily = reader.Value as string;
                            break;
                        case fontStyle:
                            reader.Read();
                            commentModel.FontStyle = reader.Value as string;
                            break;
                        case fontSize:
                            reader.Read();
                            var fs = reader.Value as string;
                            // fontSize arrives as a CSS length string such as 11pt; a numeric
                            // token makes reader.Value as string yield null.
                            commentModel.FontSize = CssLength.Parse(fs).Value;
                            break;
                        case fontWeight:
                            reader.Read();
                            commentModel.FontWeight = reader.Value as string;
                            break;
                        case textDecoration:
                            reader.Read();
                            commentModel.TextDecoration = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case foreColor:
                            reader.Read();
                            // Colors are parsed from the CSS string that StyleWriter.ToCssRgb
                            // produced on write.
                            commentModel.ForeColor = StyleWriter.ParseColorInfo(reader.Value as string);
                            break;
                        case backColor:
                            reader.Read();
                            commentModel.BackColor = StyleWriter.ParseColorInfo(reader.Value as string);
                            break;
                        case opacity:
                            reader.Read();
                            commentModel.Opacity = Convert.ToDouble(reader.Value, InvariantFormats.Culture);
                            break;
                        case locked:
                            reader.Read();
                            commentModel.Locked = Convert.ToBoolean(reader.Value);
                            break;
                        case lockText:
                            reader.Read();
                            commentModel.LockText = Convert.ToBoolean(reader.Value);
                            break;
                        case dynamicMove:
                            reader.Read();
                            commentModel.DynamicMove = Convert.ToBoolean(reader.Value);
                            break;
                        case dynamicSize:
                            reader.Read();
                            commentModel.DynamicSize = Convert.ToBoolean(reader.Value);
                            break;
                        case horizontalAlign:
                            reader.Read();
                            commentModel.HorizontalAlign = Convert.ToInt32(reader.Value);
                            break;
                        case autoSize:
                            reader.Read();
                            commentModel.AutoSize = Convert.ToBoolean(reader.Value);
                            break;
                        case borderWidth:
                            reader.Read();
                            commentModel.BorderWidth = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case borderStyle:
                            reader.Read();
                            commentModel.BorderStyle = reader.Value as string;
                            break;
                        case borderColor:
                            reader.Read();
                            commentModel.BorderColor = StyleWriter.ParseColorInfo(reader.Value as string);
                            break;
                        case padding:
                            // Padding is read into a fresh dictionary with whatever keys the
                            // object has; only left, top, right and bottom are used when applying.
                            reader.Read();
                            commentModel.Padding = new Dictionary<string, object>();
                            StyleWriter.ReadObjectProperties(commentModel.Padding, reader);
                            break;
                        case zIndex:
                            reader.Read();
                            commentModel.ZIndex = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case showShadow:
                            reader.Read();
                            commentModel.ShowShadow = Convert.ToBoolean(reader.Value);
                            break;
                        case rowIndex:
                            reader.Read();
                            commentModel.RowIndex = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case colIndex:
                            reader.Read();
                            commentModel.ColIndex = Convert.ToInt32(reader.Value, InvariantFormats.Culture);
                            break;
                        case indicatorSize:
                            reader.Read();
                            commentModel.IndicatorSize = Convert.ToDouble(reader.Value, InvariantFormats.Culture);
                            break;
                        case indicatorColor:
                            reader.Read();
                            commentModel.IndicatorColor = reader.Value as string;
                            break;
                        case ignoreDefaultLocation:
                            reader.Read();
                            commentModel.IgnoreDefaultLocation =
                                Convert.ToBoolean(reader.Value, InvariantFormats.Culture);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one comment shape for each usable model. First it collects, per sheet index, the
        /// names of all non-comment shapes, so that new comments get names of the form Comment n
        /// that do not clash with them.
        /// </summary>
        internal static void ApplyComments(WorkbookDocument workbook, List<CommentModel> comments,
            Dictionary<string, RangeMap<double>> columnWidths, Dictionary<string, RangeMap<double>> rowHeights)
        {
            var shapeNames = new Dictionary<int, HashSet<string>>();
            foreach (Worksheet3 sheet in workbook.Sheets)
            {
                var names = new HashSet<string>();
                foreach (ShapeBase shape in sheet.Shapes)
                {
                    if (shape.Type != ShapeType.Comment && !names.Contains(shape.Name))
                    {
                        names.Add(shape.Name);
                    }
                }

                shapeNames.Add(sheet.Index, names);
            }

            // One counter serves all sheets and only grows, so names made here never repeat; if a
            // sheet already holds a shape named Comment 0, its first comment becomes Comment 1 and
            // the next Comment 2.
            int commentNumber = 0;
            foreach (CommentModel commentModel in comments)
            {
                // Models missing a row, column, width or height, or with a negative row or column,
                // are skipped. ReadComments sets width and height on every model it builds, so for
                // those models the row and column decide.
                if (commentModel.RowIndex.HasValue && commentModel.ColIndex.HasValue &&
                    commentModel.Width.HasValue && commentModel.Height.HasValue &&
                    commentModel.RowIndex.Value >= 0 && commentModel.ColIndex.Value >= 0)
                {
                    var cell = new CellRange4(commentModel.RowIndex.Value, commentModel.ColIndex.Value, 1, 1);
                    // Undoes the write-time shifts: location gains 7 and width and height lose 14,
                    // so the default 160 by 100 becomes 146 by 86. Convert.ToInt32 rounds a
                    // fractional coordinate.
                    var x = Convert.ToInt32(commentModel.Location["x"], InvariantFormats.Culture) + _iconWidth / 2;
                    var y = Convert.ToInt32(commentModel.Location["y"], InvariantFormats.Culture) + _iconWidth / 2;
                    var commentWidth = commentModel.Width.Value - _iconWidth;
                    var commentHeight = commentModel.Height.Value - _iconWidth;
                    Worksheet3 targetSheet = workbook.Sheets[commentModel.Sheet.Name];
                    AxisLayout columnAxis = targetSheet.ColumnAxis;
                    // Hidden column runs are set to width 0 on the result of Clone, not on the map
                    // stored in columnWidths, so hidden columns add nothing when ResizeTo places
                    // the shape; rows are treated the same way just below.
                    RangeMap<double> columnMap = columnWidths[commentModel.Sheet.Name].Clone();
                    columnMap.AssignRanges(columnAxis.HiddenRuns, 0d);
                    AxisLayout rowAxis = targetSheet.ColumnAxis2;
                    RangeMap<double> rowMap = rowHeights[commentModel.Sheet.Name].Clone();
                    rowMap.AssignRanges(rowAxis.HiddenRuns, 0d);
                    // The name set is found by the index of the sheet's Loader, while the target
                    // sheet is found by name; both start from commentModel.Sheet.
                    IWorksheet owner = (IWorksheet)commentModel.Sheet.Loader;
                    HashSet<string> usedNames = shapeNames[owner.Index];
                    string name = "Comment " + commentNumber.ToString();
                    while (usedNames.Contains(name))
                    {
                        commentNumber++;
                        name = "Comment " + commentNumber.ToString();
                    }

                    // Add creates the shape at the one-cell range with the text; the counter moves
                    // on after each add, so the next name search starts one higher.
                    CommentShape commentShape = targetSheet.Pictures.Add(cell, commentModel.Text, name) as CommentShape;
                    commentNumber++;
                    commentShape.ResizeTo(x, y, commentWidth, commentHeight, rowMap, columnMap);

                    var font = commentShape.TextFrame.TextRange.Font;
                    // FontFamily is assigned even when the JSON had none, in which case null is
                    // assigned; italic and bold become true only for the exact strings italic and
                    // bold, and false otherwise.
                    font.Name = commentModel.FontFamily;
                    if (commentModel.FontSize.HasValue)
                    {
                        font.Size = commentModel.FontSize.Value;
                    }

                    font.Italic = commentModel.FontStyle == italic;
                    font.Bold = commentModel.FontWeight == bold;

                    // Values other than 1, 2 and 3 change neither underline nor strikethrough, and
                    // a missing value leaves both as created.
                    if (commentModel.TextDecoration.HasValue)
                    {
                        if (commentModel.TextDecoration.Value == 3)
                        {
                            font.Underline = TextUnderlineType.Single;
                            font.Strikethrough = true;
                        }
                        else if (commentModel.TextDecoration.Value == 1)
                        {
                            font.Underline = TextUnderlineType.Single;
                        }
                        else if (commentModel.TextDecoration.Value == 2)
                        {
                            font.Strikethrough = true;
                        }
                    }

                    if (commentModel.ForeColor.HasValue)
                    {
                        font.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.ForeColor.Value.Value);
                    }

                    if (commentModel.BackColor.HasValue)
                    {
                        commentShape.Fill.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.BackColor.Value.Value);
                    }

                    if (commentModel.DisplayMode.HasValue)
                    {
                        // displayMode 1 makes the comment both visible and unlocked; any other
                        // value sets both to false.
                        commentShape.IsVisible3 = commentModel.DisplayMode.Value == 1;
                        commentShape.IsUnlocked = commentModel.DisplayMode.Value == 1;
                    }

                    if (commentModel.Locked.HasValue)
                    {
                        // The locked value is applied to IsVisible, the same property
                        // WriteCommentShape reads it from.
                        commentShape.IsVisible = commentModel.Locked.Value;
                    }

                    if (commentModel.Padding != null)
                    {
                        foreach (KeyValuePair<string, object> item in commentModel.Padding)
                        {
                            float margin = (float)FormulaUtil.PointsToPixels(Convert.ToDouble(item.Value), -1);
                            switch (item.Key)
                            {
                                case "left":
                                    commentShape.TextFrame.MarginLeft = margin;
                                    break;
                                case "top":
                                    commentShape.TextFrame.MarginTop = margin;
                                    break;
                                case "right":
                                    commentShape.TextFrame.MarginRight = margin;
                                    break;
                                case "bottom":
                                    commentShape.TextFrame.MarginBottom = margin;
                                    break;
                            }
                        }
                    }

                    // Move and size default to true when missing, then StyleWriter.ToPlacement
                    // combines them into one placement value.
                    var isDynamicMove = commentModel.DynamicMove.HasValue ? commentModel.DynamicMove.Value : true;
                    var isDynamicSize = commentModel.DynamicSize.HasValue ? commentModel.DynamicSize.Value : true;
                    commentShape.ObjectPlacement = StyleWriter.ToPlacement(isDynamicMove, isDynamicSize);

                    if (commentModel.BorderWidth.HasValue)
                    {
                        commentShape.Line.Weight = FormulaUtil.PointsToPixels(commentModel.BorderWidth.Value, -1);
                    }

                    // A missing or unknown borderStyle leaves the line as created.
                    DeserializeLineStyle(commentShape.Line, commentModel.BorderStyle);
                    if (commentModel.BorderColor.HasValue)
                    {
                        commentShape.Line.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.BorderColor.Value.Value);
                    }

                    if (commentModel.Opacity.HasValue)
                    {
                        // Transparency is restored as 1 minus opacity, so 0.75 gives 0.25.
                        commentShape.Fill.Transparency = 1 - commentModel.Opacity.Value;
                    }

                    if (commentModel.IndicatorSize.HasValue)
                    {
                        commentShape.Note.Properties.ShapeIndicatorSize = commentModel.IndicatorSize;
                    }

                    if (commentModel.IndicatorColor != null)
                    {
                        commentShape.Note.Properties.ShapeIndicatorColor = commentModel.IndicatorColor;
                    }

                    if (commentModel.IgnoreDefaultLocation.HasValue)
                    {
                        commentShape.Note.Properties.IgnoreDefaultLocation = commentModel.IgnoreDefaultLocation;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a model onto an existing comment with the same shifts as ApplyComments, but
        /// checks nothing first: Width and Height must have values or .Value throws. The maps are
        /// used as given, with no hidden runs zeroed, and padding, indicator and
        /// ignoreDefaultLocation are not applied.
        /// </summary>
        internal static void ApplyCommentToShape(IComment comment, CommentModel commentModel,
            RangeMap<double> columnWidths, RangeMap<double> rowHeights)
        {
            var x = Convert.ToInt32(commentModel.Location["x"], InvariantFormats.Culture) +
                    _iconWidth / 2;
            var y = Convert.ToInt32(commentModel.Location["y"], InvariantFormats.Culture) +
                    _iconWidth / 2;
            var commentWidth = commentModel.Width.Value - _iconWidth;
            var commentHeight = commentModel.Height.Value - _iconWidth;
            comment.Text = commentModel.Text;
            ((CommentShape2)comment.Shape).Core.ResizeTo(x, y, commentWidth, commentHeight, rowHeights, columnWidths);

            var font = comment.Shape.TextFrame.TextRange.Font;
            font.Name = commentModel.FontFamily;
            if (commentModel.FontSize.HasValue)
            {
                font.Size = commentModel.FontSize.Value;
            }

            font.Italic = commentModel.FontStyle == italic;
            font.Bold = commentModel.FontWeight == bold;

            if (commentModel.TextDecoration.HasValue)
            {
                if (commentModel.TextDecoration.Value == 3)
                {
                    font.Underline = TextUnderlineType.Single;
                    font.Strikethrough = true;
                }
                else if (commentModel.TextDecoration.Value == 1)
                {
                    font.Underline = TextUnderlineType.Single;
                }
                else if (commentModel.TextDecoration.Value == 2)
                {
                    font.Strikethrough = true;
                }
            }

            if (commentModel.ForeColor.HasValue)
            {
                font.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.ForeColor.Value.Value);
            }

            if (commentModel.BackColor.HasValue)
            {
                comment.Shape.Fill.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.BackColor.Value.Value);
            }

            if (commentModel.DisplayMode.HasValue)
            {
                // displayMode 1 shows the comment and any other value hides it.
                comment.Visible = commentModel.DisplayMode.Value == 1;
            }

            if (commentModel.Locked.HasValue)
            {
                // Here the locked value goes to Shape.Locked rather than to a visibility flag.
                comment.Shape.Locked = commentModel.Locked.Value;
            }

            var isDynamicMove = commentModel.DynamicMove.HasValue ? commentModel.DynamicMove.Value : true;
            var isDynamicSize = commentModel.DynamicSize.HasValue ? commentModel.DynamicSize.Value : true;
            comment.Shape.Placement = StyleWriter.ToPlacement(isDynamicMove, isDynamicSize);

            if (commentModel.BorderWidth.HasValue)
            {
                comment.Shape.Line.Weight = FormulaUtil.PointsToPixels(commentModel.BorderWidth.Value, -1);
            }

            DeserializeLineStyle(comment.Shape.Line, commentModel.BorderStyle);
            if (commentModel.BorderColor.HasValue)
            {
                comment.Shape.Line.Color.RGB = (System.Drawing.Color)Color2.FromArgb(commentModel.BorderColor.Value.Value);
            }

            if (commentModel.Opacity.HasValue)
            {
                comment.Shape.Fill.Transparency = 1 - commentModel.Opacity.Value;
            }
        }

        /// <summary>
        /// Reverses the border style keywords: solid sets Solid, dotted SquareDot and dashed Dash.
        /// double sets LineStyle.ThinThin and leaves the dash style alone. Null or any other string
        /// returns without change.
        /// </summary>
        private static void DeserializeLineStyle(ILineFormat line, string style)
        {
            if (style == null)
            {
                return;
            }

            if (style == solid)
            {
                line.DashStyle = LineDashStyle.Solid;
            }
            else if (style == dotted)
            {
                line.DashStyle = LineDashStyle.SquareDot;
            }
            else if (style == dashed)
            {
                line.DashStyle = LineDashStyle.Dash;
            }
            else if (style == @double)
            {
                line.Style = LineStyle.ThinThin; // Ignore DashStyle here.
            }
        }

        /// <summary>
        /// Returns the largest first and second values from StyleWriter.GetShapeCellSpan over all
        /// comments whose range text is a key in the manager's cell map. Comments without a map
        /// entry or without a span are skipped, and a sheet whose Pictures is not a
        /// SheetCommentManager yields (0, 0).
        /// </summary>
        internal static Tuple<int, int> GetCommentOffsets(Worksheet3 sheet)
        {
            var wi = sheet.Pictures as SheetCommentManager;
            int maxWidth = 0, maxHeight = 0;
            if (wi != null)
            {
                var sp = wi.GetCellMap();
                foreach (var z in wi.Comments.Comments)
                {
                    if (sp.ContainsKey(z.Range.ToString()))
                    {
                        var shape = sp[z.Range.ToString()];
                        var tpl = StyleWriter.GetShapeCellSpan(sheet, shape);
                        if (tpl != null)
                        {
                            if (tpl.Item1 > maxWidth) maxWidth = tpl.Item1;
                            if (tpl.Item2 > maxHeight) maxHeight = tpl.Item2;
                        }
                    }
                }
            }

            return new Tuple<int, int>(maxWidth, maxHeight);
        }
    }

    /// <summary>
    /// Holder for one parsed comment; null in a field means the JSON lacked that property, and most
    /// apply steps then leave the matching shape setting alone.
    /// </summary>
    internal class CommentModel
    {
        public Worksheet3 Sheet;
        public string Text;
        /// <summary>
        /// Holds the x and y keys read from location; ReadComments seeds it with 10 and -18.
        /// </summary>
        public Dictionary<string, object> Location;
        public int? CommentState;
        public int? DisplayMode;
        /// <summary>
        /// Width and height include the 14 indicator width; ReadComments sets them to 160 and 100
        /// before reading.
        /// </summary>
        public double? Width;
        public double? Height;
        public string FontFamily;
        public string FontStyle;  // normal, italic
        public double? FontSize;
        public string FontWeight;  // normal, bold
        public int? TextDecoration;    // 1: underline, 2: strikethrough, 3: underline and strikethrough
        public ExcelColor? ForeColor;
        public ExcelColor? BackColor;
        public double? Opacity;
        public bool? Locked;
        public bool? LockText;
        public bool? DynamicMove;
        public bool? DynamicSize;
        public int? HorizontalAlign;
        public bool? AutoSize;
        public int? BorderWidth;
        public string BorderStyle;  // solid, dotted, dashed, double
        public ExcelColor? BorderColor;
        /// <summary>
        /// Side margins in points keyed left, top, right and bottom; null when the JSON had no
        /// padding.
        /// </summary>
        public Dictionary<string, object> Padding;
        public int? ZIndex;
        public bool? ShowShadow;
        public double? IndicatorSize;
        public string IndicatorColor;
        public bool? IgnoreDefaultLocation;
        /// <summary>
        /// Target cell; ApplyComments needs both indices set and non-negative.
        /// </summary>
        public int? RowIndex;
        public int? ColIndex;
    }
}
