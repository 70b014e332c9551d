/*
 * Converts section-report controls into page-report items. ConvertControls walks a control
 * collection and hands each control to ConvertControl. ConvertControl picks a per-type factory by
 * runtime type, then applies shared settings through PropertyConverter.ConvertCommonProperties.
 * Each factory builds a fresh item and mostly copies settings only when they differ from the
 * source default, so the target keeps its own defaults otherwise. The target report's
 * EmbeddedImages collection is the one piece of report-level state the factories receive: pictures
 * add entries to it, and it is also passed to the RTF conversion. Unsupported controls are
 * reported through Trace warnings and are either dropped or replaced by an empty container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Globalization;

using ARDocument = GrapeCity.QuaveRen.Document;
using ARPageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ARSectionReportModel = GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    /// <summary>
    /// Static helper with no fields; results leave it through return values, the embedded image
    /// collection and trace messages.
    /// </summary>
    static class ControlConverter
    {
        /// <summary>
        /// Convert controls. Controls collection can be report section controls collection
        /// </summary>
        internal static Dictionary<ARSectionReportModel.ARControl, ARPageReportModel.ReportItem> ConvertControls(IEnumerable<ARSectionReportModel.ARControl> controls, PageReport targetReport, ARPageReportModel.Length width, bool isCPL, bool isConvertCrossSection)
        {
            // Keyed by the source control instance; Dictionary.Add throws ArgumentException if the
            // same control reference appears twice in the input sequence.
            var dictionary = new Dictionary<ARSectionReportModel.ARControl, ARPageReportModel.ReportItem>();
            foreach (ARSectionReportModel.ARControl control in controls)
            {
                // ConvertControl returns null for charts, for cross-section controls when
                // isConvertCrossSection is false, and for page breaks outside CPL mode.
                ARPageReportModel.ReportItem reportItem = ConvertControl(control, targetReport, width, isCPL, isConvertCrossSection);
                // Null results are left out of the map, so callers must not assume one entry per
                // input control.
                if (reportItem != null)
                {
                    dictionary.Add(control, reportItem);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Convert one control
        /// </summary>
        private static ARPageReportModel.ReportItem ConvertControl(ARSectionReportModel.ARControl arControl, PageReport targetReport, ARPageReportModel.Length width, bool isCpl, bool isConvertCrossSection)
        {
            ARPageReportModel.ReportItem reportItem = null;        
            // Only the first data source decides XML mode, and with no data sources the flag is
            // false. It is recomputed for every control and passed to the factories that call
            // DataFieldToExpression.
            var isXmlDatasource = targetReport.Report.DataSources.Count > 0
                && targetReport.Report.DataSources[0].ConnectionProperties.DataProvider.Equals("XML", 
                StringComparison.InvariantCultureIgnoreCase);

            // Dispatch is by runtime type and the first matching branch wins, so if one model type
            // derives from another, the more specific check must stay earlier.
            if (arControl is ARSectionReportModel.TextBox textBox)
            {
                reportItem = CreateTextboxFromTextBox(textBox, isCpl, isXmlDatasource);
            }
            else if (arControl is ARSectionReportModel.Label label)
            {
                reportItem = CreateTextboxFromLabel(label, isXmlDatasource);
            }
            else if (arControl is ARSectionReportModel.CheckBox)
            {
                reportItem = CreateCheckBoxFromCheckBox((ARSectionReportModel.CheckBox)arControl);
            }
            else if (arControl is ARSectionReportModel.Shape)
            {
                reportItem = CreateShapeFromShape((ARSectionReportModel.Shape)arControl);
            }
            else if (arControl is ARSectionReportModel.Line)
            {
                reportItem = CreateLineFromLine((ARSectionReportModel.Line)arControl);
            }
            else if (arControl is ARSectionReportModel.Barcode)
            {
                reportItem = CreateCustomReportItemFromBarcode((ARSectionReportModel.Barcode)arControl, isXmlDatasource);
            }
            else if (arControl is ARSectionReportModel.CrossSectionLine)
            {
                // Cross-section lines and boxes are converted only when the caller asks for it;
                // otherwise the name is logged and null is returned, which drops the control.
                if (isConvertCrossSection)
                    reportItem = CreateLineFromCrossSectionLine((ARSectionReportModel.CrossSectionLine)arControl);
                else
                    LogUnsupportedControl(arControl.Name);
            }
            else if (arControl is ARSectionReportModel.CrossSectionBox)
            {
                if (isConvertCrossSection)
                    reportItem = CreateRectangleFromCrossSectionBox((ARSectionReportModel.CrossSectionBox)arControl);
                else
                    LogUnsupportedControl(arControl.Name);
            }
            else if (arControl is ARSectionReportModel.PageBreak)
            {
                // A page break becomes a container only in CPL mode; otherwise reportItem stays
                // null, the control is logged and it is dropped.
                if (isCpl)
                    reportItem = CreateContainerFromPageBreak((ARSectionReportModel.PageBreak)arControl);
                if (reportItem == null)
                    LogUnsupportedControl(arControl.Name);
            }
            else if (arControl is ARSectionReportModel.ChartControl)
            {
                // Charts are never converted: the name is logged and null is returned.
                LogUnsupportedControl(((ARSectionReportModel.ChartControl)arControl).Name);
            }
            else if (arControl is ARSectionReportModel.SubReport)
            {
                reportItem = CreateSubReportFromSubReport((ARSectionReportModel.SubReport)arControl);
            }
            else if (arControl is ARSectionReportModel.Picture)
            {
                // Pictures and rich text receive the target report's EmbeddedImages collection, so
                // converting them can change the report as well as return an item.
                reportItem = CreateImageFromPicture((ARSectionReportModel.Picture)arControl, targetReport.Report.EmbeddedImages, isXmlDatasource);
            }
            else if (arControl is ARSectionReportModel.RichTextBox)
            {
                reportItem = CreateFormattedTextFromRichTextBox((ARSectionReportModel.RichTextBox)arControl, targetReport.Report.EmbeddedImages);
            }
            else if (arControl is ARSectionReportModel.ReportInfo)
            {
                // ReportInfo also becomes a TextBox, with growth flags copied only in CPL mode.
                reportItem = CreateTextboxFromReportInfo((ARSectionReportModel.ReportInfo)arControl, isCpl);
            }
            else
            {
                // Any other control type is logged but still replaced by an empty container, which
                // then goes through ConvertCommonProperties like any converted item.
                LogUnsupportedControl(arControl.Name);
                reportItem = CreateUnsupportedRectangle(arControl);
            }
            if (reportItem != null)
            {
                // Common settings are applied after the type-specific factory, so anything this
                // call sets overrides values the factory put on the same properties.
                PropertyConverter.ConvertCommonProperties(arControl, reportItem, width, isCpl);
                if (arControl is ARSectionReportModel.PageBreak) // set width and hide PageBreak
                {
                    // This runs after the common properties so the break's own bounds are
                    // overwritten. It sits at the left edge with zero height and spans the given
                    // width, e.g. a width of 6.5in gives a 6.5in-wide container that takes no
                    // vertical space.
                    reportItem.Left = reportItem.Height = ARPageReportModel.Length.Zero;
                    reportItem.Width = width;
                }
            }
            return reportItem;
        }

        private static void LogUnsupportedControl(string controlName)
        {
            // ControlTypeNotSupported is a format string filled in with the control name.
            Trace.TraceWarning(Strings.ControlTypeNotSupported, controlName);
        }

        private static ARPageReportModel.TextBox CreateTextboxFromTextBox(ARSectionReportModel.TextBox arTextBox, bool isCPL, bool isXmlDatasource)
        {
            var textbox = new ARPageReportModel.TextBox();

            // Value is built in two steps: the data field becomes an expression, then
            // ConvertSummaries may wrap it using the summary function, group, running and type
            // settings.
            textbox.Value = PropertyConverter.DataFieldToExpression(arTextBox.DataField, arTextBox.Name, isXmlDatasource);
            textbox.Value = PropertyConverter.ConvertSummaries(textbox.Value, arTextBox.SummaryFunc, arTextBox.SummaryGroup, 
                arTextBox.SummaryRunning, arTextBox.SummaryType, arTextBox.Name);

            // The static Text is used only when there is no data field and the resulting
            // expression is just a quoted empty literal; a text box with a data field never falls
            // back to Text.
            if (string.IsNullOrEmpty(arTextBox.DataField) && textbox.Value.Expression == "\"\"")
            {
                textbox.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arTextBox.Text);
            }

            textbox.Style.Color = PropertyConverter.ConvertColor(arTextBox.ForeColor);
            textbox.Style.BackgroundColor = PropertyConverter.ConvertColor(arTextBox.BackColor);

            PropertyConverter.ConvertFont(arTextBox.Font, textbox.Style, arTextBox.Name);

            // Growth and shrink flags are copied only in CPL mode; otherwise the new TextBox keeps
            // its own defaults.
            if (isCPL)
            {
                textbox.CanGrow = arTextBox.CanGrow;
                textbox.CanShrink = arTextBox.CanShrink;
            }

            textbox.Style.TextJustify = PropertyConverter.ConvertTextJustify(arTextBox.TextJustify);
            textbox.Style.TextAlign = PropertyConverter.ConvertAlignment(arTextBox.Alignment);
            textbox.Style.Direction = PropertyConverter.ConvertDirection(arTextBox.RightToLeft);
            if (arTextBox.VerticalText)
            {
                // Vertical text maps to the top-to-bottom, right-to-left writing mode.
                textbox.Style.WritingMode = "tb-rl";
            }
            // Zero or negative spacing leaves the style property unset rather than writing a zero.
            if (arTextBox.LineSpacing > 0)
            {
                textbox.Style.LineSpacing = PropertyConverter.FloatToPoints(arTextBox.LineSpacing);
            }
            if (arTextBox.CharacterSpacing > 0)
            {
                textbox.Style.CharacterSpacing = PropertyConverter.FloatToPoints(arTextBox.CharacterSpacing);
            }

            ConvertPaddings(arTextBox.Padding, textbox.Style);

            // An empty or null result from ConvertArFormat means no Format is set.
            string formatString = PropertyConverter.ConvertArFormat(arTextBox.OutputFormat);
            if (!string.IsNullOrEmpty(formatString))
            {
                textbox.Style.Format = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(formatString);
            }

            // Gregorian is treated as the source default and not written; an empty or null
            // calendar also leaves Calendar unset.
            if (!string.IsNullOrEmpty(arTextBox.Calendar) && arTextBox.Calendar != "Gregorian")  //aR8 default
            {
                textbox.Style.Calendar = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arTextBox.Calendar);
            }

            // Top alignment is not written, following the skip-when-default pattern used
            // throughout this file.
            if (arTextBox.VerticalAlignment != GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top)
            {
                textbox.Style.VerticalAlign = PropertyConverter.ConvertVerticalAlignment(arTextBox.VerticalAlignment);
            }

            // Only a rate other than 100 is converted.
            if (arTextBox.MinCondenseRate != 100) //aR8 Default
            {
                textbox.Style.MinCondenseRate = PropertyConverter.ConvertMinCondenseRate(arTextBox.MinCondenseRate);
            }

            // WordWrap is the target default, so only the other modes are written here.
            if (arTextBox.WrapMode != GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap) // rdl default
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(arTextBox.WrapMode);
            }

            // Order matters: a single-line box forces NoWrap after the WrapMode step above,
            // overriding any wrap mode the source set.
            if (!arTextBox.MultiLine)
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap);
            }

            if(arTextBox.ShrinkToFit)
            {
                // Written only when true, so the style carries the string form of true and false
                // never appears.
                textbox.Style.ShrinkToFit = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arTextBox.ShrinkToFit.ToString());
            }
            return textbox;
        }

        /// <summary>
        /// Copies each side separately and only when it is positive. For example, Top 0.1 with Left
        /// 0 sets PaddingTop through FloatToPoints and leaves PaddingLeft at the style default.
        /// </summary>
        private static void ConvertPaddings(PaddingEx SRPaddings, ARPageReportModel.Style PRStyle)
        {
            if (SRPaddings.Top > 0)
            {
                PRStyle.PaddingTop = PropertyConverter.FloatToPoints(SRPaddings.Top);
            }
            if (SRPaddings.Left  > 0)
            {
                PRStyle.PaddingLeft = PropertyConverter.FloatToPoints(SRPaddings.Left);
            }
            if (SRPaddings.Right > 0)
            {
                PRStyle.PaddingRight = PropertyConverter.FloatToPoints(SRPaddings.Right);
            }
            if (SRPaddings.Bottom > 0)
            {
                PRStyle.PaddingBottom = PropertyConverter.FloatToPoints(SRPaddings.Bottom);
            }
        }

        private static ARPageReportModel.CustomReportItem CreateFormattedTextFromRichTextBox(ARSectionReportModel.RichTextBox arRichTextBox, ARPageReportModel.EmbeddedImageCollection embeddedImages)
        {
            // Rich text becomes a FormattedText custom item whose content lives in custom
            // properties, not in a Value expression.
            var formattedTextBox = new ARPageReportModel.CustomReportItem();
            formattedTextBox.Type = "FormattedText";
            formattedTextBox.Style.BackgroundColor = PropertyConverter.ConvertColor(arRichTextBox.BackColor);

            try
            {
                // Existing HTML is used as is. Only when it is null, empty or whitespace is the
                // RTF converted, first to HTML and then to XHTML, with the embedded image
                // collection passed to the RTF step.
                if (!string.IsNullOrWhiteSpace(arRichTextBox.Html))
                {
                    formattedTextBox.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("Html", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arRichTextBox.Html)));
                }
                else
                {
                    string htmlString = PropertyConverter.RtfToHtml(arRichTextBox.RTF, arRichTextBox.Name, embeddedImages);
                    string xhtmlString = PropertyConverter.HtmlToXHtml(htmlString);

                    formattedTextBox.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("Html", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(xhtmlString)));
                }
                // Added only after the content property succeeded; if anything above throws, this
                // and the field properties are skipped.
                formattedTextBox.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("EncodeMailMergeFields", arRichTextBox.AutoReplaceFields.ToString(CultureInfo.InvariantCulture)));

                if (!string.IsNullOrEmpty(arRichTextBox.DataField))
                {
                    // Each field name found in the data field expression that is not a report
                    // parameter gets its own empty-valued custom property named after the field.
                    IEnumerable<string> fieldsNames = PropertyConverter.GetFieldNamesFromExpression(arRichTextBox.DataField);
                    foreach (string fieldName in fieldsNames)
                    {
                        if (!PropertyConverter.DataFieldIsReportParameter(fieldName))
                        {
                            // Create new property to hold this data field
                            formattedTextBox.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition(fieldName, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(string.Empty)));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is caught after tracing the control name and raw RTF. The item is
                // still returned with only the properties added before the failure, so the other
                // controls keep converting.
                Trace.TraceError(Strings.InvalidRtfData, arRichTextBox.Name, arRichTextBox.RTF);
            }

            return formattedTextBox;
        }

        private static ARPageReportModel.TextBox CreateTextboxFromLabel(ARSectionReportModel.Label label, bool isXmlDatasource = false)
        {
            var textbox = new ARPageReportModel.TextBox();

            // Unlike CreateTextboxFromTextBox, a label chooses Text or DataField purely on whether
            // DataField is empty, and no summaries are applied.
            if (string.IsNullOrEmpty(label.DataField))
            {
                textbox.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(label.Text);
            }
            else // Convert DataField to real expression according to type
            {
                textbox.Value = PropertyConverter.DataFieldToExpression(label.DataField, label.Name, isXmlDatasource);
            }

            textbox.Style.BackgroundColor = PropertyConverter.ConvertColor(label.BackColor);
            PropertyConverter.ConvertFont(label.Font, textbox.Style, label.Name);
            textbox.Style.Color = PropertyConverter.ConvertColor(label.ForeColor);
            textbox.Style.TextAlign = PropertyConverter.ConvertAlignment(label.Alignment);
            textbox.Style.TextJustify = PropertyConverter.ConvertTextJustify(label.TextJustify);
            textbox.Style.Direction = PropertyConverter.ConvertDirection(label.RightToLeft);
            ConvertPaddings(label.Padding, textbox.Style);
            if (label.VerticalText)
            {
                textbox.Style.WritingMode = "tb-rl";
            }
            if (label.LineSpacing > 0)
            {
                textbox.Style.LineSpacing = PropertyConverter.FloatToPoints(label.LineSpacing);
            }
            if (label.CharacterSpacing > 0)
            {
                textbox.Style.CharacterSpacing = PropertyConverter.FloatToPoints(label.CharacterSpacing);
            }
            if (label.VerticalAlignment != GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top)
            {
                textbox.Style.VerticalAlign = PropertyConverter.ConvertVerticalAlignment(label.VerticalAlignment);
            }
            // WordWrap is left unwritten, and the MultiLine check below can still replace whatever
            // is set here.
            if (label.WrapMode != GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap) //Default ar8 WordWrap
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(label.WrapMode);
            }
            if (label.MinCondenseRate != 100)//Default ar8 100
            {
                textbox.Style.MinCondenseRate = PropertyConverter.ConvertMinCondenseRate(label.MinCondenseRate);
            }
            // A single-line label forces NoWrap after the WrapMode step, the same override order
            // as for text boxes.
            if (!label.MultiLine)
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap);
            }
            if (label.Angle != 0)
            {
                // The stored angle is divided by 10 before being written, e.g. 900 becomes 90; an
                // angle of zero writes nothing.
                textbox.Style.Angle = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString((label.Angle / 10).ToString());
            }
            if (label.ShrinkToFit)
            {
                textbox.Style.ShrinkToFit = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(label.ShrinkToFit.ToString());
            }
            return textbox;
        }

        private static ARPageReportModel.CheckBox CreateCheckBoxFromCheckBox(ARSectionReportModel.CheckBox arCheckBox)
        {
            var checkBox = new ARPageReportModel.CheckBox();
            checkBox.Text = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arCheckBox.Text);
            // Checked becomes a constant expression built from the source value's string form, so
            // the check state is fixed rather than bound to data.
            checkBox.Checked = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(arCheckBox.Checked.ToString());
            // The alignment is mapped by enum member name. Enum.Parse throws ArgumentException if
            // the page-report enum has no member with the same name.
            checkBox.CheckAlignment = (ARPageReportModel.CheckAlignment)Enum.Parse(typeof(ARPageReportModel.CheckAlignment), arCheckBox.CheckAlignment.ToString());
            ConvertPaddings(arCheckBox.Padding, checkBox.Style);
            checkBox.Style.BackgroundColor = PropertyConverter.ConvertColor(arCheckBox.BackColor);
            PropertyConverter.ConvertFont(arCheckBox.Font, checkBox.Style, arCheckBox.Name);
            checkBox.Style.Color = PropertyConverter.ConvertColor(arCheckBox.ForeColor);
            // Only a non-WordWrap mode is written; unlike text boxes, there is no MultiLine
            // override here.
            if (arCheckBox.WrapMode != GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap)
            {
                checkBox.Style.WrapMode = PropertyConverter.ConvertWrapMode(arCheckBox.WrapMode);
            }
            return checkBox;
        }

        private static ARPageReportModel.Shape CreateShapeFromShape(ARSectionReportModel.Shape shape)
        {
            var shapeItem = new ARPageReportModel.Shape();
            shapeItem.Style.BackgroundColor = PropertyConverter.ConvertColor(shape.BackColor);
            PropertyConverter.ConvertLineStyle(shapeItem.Style, shape.LineColor, shape.LineStyle, shape.LineWeight, shape.Name);
            shapeItem.ShapeStyle = PropertyConverter.ConvertShapeStyle(shape.Style, shape.Name);
            // The radius is converted only for rounded rectangles, relative to the shorter side;
            // e.g. a 2in by 1in shape passes 1in as the reference size.
            if (shape.Style == ARSectionReportModel.ShapeType.RoundRect)
                shapeItem.RoundingRadius = PropertyConverter.ConvertCornerRadius(shape.RoundingRadius, Math.Min(shape.Width, shape.Height));
            return shapeItem;
        }

        private static ARPageReportModel.Line CreateLineFromLine(ARSectionReportModel.Line arLine)
        {
            var line = new ARPageReportModel.Line();
            PropertyConverter.ConvertLineStyle(line.Style, arLine.LineColor, arLine.LineStyle, arLine.LineWeight, arLine.Name);
            return line;
        }

        private static ARPageReportModel.ReportItem CreateLineFromCrossSectionLine(ARSectionReportModel.CrossSectionLine crossSectionLine)
        {
            // A cross-section line becomes an ordinary Line item carrying only color, style and
            // weight from the source.
            var line = new ARPageReportModel.Line();
            PropertyConverter.ConvertLineStyle(line.Style, crossSectionLine.LineColor, crossSectionLine.LineStyle, crossSectionLine.LineWeight, crossSectionLine.Name);
            return line;
        }

        private static ARPageReportModel.ReportItem CreateRectangleFromCrossSectionBox(ARSectionReportModel.CrossSectionBox crossSectionBox)
        {
            var rectangle = new ARPageReportModel.Container();
            PropertyConverter.ConvertLineStyle(rectangle.Style, crossSectionBox.LineColor, crossSectionBox.LineStyle, crossSectionBox.LineWeight, crossSectionBox.Name);
            // Unlike shapes, the radius reference is the box width alone, not the shorter side.
            rectangle.RoundingRadius = PropertyConverter.ConvertCornerRadius(crossSectionBox.Radius, crossSectionBox.Width);
            return rectangle;
        }

        private static ARPageReportModel.Container CreateUnsupportedRectangle(ARSectionReportModel.ARControl arControl)
        {
            // The placeholder is an empty container with default style.
            var rectangle = new ARPageReportModel.Container();
            return rectangle;
        }

        /// <summary>
        /// Reports EMF for both EMF and WMF sources, JPEG for JPEG, and PNG for every other format,
        /// matching the bytes StreamFromImage writes for the same image.
        /// </summary>
        internal static string MimeTypeFromImage(Image img)
        {
            // Formats are identified by comparing the RawFormat GUID with the standard ImageFormat
            // GUIDs.
            if (ImageFormat.Emf.Guid.Equals(img.RawFormat.Guid) || ImageFormat.Wmf.Guid.Equals(img.RawFormat.Guid))
            {
                return "image/emf";
            }
            else if (ImageFormat.Jpeg.Guid.Equals(img.RawFormat.Guid))
            {
                return "image/jpeg";
            }
            else
            {
                return "image/png";
            }
        }

        /// <summary>
        /// Returns a new stream that the caller owns. The caller in this file reads it with
        /// ToArray, which copies the whole buffer regardless of the stream position.
        /// </summary>
        internal static MemoryStream StreamFromImage(Image img)
        {
            MemoryStream stream = new MemoryStream();
            if (ImageFormat.Emf.Guid.Equals(img.RawFormat.Guid) || ImageFormat.Wmf.Guid.Equals(img.RawFormat.Guid))
            {
                // WMF and EMF sources are recorded again as an EMF+ dual metafile so the bytes
                // match the image/emf type. A Metafile needs a reference device context, taken
                // here from a 1x1 bitmap.
                using (var bmp = new Bitmap(1, 1))
                using (var graphics = Graphics.FromImage(bmp))
                {
                    IntPtr hdc = graphics.GetHdc();
                    try
                    {
                        // The frame is the source's physical dimensions in GDI-compatible units,
                        // and the new metafile writes its records into stream.
                        using (var metafile = new Metafile(
                            stream,
                            hdc,
                            new RectangleF(PointF.Empty, img.PhysicalDimension),
                            MetafileFrameUnit.GdiCompatible,
                            EmfType.EmfPlusDual))
                        {
                            using (var gDest = Graphics.FromImage(metafile))
                            {
                                // Drawing at the origin without scaling copies the source
                                // unchanged into the new metafile. The Graphics and then the
                                // metafile are disposed before the stream is returned.
                                gDest.DrawImageUnscaled(img, Point.Empty);
                            }
                        }
                    }
                    finally
                    {
                        // The device context is released in finally, so it is returned even if
                        // recording throws, and before the Graphics object is disposed.
                        graphics.ReleaseHdc();
                    }
                }
            }
            else if (ImageFormat.Jpeg.Guid.Equals(img.RawFormat.Guid))
            {
                // JPEG stays JPEG; anything else is encoded again as PNG, e.g. a GIF or BMP
                // picture is embedded as PNG bytes.
                img.Save(stream, ImageFormat.Jpeg);
            }
            else
            {
                img.Save(stream, ImageFormat.Png);
            }

            return stream;
        }

        private static ARPageReportModel.Image CreateImageFromPicture(ARSectionReportModel.Picture picture, ARPageReportModel.EmbeddedImageCollection embeddedImages, bool isXmlDatasource = false)
        {
            var image = new ARPageReportModel.Image();
            image.Style.BackgroundColor = PropertyConverter.ConvertColor(picture.BackColor);
            image.Label = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(picture.Title);
            image.Sizing = PropertyConverter.ConvertImageSizing(picture.SizeMode, picture.Name);
            PropertyConverter.ConvertLineStyle(image.Style, picture.LineColor, picture.LineStyle, picture.LineWeight, picture.Name);
            PropertyConverter.ConvertPictureAlignment(picture.PictureAlignment, image, picture.Name);
            // A bound picture reads its image from the data and is always tagged image/png,
            // whatever the stored format.
            if (!string.IsNullOrEmpty(picture.DataField))
            {
                image.Value = PropertyConverter.DataFieldToExpression(picture.DataField, picture.Name, isXmlDatasource);
                image.Source = ARPageReportModel.ImageSource.Database;
                image.MIMEType = "image/png";
            }
            else
            {
                Image img = picture.Image;
                // With no data field and no image, a warning is logged and the item is returned
                // without Value or Source, and nothing is added to EmbeddedImages.
                if (img == null)
                {
                    Trace.TraceWarning(Strings.ImageFileNotSetOrUnsupported, picture.Name);
                    return image;
                }
                // The cleaned control name serves both as the embedded image's name and as the
                // Image value that refers to it, so the two must stay identical.
                var name = PropertyConverter.RemoveInvalidNameCharacters(picture.Name);
                // MIME type and bytes come from the same image, so the declared type matches the
                // encoded data; the bytes are stored as Base64 text.
                var embeddedImage = new ARPageReportModel.EmbeddedImage()
                {
                    Name = name,
                    MIMEType = MimeTypeFromImage(img),
                    ImageData = Convert.ToBase64String(StreamFromImage(img).ToArray())
                };
                embeddedImages.Add(embeddedImage);
                image.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(name);
                image.Source = ARPageReportModel.ImageSource.Embedded;
                // Here MIMEType is an expression copied from the embedded image, while the
                // data-bound branch assigns a string literal.
                image.MIMEType = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(embeddedImage.MIMEType);
            }

            return image;
        }

        private static ARPageReportModel.Subreport CreateSubReportFromSubReport(ARSectionReportModel.SubReport arSubreport)
        {
            var subreport = new ARPageReportModel.Subreport();
            // Only the report name is carried over to the subreport.
            subreport.ReportName = arSubreport.ReportName;
            return subreport;
        }

        private static ARPageReportModel.Container CreateContainerFromPageBreak(ARSectionReportModel.PageBreak pageBreak)
        {
            var container = new ARPageReportModel.Container();
            // In CPL mode the break is expressed as a container that breaks the page after itself;
            // ConvertControl later moves it to the left edge, gives it zero height and widens it.
            container.PageBreakAtEnd = true;
            return container;
        }

        private static ARPageReportModel.TextBox CreateTextboxFromReportInfo(ARSectionReportModel.ReportInfo reportInfo, bool isCPL)
        {
            var textbox = new ARPageReportModel.TextBox();
            // The value is whatever expression ConvertFormatString builds from the ReportInfo
            // format string; no data field is involved.
            textbox.Value = PropertyConverter.ConvertFormatString(reportInfo.FormatString, reportInfo.Name);
            textbox.Style.TextAlign = PropertyConverter.ConvertAlignment(reportInfo.Alignment);
            textbox.Style.BackgroundColor = PropertyConverter.ConvertColor(reportInfo.BackColor);
            PropertyConverter.ConvertFont(reportInfo.Font, textbox.Style, reportInfo.Name);
            textbox.Style.Color = PropertyConverter.ConvertColor(reportInfo.ForeColor);
            textbox.Style.Direction = PropertyConverter.ConvertDirection(reportInfo.RightToLeft);
            if (!string.IsNullOrEmpty(reportInfo.Calendar) && reportInfo.Calendar != "Gregorian")  //aR8 default
            {
                textbox.Style.Calendar = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(reportInfo.Calendar);
            }

            // As for text boxes, growth and shrink are copied only in CPL mode.
            if (isCPL)
            {
                textbox.CanGrow = reportInfo.CanGrow;
                textbox.CanShrink = reportInfo.CanShrink;
            }
            if (reportInfo.WrapMode != GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap) //Default ar8 WordWrap
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(reportInfo.WrapMode);
            }
            // A single-line ReportInfo forces NoWrap after the WrapMode step, overriding the mode
            // set above.
            if (!reportInfo.MultiLine)
            {
                textbox.Style.WrapMode = PropertyConverter.ConvertWrapMode(GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap);
            }
            if (reportInfo.VerticalAlignment != GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top)
            {
                textbox.Style.VerticalAlign = PropertyConverter.ConvertVerticalAlignment(reportInfo.VerticalAlignment);
            }
            return textbox;
        }

        private static ARPageReportModel.CustomReportItem CreateCustomReportItemFromBarcode(ARSectionReportModel.Barcode srBarcode, bool isXmlDatasource = false)
        {
            // Barcodes become a custom item of type Barcode whose settings are written as
            // dd-prefixed custom properties, most of them only when they differ from the source
            // default.
            var barcode = new ARPageReportModel.CustomReportItem();
            barcode.Type = "Barcode";
            barcode.Style.BackgroundColor = PropertyConverter.ConvertColor(srBarcode.BackColor);
            // Alignment is written twice: as the style TextAlign here and, when it is not
            // centered, as dd:Alignment below.
            barcode.Style.TextAlign = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.ConvertBarcodeAlignment(srBarcode.Alignment, srBarcode.Name));
            // Caption grouping, symbology and checksum are written on every barcode.
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:CaptionGrouping", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.CaptionGrouping.ToString())));
            PropertyConverter.ConvertFont(srBarcode.Font, barcode.Style, srBarcode.Name);
            barcode.Style.Color = PropertyConverter.ConvertColor(srBarcode.ForeColor);
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Symbology", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Style.ToString())));
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:ComputeChecksum", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.CheckSumEnabled.ToString())));
            // default compares with the property type's zero value, so a zero bar height writes
            // nothing. Lengths go through InchesToCm with invariant formatting, so the number
            // always uses a period, e.g. 1.27 becomes 1.27cm under any culture.
            if (srBarcode.BarHeight != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:BarHeight", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.BarHeight).ToString(CultureInfo.InvariantCulture) + "cm")));
            // None is the caption position that writes nothing; every other position is written by
            // name.
            if (srBarcode.CaptionPosition != ARSectionReportModel.BarCodeCaptionPosition.None)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:CaptionLocation", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.CaptionPosition.ToString())));
            if (srBarcode.Alignment != StringAlignment.Center)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Alignment", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Alignment.ToString())));
            // Narrow bar width is the one length converted to points, with a pt suffix.
            if (srBarcode.NarrowBarWidth != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:NarrowBarWidth", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.UnitsToPoints(srBarcode.NarrowBarWidth).ToString(CultureInfo.InvariantCulture) + "pt")));
            if (srBarcode.NWRatio != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:NWRatio", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.NWRatio.ToString(CultureInfo.InvariantCulture))));
            if (srBarcode.QuietZoneBottom != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QuietZone.Bottom", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.QuietZoneBottom).ToString(CultureInfo.InvariantCulture) + "cm")));
            if (srBarcode.QuietZoneLeft != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QuietZone.Left", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.QuietZoneLeft).ToString(CultureInfo.InvariantCulture) + "cm")));
            if (srBarcode.QuietZoneRight != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QuietZone.Right", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.QuietZoneRight).ToString(CultureInfo.InvariantCulture) + "cm")));
            if (srBarcode.QuietZoneTop != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QuietZone.Top", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.QuietZoneTop).ToString(CultureInfo.InvariantCulture) + "cm")));
            if (srBarcode.Rotation != ARSectionReportModel.Rotation.None) // AR default
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Rotation", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Rotation.ToString())));
            if (!string.IsNullOrEmpty(srBarcode.SupplementText))
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:SupplementOptions.SupplementValue", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.SupplementText)));
            // The supplement data field expression is converted to a string and wrapped again as
            // an expression holding that text.
            if (!string.IsNullOrEmpty(srBarcode.SupplementDataField))
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:SupplementOptions.SupplementDataField", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString((string)PropertyConverter.DataFieldToExpression(srBarcode.SupplementDataField, srBarcode.Name, isXmlDatasource))));
            if (srBarcode.SupplementBarHeight != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:SupplementOptions.SupplementBarHeight", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.SupplementBarHeight).ToString(CultureInfo.InvariantCulture) + "cm")));
            // Above is treated as the default supplement caption position, so only other positions
            // are written.
            if (srBarcode.SupplementCaptionPosition != ARSectionReportModel.BarCodeCaptionPosition.Above)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:SupplementOptions.SupplementCaptionPosition", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.SupplementCaptionPosition.ToString())));
            if (srBarcode.SupplementSpacing != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:SupplementOptions.SupplementSpacing", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(PropertyConverter.InchesToCm(srBarcode.SupplementSpacing).ToString(CultureInfo.InvariantCulture) + "cm")));
            // dd:Value is always added: the data field expression when DataField is set, otherwise
            // the static Text.
            barcode.CustomProperties.Add(!string.IsNullOrEmpty(srBarcode.DataField) ? new ARPageReportModel.CustomPropertyDefinition("dd:Value", PropertyConverter.DataFieldToExpression(srBarcode.DataField, srBarcode.Name, isXmlDatasource)) : new ARPageReportModel.CustomPropertyDefinition("dd:Value", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Text)));
            // -1 marks an unset PDF417 column, row or error level, and each is written only when
            // set.
            if (srBarcode.PDF417.Column != -1)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Pdf417Options.Columns", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.PDF417.Column.ToString())));
            if (srBarcode.PDF417.Row != -1)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Pdf417Options.Rows", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.PDF417.Row.ToString())));
            // The error level is prefixed with Level, e.g. an error level of 3 is written as
            // Level3.
            if (srBarcode.PDF417.ErrorLevel != -1)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Pdf417Options.ErrorCorrectionLevel", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Level" + srBarcode.PDF417.ErrorLevel.ToString())));
            if (srBarcode.PDF417.Type != BarCodes.PDF417Type.Normal) //AR default
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Pdf417Options.Type", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.PDF417.Type.ToString())));
            // Auto compaction, ColumnPriorAuto version and zero segment and file values are the
            // Micro PDF417 settings that write nothing.
            if (srBarcode.MicroPDF417.CompactionMode != BarCodes.MicroPDF417SymbolCompactionMode.Auto) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroPDF417Options.CompactionMode", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroPDF417.CompactionMode.ToString())));
            if (srBarcode.MicroPDF417.Version != BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroPDF417Options.Version", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroPDF417.Version.ToString())));
            if (srBarcode.MicroPDF417.SegmentIndex != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroPDF417Options.SegmentIndex", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroPDF417.SegmentIndex.ToString())));
            if (srBarcode.MicroPDF417.SegmentCount != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroPDF417Options.SegmentCount", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroPDF417.SegmentCount.ToString())));
            if (srBarcode.MicroPDF417.FileID != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroPDF417Options.FileID", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroPDF417.FileID.ToString())));
            // Model2 is the QR model that is not written; Auto mask and version -1 likewise write
            // nothing.
            if (srBarcode.QRCode.Model != BarCodes.QRCodeModel.Model2)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.Model", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.Model.ToString())));
            if (srBarcode.QRCode.Mask != BarCodes.QRCodeMask.Auto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.Mask", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.Mask.ToString())));
            if (srBarcode.QRCode.Version != -1)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.Version", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.Version.ToString())));
            // The connection flag is written only when true, and the connection number only when
            // nonzero.
            if (srBarcode.QRCode.Connection)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.Connection", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.Connection.ToString())));
            if (srBarcode.QRCode.ConnectionNumber != default)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.ConnectionNumber", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.ConnectionNumber.ToString())));
            if (srBarcode.QRCode.ErrorLevel != BarCodes.QRCodeErrorLevel.M)//Default AR8
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.ErrorLevel", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.ErrorLevel.ToString())));
            // Encoding code pages for QR, Micro QR and Data Matrix are written even at their
            // defaults.
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:QRCodeOptions.Encoding", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.QRCode.EncodingCodePage.ToString())));
            if (srBarcode.MicroQRCode.Mask != BarCodes.MicroQRCodeMask.Auto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroQRCodeOptions.Mask", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroQRCode.Mask.ToString())));
            if (srBarcode.MicroQRCode.Version != BarCodes.MicroQRVersion.Auto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroQRCodeOptions.Version", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroQRCode.Version.ToString())));
            if (srBarcode.MicroQRCode.ErrorLevel != BarCodes.MicroQRCodeErrorLevel.M) // ar default
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroQRCodeOptions.ErrorLevel", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroQRCode.ErrorLevel.ToString())));
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MicroQRCodeOptions.Encoding", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MicroQRCode.EncodingCodePage.ToString())));

            // For Data Matrix, zero numbers, false structured append, Auto sizes and modes,
            // SquareAuto and ECC200 are the values left unwritten.
            if (srBarcode.DataMatrix.StructureNumber != 0)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.StructureNumber", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.StructureNumber.ToString())));
            if (srBarcode.DataMatrix.StructuredAppend)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.StructuredAppend", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.StructuredAppend.ToString())));
            if (srBarcode.DataMatrix.FileIdentifier != 0)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.FileIdentifier", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.FileIdentifier.ToString())));
            if (srBarcode.DataMatrix.Ecc000_140SymbolSize != BarCodes.DataMatrixEcc000_140SymbolSize.Auto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.Ecc000_140SymbolSize", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.Ecc000_140SymbolSize.ToString())));
            if (srBarcode.DataMatrix.Ecc200EncodingMode != BarCodes.DataMatrixEcc200EncodingMode.Auto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.Ecc200EncodingMode", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.Ecc200EncodingMode.ToString())));
            if (srBarcode.DataMatrix.Ecc200SymbolSize != BarCodes.DataMatrixEcc200SymbolSize.SquareAuto)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.Ecc200SymbolSize", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.Ecc200SymbolSize.ToString())));
            if (srBarcode.DataMatrix.EccMode != BarCodes.DataMatrixEccMode.ECC200)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.EccMode", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.EccMode.ToString())));
            barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:DataMatrixOptions.Encoding", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.DataMatrix.EncodingCodePage.ToString())));

            // The Code 128 DPI is written under dd:Resolution, while module size and bar adjust go
            // to the EAN-128 FNC1 options.
            if (srBarcode.Code128.Dpi != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Resolution", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Code128.Dpi.ToString())));
            if (srBarcode.Code128.ModuleSize != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Ean128Fnc1Options.ModuleSize", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Code128.ModuleSize.ToString())));
            if (srBarcode.Code128.BarAdjust != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Ean128Fnc1Options.BarAdjust", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Code128.BarAdjust.ToString())));
            // Code 49 grouping is written only when true, and the group number only when nonzero.
            if (srBarcode.Code49.Grouping) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Code49Options.Grouping", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Code49.Grouping.ToString())));
            if (srBarcode.Code49.Group != 0) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:Code49Options.GroupNumber", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.Code49.Group.ToString())));
            // The GS1 composite type is written unless it is None; its value is written only when
            // not null or empty.
            if (srBarcode.GS1Composite.Type != BarCodes.GS1CompositeType.None)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:GS1CompositeOptions.Type", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.GS1Composite.Type.ToString())));
            if (!string.IsNullOrEmpty(srBarcode.GS1Composite.Value)) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:GS1CompositeOptions.Value", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.GS1Composite.Value)));
            // Mode4 is treated as the MaxiCode default.
            if (srBarcode.MaxiCode.Mode != BarCodes.MaxiCodeMode.Mode4)
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:MaxiCodeOptions.Mode", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.MaxiCode.Mode.ToString())));
            // Two rows is treated as the RSS Expanded Stacked default, so only other counts are
            // written.
            if (srBarcode.RssExpandedStacked.RowCount != 2) // default AR
                barcode.CustomProperties.Add(new ARPageReportModel.CustomPropertyDefinition("dd:RssExpandedStacked.RowCount", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(srBarcode.RssExpandedStacked.RowCount.ToString())));

            // Properties appear in the order of the calls above, and each key is added at most
            // once per item.
            return barcode;
        }
    }
}
