/*
 * Converts worksheet pictures to JSON objects and back. On export, ExportPictures picks the
 * picture shapes and WritePicture writes each one's bounds in points, crop rectangle, image
 * source, colors, border, alt text and placement. On import, CreatePictureModel reads one JSON
 * object into a PictureModel, and RestorePictures passes it to AddPicture, which decodes the image
 * and builds or reinitializes a shape before applying the stored properties. The import reads the
 * same keys the export writes, except pictureStretch, and also reads dynamicMove and dynamicSize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
using ShapeBase2 = GrapeCity.Documents.Excel.Drawing.ShapeBase2; // two imported namespaces hold this name: the one this file means
using HttpUtility = System.Web.HttpUtility;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every member is static, so calls share no state beyond the worksheet, workbook and writer
    /// passed in.
    /// </summary>
    internal class PictureConverter
    {
        /// <summary>
        /// The maps c and d are used as column and row maps, and only when both are given; with
        /// either one missing, each picture is placed from its pixel coordinates instead.
        /// </summary>
        internal static void ExportPictures(Worksheet3 a, JsonStreamWriter2 b, RangeMap<double> c = null, RangeMap<double> d = null)
        {
            // Shapes that have a picture reference are left out even when their type is Picture.
            foreach (var s in ((IEnumerable<ShapeBase>)a.Shapes).Where(p => p.Type == ShapeType.Picture && !p.HasPictureReference))
            {
                // A picture-typed shape that is not a PictureShape is skipped.
                if (s is PictureShape p)
                {
                    WritePicture(p, b, c, d);
                }
            }
        }

        internal static void WritePicture(PictureShape a, JsonStreamWriter2 b, RangeMap<double> c = null, RangeMap<double> d = null)
        {
            var l_imageFormat = a.PictureFormat as GrapeCity.Documents.Excel.Drawing.PictureFormat;
            b.StartObject();

            double lLeft, lRight, lBottom, lTop;

            // When both maps are given, the four edges come from the shape's anchor through the
            // maps; otherwise they are converted from pixels.
            if (c != null && d != null)
            {
                lLeft = a.ComputeFromColumnPosition(c);
                lRight = a.ComputeToColumnPosition(c);
                lTop = a.ComputeFromRowPosition(d);
                lBottom = a.ComputeToRowPosition(d);
            }
            else
            {
                lLeft = FormulaUtil.PixelsToPoints(a.Left);
                // The right and bottom edges are summed in pixels before conversion, so the width
                // and height written below are differences of converted edges.
                lRight = FormulaUtil.PixelsToPoints(a.Left + a.Width);
                lTop = FormulaUtil.PixelsToPoints(a.Top);
                lBottom = FormulaUtil.PixelsToPoints(a.Top + a.Height);
            }

            b.WriteProperty("name", a.MakeUniqueName(a.Name));
            b.WriteProperty("x", lLeft);
            b.WriteProperty("y", lTop);
            b.WriteProperty("width", lRight - lLeft);
            b.WriteProperty("height", lBottom - lTop);
            b.WriteProperty("isVisible", a.IsUnlocked);

            // A crop rectangle is written only when Create returns a result whose Fill3 is set;
            // its edge values are written as doubles.
            var lSrcRect = ((GrapeCity.Documents.Excel.Drawing.PictureFormat)a.PictureFormat).Create(a.OwnerWorksheet.Workbook, true);

            if (lSrcRect != null)
            {
                if (lSrcRect.Fill3 != null)
                {
                    b.WritePropertyName("srcRect");
                    b.StartObject();
                    var lRect = lSrcRect.Fill3;
                    b.WriteProperty("l", (double)lRect.Left.Value);
                    b.WriteProperty("t", (double)lRect.Top.Value);
                    b.WriteProperty("r", (double)lRect.Right.Value);
                    b.WriteProperty("b", (double)lRect.Bottom.Value);
                    b.EndObject();
                    // This closes the srcRect property opened by WritePropertyName once its nested
                    // object has ended.
                    b.EndProperty();
                }
            }


            // The image source may write nothing at all, so the object can lack a src key.
            WriteImageSource(l_imageFormat, b);

            if (!string.IsNullOrEmpty(l_imageFormat.Description))
            {
                b.WriteProperty("content", l_imageFormat.Description);
            }

            // RestorePictures rebuilds only entries whose typeName is "1"; any other entry is kept
            // as pending values.
            b.WriteProperty("typeName", "1");

            // SVG pictures get neither a back color nor a border.
            if (a.Fill != null && a.PictureFormat != null && a.PictureFormat.Type != ImageType.SVG)
            {
                if (!a.Fill.Color.RGB.IsEmpty)
                {
                    b.WriteProperty("backColor", StyleWriter.ToCssRgb((Color2)a.Fill.Color.RGB, a.Fill.Color.Brightness));
                }
            }

            if (a.Line != null && a.PictureFormat != null && a.PictureFormat.Type != ImageType.SVG)
            {
                // A solid-colored line writes width, color and a CSS-like style; a line with no
                // solid color falls through to the gradient case below.
                if (a.Line.Color.ColorType != SolidColorType.None)
                {
                    b.WriteProperty("borderWidth", FormulaUtil.PixelsToPoints(a.Line.Weight));
                    b.WriteProperty("borderColor", StyleWriter.ToCssRgb((Color2)a.Line.Color.RGB, a.Line.Color.Brightness));
                    string borderStyle = null;

                    // The compound line styles set "double" first; in the dash switch, a Solid
                    // dash keeps it, but a dotted or dashed pattern overwrites it, so ThinThin
                    // with Dash is written as "dashed".
                    switch (a.Line.Style)
                    {
                        case LineStyle.ThickBetweenThin:
                        case LineStyle.ThinThick:
                        case LineStyle.ThickThin:
                        case LineStyle.ThinThin:
                            {
                                borderStyle = "double";
                            }
                            break;
                    }

                    switch (a.Line.DashStyle)
                    {
                        case LineDashStyle.Solid:
                            {
                                if (borderStyle == null)
                                {
                                    borderStyle = "solid";
                                }
                            }
                            break;
                        case LineDashStyle.SquareDot:
                        case LineDashStyle.RoundDot:
                        case LineDashStyle.SysDot:
                            {
                                borderStyle = "dotted";
                            }
                            break;
                        case LineDashStyle.Dash:
                        case LineDashStyle.DashDot:
                        case LineDashStyle.DashDotDot:
                        case LineDashStyle.LongDash:
                        case LineDashStyle.LongDashDot:
                        case LineDashStyle.LongDashDotDot:
                        case LineDashStyle.SysDash:
                        case LineDashStyle.SysDashDot:
                            {
                                borderStyle = "dashed";
                            }
                            break;
                    }

                    // Dash styles not listed above leave the style as it was, so a plain line with
                    // such a dash writes no borderStyle.
                    if (borderStyle != null)
                    {
                        b.WriteProperty("borderStyle", borderStyle);
                    }
                }
                else if (a.Line.Type == FillType.Gradient)
                {
                    // A gradient line writes only its width and the color of its first stop, with
                    // no style; this needs at least one gradient stop.
                    b.WriteProperty("borderWidth", FormulaUtil.PixelsToPoints(a.Line.Weight));
                    b.WriteProperty("borderColor", StyleWriter.ToCssRgb((Color2)a.Line.GradientStops[0].Color.RGB, a.Line.GradientStops[0].Color.Brightness));
                }
            }

            if (!string.IsNullOrEmpty(a.Description))
            {
                // The description is written escaped for XML.
                b.WriteProperty("alt", StyleWriter.EscapeXmlString(a.Description));
            }

            // The stretch mode is always written as 0.
            b.WriteProperty("pictureStretch", 0);

            StyleWriter.WritePlacement(a, b);

            b.EndObject();
        }

        /// <summary>
        /// Writes an image from an anchored shape: the name comes from the effect caption, the
        /// bounds come from WriteShapeBounds with c and d, and the source is a data URI built from
        /// the image bytes and format.
        /// </summary>
        internal static void WriteImageShape(AnchoredShape a, JsonStreamWriter2 b, double c, double d)
        {
            b.StartObject();
            b.WriteProperty("name", a.Chart.Effect.EffectBase.Caption);
            StyleWriter.WriteShapeBounds(a, c, d, b);

            b.WriteProperty("typeName", "1");
            b.WriteProperty("src", StyleWriter.ToDataUri(a.Chart.Effects.Details.Image.Bytes, a.Chart.Effects.Details.Image.Format));
            b.EndObject();
        }

        /// <summary>
        /// A URL takes precedence over embedded data; when there is neither a URL nor any data, no
        /// src property is written.
        /// </summary>
        private static void WriteImageSource(GrapeCity.Documents.Excel.Drawing.PictureFormat a, JsonStreamWriter2 b)
        {
            if (string.IsNullOrEmpty(a.Url) && string.IsNullOrEmpty(Convert.ToBase64String(a.ImageData)))
            {
                return;
            }

            var lBuilderPath = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(a.Url))
            {
                // The embedded form is "data:image/<type>;base64,<data>", where the type is the
                // lowercased enum name, so PNG gives "data:image/png;base64,".
                lBuilderPath.Append("data:");

                if (a.PictureType != ImageType.SVG)
                {
                    lBuilderPath.Append("image/" + a.PictureType.ToString().ToLowerInvariant() + ";");
                } else
                {
                    // SVG needs the "svg+xml" media subtype, giving "data:image/svg+xml;base64,".
                    lBuilderPath.Append("image/" + a.PictureType.ToString().ToLowerInvariant() + "+xml;");
                }

                lBuilderPath.Append("base64,");
                lBuilderPath.Append(Convert.ToBase64String(a.ImageData));
            }
            else
            {
                lBuilderPath.Append(a.Url);
            }

            b.WriteProperty("src", lBuilderPath.ToString());
        }
        /// <summary>
        /// ShapeName is set to the worksheet's name, so that RestorePictures and AddPicture can
        /// find the sheet and its maps later. Keys that are not recognized are ignored, and any key
        /// that is absent leaves the PictureModel default in place.
        /// </summary>
        internal static PictureModel CreatePictureModel(Worksheet3 a, Dictionary<string, object> b)
        {
            var picData = new PictureModel();
            picData.ShapeName = a.Name;
            foreach (var kv in b)
            {
                switch (kv.Key)
                {
                    case "name":
                        picData.Name = kv.Value as string;
                        break;
                    case "x":
                        picData.Left = Convert.ToDouble(kv.Value, InvariantFormats.e);
                        break;
                    case "y":
                        picData.Top = Convert.ToDouble(kv.Value, InvariantFormats.e);
                        break;
                    case "width":
                        picData.Width = Convert.ToDouble(kv.Value, InvariantFormats.e);
                        break;
                    case "height":
                        picData.Height = Convert.ToDouble(kv.Value, InvariantFormats.e);
                        break;
                    case "isVisible":
                        picData.IsVisible = Convert.ToBoolean(kv.Value);
                        break;
                    case "src":
                        picData.Source = kv.Value as string;
                        break;
                    case "backColor":
                        picData.BackColor = kv.Value as string;
                        break;
                    case "borderWidth":
                        picData.BorderWidth = Convert.ToDouble(kv.Value, InvariantFormats.e);
                        break;
                    case "borderColor":
                        picData.BorderColor = kv.Value as string;
                        break;
                    case "borderStyle":
                        picData.BorderStyle = kv.Value as string;
                        break;
                    case "dynamicMove":
                        picData.DynamicMove = Convert.ToBoolean(kv.Value);
                        break;
                    case "dynamicSize":
                        picData.DynamicSize = Convert.ToBoolean(kv.Value);
                        break;
                    // The srcRect value is a nested dictionary of l, t, r and b values.
                    case "srcRect":
                        picData.CropRect = ParseCropRect(kv.Value);
                        break;
                    case "alt":
                        picData.AltText = kv.Value as string;
                        break;
                    case "content":
                        picData.Content = kv.Value as string;
                        break;
                    case "typeName":
                        picData.TypeName = kv.Value as string;
                        break;
                }
            }

            return picData;
        }
        /// <summary>
        /// Each edge is read as a double and truncated to an int, so 12.7 becomes 12; an edge that
        /// is absent keeps the EdgeValues default.
        /// </summary>
        internal static EdgeValues ParseCropRect(object a)
        {
            Dictionary<string, object> dict = a as Dictionary<string, object>;

            EdgeValues result = new EdgeValues();
            foreach (var item in dict)
            {
                switch (item.Key)
                {
                    case "l":
                        result.Left.Value = (int)Convert.ToDouble(item.Value);
                        break;
                    case "t":
                        result.Top.Value = (int)Convert.ToDouble(item.Value);
                        break;
                    case "r":
                        result.Right.Value = (int)Convert.ToDouble(item.Value);
                        break;
                    case "b":
                        result.Bottom.Value = (int)Convert.ToDouble(item.Value);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Reverses StyleWriter.ToCssRgb: the parsed value becomes the RGB color and the parsed
        /// tint becomes the Brightness, with the color type forced to RGB first.
        /// </summary>
        private static void ApplyColor(IColorFormat a, string b)
        {
            var c = StyleWriter.ParseColorInfo(b);
            a.ColorType = SolidColorType.RGB;
            a.RGB = (Color)Color2.b(c.Value);
            a.Brightness = c.Tint;
        }

        /// <summary>
        /// The media subtype is lowercased before it is compared, and any subtype not listed falls
        /// back to PNG. For example, "data:image/JPEG;base64,..." yields "JPEG", which becomes
        /// JPEG.
        /// </summary>
        private static ImageType GetImageType(string a)
        {
            var match = MatchImageType(a);
            var imageType = match.Groups[1].Value;
            ImageType lresult = ImageType.PNG;

            switch (imageType.ToLowerInvariant())
            {
                case "png":
                    lresult = ImageType.PNG;
                    break;
                case "jpg":
                    lresult = ImageType.JPG;
                    break;
                case "jpeg":
                    lresult = ImageType.JPEG;
                    break;
                case "emf":
                    lresult = ImageType.EMF;
                    break;
                case "gif":
                    lresult = ImageType.GIF;
                    break;
                case "wmf":
                    lresult = ImageType.WMF;
                    break;
                case "svg":
                case "svg+xml":
                    lresult = ImageType.SVG;
                    break;
            }

            return lresult;
        }

        /// <summary>
        /// Only the text before the first ";" is searched, so "data:image/gif;base64,AAA" is cut to
        /// "data:image/gif" and group 1 is "gif". A source with no ";", such as a plain URL,
        /// returns null, which AddPicture treats as a source that is not embedded data.
        /// </summary>
        private static Match MatchImageType(string a)
        {
            var position = a.IndexOf(";", StringComparison.Ordinal);
            if (position == -1)
            {
                return null;
            }

            a = a.Substring(startIndex: 0, position);
            return Regex.Match(a, pattern: "image/([a-zA-Z]+)", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Both dictionaries are keyed by sheet name. AddPicture assigns ranges into the maps it
        /// receives, so each picture gets its own Clone rather than the shared entry.
        /// </summary>
        internal static void RestorePictures(WorkbookDocument a, List<PictureModel> b, Dictionary<string, RangeMap<double>> c, Dictionary<string, RangeMap<double>> d)
        {
            foreach (var pictureData in b)
            {
                if (pictureData.TypeName == "1")
                {
                    AddPicture(a, c[pictureData.ShapeName].Clone(), d[pictureData.ShapeName].Clone(), pictureData);
                }
                else
                {
                    // Entries whose type is not "1" are not drawn; their PendingValues string is
                    // added to the sheet's Tags.
                    a.Sheets[pictureData.ShapeName].Tags.Add(pictureData.PendingValues);
                }
            }
        }

        /// <summary>
        /// When neither Source nor Content is set, nothing is created. When e is given, that
        /// existing shape is reinitialized in place instead of a new picture being added.
        /// </summary>
        public static void AddPicture(WorkbookDocument a, RangeMap<double> b, RangeMap<double> c, PictureModel d, ShapeBase e = null)
        {
            if (string.IsNullOrEmpty(d.Source) && string.IsNullOrEmpty(d.Content))
            {
                return;
            }

            var buffer = new byte[0];
            var isBase64 = false;
            // Only a source containing an image media type before a ";" is decoded. It is
            // percent-decoded first if it contains "%", and then everything after its last comma
            // is read as base64.
            if (!string.IsNullOrEmpty(d.Source) && MatchImageType(d.Source) != null)
            {
                if (d.Source.Contains("%"))
                {
                    d.Source = HttpUtility.UrlDecode(d.Source);
                }

                var position = d.Source.LastIndexOf(",", StringComparison.Ordinal);
                buffer = Convert.FromBase64String(d.Source.Substring(position + 1));
                isBase64 = true;
            }

            // A source that is not a data URI leaves the buffer empty and the type as PNG, and it
            // is passed on as the picture's link.
            using (var stream = new MemoryStream(buffer))
            {
                var o = a.Sheets[d.ShapeName].ColumnAxis;
                // Zero is assigned over the hidden runs of the sheet's two axes in both maps,
                // before those maps place the shape.
                b.AssignRanges(o.HiddenRuns, 0d);
                var p = a.Sheets[d.ShapeName].ColumnAxis2;
                c.AssignRanges(p.HiddenRuns, 0d);
                IShape shape = null;
                // The location uses the x, y, width and height values read from JSON.
                DoubleRect location = new DoubleRect(d.Left, d.Top, d.Width, d.Height);
                var imageType = isBase64 ? GetImageType(d.Source) : ImageType.PNG;
                if (e != null)
                {
                    ((PictureShape)e).Reinitialize(e.OwnerWorksheet, d.Name, stream, imageType, location, c, b);
                    shape = ((ShapeCollection3)((IWorksheet)a.Sheets[d.ShapeName].Loader).Shapes).GetOrCreateExtension<PictureShape3>(e);
                }
                else
                {
                    shape = ((ShapeCollection3)((IWorksheet)a.Sheets[d.ShapeName].Loader).Shapes).AddPictureFromStream(d.Name, stream, imageType, location, c, b, isBase64? null : d.Source);
                }

                // The optional properties are applied only after the shape exists, and each one
                // only when its model field was set.
                if (!string.IsNullOrEmpty(d.Content))
                {
                    ((GrapeCity.Documents.Excel.Drawing.PictureFormat)shape.PictureFormat).Description = d.Content;
                }

                if (d.CropRect != null)
                {
                    ((GrapeCity.Documents.Excel.Drawing.PictureFormat)shape.PictureFormat).ApplyCropModel(d.CropRect);
                }

                if (!string.IsNullOrEmpty(d.BackColor))
                {
                    ApplyColor(shape.Fill.Color, d.BackColor);
                }

                if (d.BorderWidth != null)
                {
                    // Converts the width from points back to pixels, reversing the export's
                    // PixelsToPoints.
                    shape.Line.Weight = FormulaUtil.PointsToPixels(d.BorderWidth.Value, -1);
                }

                if (!string.IsNullOrEmpty(d.BorderColor))
                {
                    ApplyColor(shape.Line.Color, d.BorderColor);
                }

                if (!string.IsNullOrEmpty(d.AltText))
                {
                    ((Drawing.ShapeBase2)shape).ShapeData.Caption = d.AltText;
                }

                // Reverses the export mapping: "double" sets the compound line style and leaves
                // the dash style alone, and any other value is ignored.
                if (!string.IsNullOrEmpty(d.BorderStyle))
                {
                    switch (d.BorderStyle)
                    {
                        case "dotted":
                            shape.Line.DashStyle = LineDashStyle.RoundDot;
                            break;
                        case "dashed":
                            shape.Line.DashStyle = LineDashStyle.Dash;
                            break;
                        case "solid":
                            shape.Line.DashStyle = LineDashStyle.Solid;
                            break;
                        case "double":
                            shape.Line.Style = LineStyle.ThinThin;
                            break;
                    }
                }

                // Both flags default to true when the JSON object has no dynamicMove or
                // dynamicSize key.
                shape.Placement = StyleWriter.ToPlacement(d.DynamicMove, d.DynamicSize);
            }
        }
    }
}
