/*
 * Converts Crystal Reports objects (fields, text, boxes, lines and subreports) into page-report
 * model items. Each public Create method builds a target item and first calls
 * ConvertCommonProperties for the name, position, size and suppression. It then applies the
 * border, color, font, alignment and format helpers. ConvertCommonProperties stores the current
 * object's name in _reportItemName, which every later warning quotes, so it must run before any
 * helper that can log. Data source kinds, alignments and line styles that have no mapping produce
 * a logged warning, and conversion then continues with a fallback or an unset property.
 */
using System;
using System.Drawing;
using System.Globalization;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using AssemblyResources = GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    using Border = CrystalDecisions.CrystalReports.Engine.Border;

    /// <summary>
    /// The instance keeps per-object state in _reportItemName, so each conversion overwrites the
    /// name recorded by the previous one; conversions on one instance should not be interleaved.
    /// </summary>
    internal sealed class Controls
    {
        private readonly IMessageLogger _messageLogger;

        /// <summary>
        /// Holds the name of the object last passed to ConvertCommonProperties and is used only in
        /// warning texts; it is null until the first conversion.
        /// </summary>
        private string _reportItemName;

        /// <summary>
        /// Clamp bounds, in points, for the line thickness in CreateLine.
        /// </summary>
        private const double MinLineThicknessInPageReport = 0.25;
        private const double MaxLineThicknessInPageReport = 20;
        private const string PointUnit = "pt";

        public Controls(IMessageLogger messageLogger)
        {
            _messageLogger = messageLogger;
        }

        /// <summary>
        /// Picks the Value expression by data source kind and the Format from the value type, then
        /// applies color and font, which every kind shares.
        /// </summary>
        public PageReportModel.TextBox CreateTextbox(FieldObject fieldObject, FormulaFieldDefinitions formulaFields)
        {
            PageReportModel.TextBox textBox = CreateCommonTextbox(fieldObject);

            switch (fieldObject.DataSource.Kind)
            {
                case FieldKind.GroupNameField:
                    textBox.Value = Helper.ConvertToExpression(fieldObject.DataSource.FormulaName, _messageLogger);

                    textBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;

                case FieldKind.DatabaseField:
                case FieldKind.ParameterField:
                    // Database and parameter fields are wrapped in braces before conversion, so a
                    // name Orders.Amount is passed as "{Orders.Amount}".
                    textBox.Value = Helper.ConvertToExpression("{" + fieldObject.DataSource.Name + "}", _messageLogger);

                    textBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;

                case FieldKind.FormulaField:
                    textBox.Value = Helper.CrystalExpressionLookup(fieldObject.DataSource.FormulaName, formulaFields, _messageLogger);

                    textBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;

                case FieldKind.RunningTotalField:
                    // The `as` cast yields null when the data source is not a
                    // RunningTotalFieldDefinition. In that case the format falls back to the data
                    // source's own ValueType instead of the summarized field's type.
                    textBox.Value = Helper.SummaryLookup(fieldObject.DataSource as RunningTotalFieldDefinition, _messageLogger);
                    if (fieldObject.DataSource is RunningTotalFieldDefinition)
                    {
                        textBox.Style.Format = ConvertRunningTotalFormat(((RunningTotalFieldDefinition)fieldObject.DataSource).SummarizedField.ValueType);
                    }
                    else
                    {
                        textBox.Style.Format = ConvertRunningTotalFormat(fieldObject.DataSource.ValueType);
                    }
                    break;

                case FieldKind.SpecialVarField:
                    textBox.Value = Helper.SpecialExpressionLookup(fieldObject.DataSource.FormulaName, _messageLogger);

                    textBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;

                default:
                    // For an unhandled kind, the warning is logged and the raw FormulaName text is
                    // used as the value without any expression conversion.
                    _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.dataSourceKindNotSupported, fieldObject.DataSource.Kind.ToString(), _reportItemName));

                    textBox.Value = Enterprise.Data.Expressions.ExpressionInfo.FromString(fieldObject.DataSource.FormulaName);
                    textBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
            }
            textBox.Style.Color = ConvertColor(fieldObject.Color);
            ConvertFont(fieldObject.Font, textBox.Style);
            return textBox;
        }

        /// <summary>
        /// The literal text becomes the value, and no number or date format is set.
        /// </summary>
        public PageReportModel.TextBox CreateTextbox(TextObject textObject)
        {
            PageReportModel.TextBox textBox = CreateCommonTextbox(textObject);
            textBox.Value = Enterprise.Data.Expressions.ExpressionInfo.FromString(textObject.Text);
            textBox.Style.Color = ConvertColor(textObject.Color);
            ConvertFont(textObject.Font, textBox.Style);
            return textBox;
        }

        /// <summary>
        /// A box becomes a container that carries only geometry, visibility and border.
        /// </summary>
        public PageReportModel.Container CreateRectangle(BoxObject boxObject)
        {
            PageReportModel.Container container = new PageReportModel.Container();
            ConvertCommonProperties(boxObject, container);
            ConvertBorder(boxObject.Border, container.Style);
            return container;
        }

        /// <summary>
        /// Maps style and color, then converts the thickness from twips to points and clamps it to
        /// the 0.25–20 pt range.
        /// </summary>
        public PageReportModel.Line CreateLine(LineObject lineObject)
        {
            PageReportModel.Line line = new PageReportModel.Line();
            ConvertCommonProperties(lineObject, line);
            line.Style.BorderStyle.Default = ConvertBorderStyle(lineObject.LineStyle);
            line.Style.Color = ConvertColor(lineObject.LineColor);

            // At 20 twips per point, a 2-twip line (0.1 pt) is raised to 0.25 pt, and a 500-twip
            // line (25 pt) is cut to 20 pt.
            PageReportModel.Length minLineThickness = new PageReportModel.Length(MinLineThicknessInPageReport.ToString() + PointUnit);
            PageReportModel.Length maxLineThickness = new PageReportModel.Length(MaxLineThicknessInPageReport.ToString() + PointUnit);
            PageReportModel.Length lineThickness = PageReportModel.Length.FromTwips(lineObject.LineThickness, PageReportModel.Length.Unit.Points);
            if (lineThickness.CompareTo(minLineThickness) < 0)
                lineThickness = minLineThickness;
            else if (lineThickness.CompareTo(maxLineThickness) > 0)
                lineThickness = maxLineThickness;

            // The invariant culture keeps the decimal separator a period, as in "0.25pt", whatever
            // the machine locale.
            line.Style.BorderWidth.Default = Enterprise.Data.Expressions.ExpressionInfo.FromString(lineThickness.ToString(CultureInfo.InvariantCulture));

            return line;
        }

        /// <summary>
        /// Stands in for objects with no mapping; it keeps only name, geometry and suppression,
        /// with no border or content.
        /// </summary>
        public PageReportModel.Container CreateUnsupportedRectangle(ReportObject reportObject)
        {
            PageReportModel.Container container = new PageReportModel.Container();
            ConvertCommonProperties(reportObject, container);
            return container;
        }

        /// <summary>
        /// Has three outcomes: on-demand subreports become a link text box; when isFpl is true, the
        /// result is null, so callers must handle null; otherwise an embedded Subreport is built.
        /// </summary>
        public PageReportModel.ReportItem CreateSubreport(SubreportObject subreportObject, bool isFpl)
        {
            if (subreportObject.EnableOnDemand)
            {
                // The text box is styled as a hyperlink (blue, underlined, 12pt Times New Roman).
                // It shows the trimmed subreport name and drills through to a report of that name.
                PageReportModel.TextBox textBox = CreateCommonTextbox(subreportObject);
                textBox.Style.Color = Enterprise.Data.Expressions.ExpressionInfo.FromString("Blue");
                textBox.Style.FontFamily = Enterprise.Data.Expressions.ExpressionInfo.FromString("Times New Roman");
                textBox.Style.FontSize = Enterprise.Data.Expressions.ExpressionInfo.FromString("12pt");
                textBox.Style.TextDecoration = Enterprise.Data.Expressions.ExpressionInfo.FromString("Underline");

                string subreportName = FilterSubreportName(subreportObject.SubreportName);

                textBox.Value = Enterprise.Data.Expressions.ExpressionInfo.FromString(subreportName);
                textBox.Action.Drillthrough.ReportName = subreportName;

                return textBox;
            }
            else if (isFpl)
            {
                return null;
            }
            else
            {
                // The embedded subreport references the report by the same trimmed name, so it is
                // empty when the name lacks ".rpt".
                PageReportModel.Subreport subreport = new PageReportModel.Subreport();
                ConvertCommonProperties(subreportObject, subreport);
                ConvertBorder(subreportObject.Border, subreport.Style);
                subreport.ReportName = FilterSubreportName(subreportObject.SubreportName);
                return subreport;
            }
        }

        /// <summary>
        /// This is shared by the field, text and on-demand subreport paths. CanGrow is only ever
        /// switched on here, never explicitly set to false.
        /// </summary>
        private PageReportModel.TextBox CreateCommonTextbox(ReportObject reportObject)
        {
            PageReportModel.TextBox textBox = new PageReportModel.TextBox();
            ConvertCommonProperties(reportObject, textBox);
            ConvertBorder(reportObject.Border, textBox.Style);
            if (reportObject.ObjectFormat.EnableCanGrow)
            {
                textBox.CanGrow = true;
            }
            // Any alignment other than the four mapped ones logs a warning and leaves TextAlign
            // unset.
            switch (reportObject.ObjectFormat.HorizontalAlignment)
            {
                case Alignment.DefaultAlign:
                    textBox.Style.TextAlign = Enterprise.Data.Expressions.ExpressionInfo.FromString("General");
                    break;

                case Alignment.LeftAlign:
                    textBox.Style.TextAlign = Enterprise.Data.Expressions.ExpressionInfo.FromString("Left");
                    break;

                case Alignment.RightAlign:
                    textBox.Style.TextAlign = Enterprise.Data.Expressions.ExpressionInfo.FromString("Right");
                    break;

                case Alignment.HorizontalCenterAlign:
                    textBox.Style.TextAlign = Enterprise.Data.Expressions.ExpressionInfo.FromString("Center");
                    break;

                default:
                    _messageLogger.LogImportMessage(
                        MessageSeverity.Warning,
                        string.Format(AssemblyResources.CrystalReportsImportResources.alignmentNotSupported, reportObject.ObjectFormat.HorizontalAlignment.ToString(), _reportItemName)
                    );
                    break;
            }
            return textBox;
        }

        /// <summary>
        /// Crystal positions are in twips (1440 per inch); for example, Top = 720 becomes 0.5in.
        /// This method also records the object's name for the warnings that later helpers log.
        /// </summary>
        private void ConvertCommonProperties(ReportObject reportObject, PageReportModel.ReportItem reportItem)
        {
            reportItem.Name = reportObject.Name;
            _reportItemName = reportObject.Name;
            reportItem.Top = PageReportModel.Length.FromTwips(reportObject.Top, PageReportModel.Length.Unit.Inches);
            reportItem.Height = PageReportModel.Length.FromTwips(reportObject.Height, PageReportModel.Length.Unit.Inches);
            reportItem.Left = PageReportModel.Length.FromTwips(reportObject.Left, PageReportModel.Length.Unit.Inches);
            reportItem.Width = PageReportModel.Length.FromTwips(reportObject.Width, PageReportModel.Length.Unit.Inches);

            // Only suppressed objects get Hidden = "true"; otherwise Visibility is left untouched.
            if (reportObject.ObjectFormat.EnableSuppress)
            {
                reportItem.Visibility.Hidden = Enterprise.Data.Expressions.ExpressionInfo.FromString("true");
            }
        }

        /// <summary>
        /// The size is written with the invariant culture, so 10.5 points becomes "10.5pt". Italic,
        /// decoration and bold are set only when present, never cleared.
        /// </summary>
        private void ConvertFont(Font font, PageReportModel.Style style)
        {
            style.FontFamily = Enterprise.Data.Expressions.ExpressionInfo.FromString(font.FontFamily.Name);
            style.FontSize = Enterprise.Data.Expressions.ExpressionInfo.FromString(Convert.ToString(font.SizeInPoints, CultureInfo.InvariantCulture) + PointUnit);
            if (font.Italic)
            {
                style.FontStyle = Enterprise.Data.Expressions.ExpressionInfo.FromString("Italic");
            }
            if (font.Underline)
            {
                style.TextDecoration = Enterprise.Data.Expressions.ExpressionInfo.FromString("Underline");
            }
            if (font.Strikeout)
            {
                style.TextDecoration = Enterprise.Data.Expressions.ExpressionInfo.FromString("LineThrough");
            }
            // A single TextDecoration can hold only one value. When a font is both underlined and
            // struck out, LineThrough wins and a warning notes that the underline is dropped.
            if (font.Underline && font.Strikeout)
            {
                style.TextDecoration = Enterprise.Data.Expressions.ExpressionInfo.FromString("LineThrough");
                _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.underlineAndStrikeout, _reportItemName));
            }
            if (font.Bold)
            {
                style.FontWeight = Enterprise.Data.Expressions.ExpressionInfo.FromString("Bold");
            }
        }

        /// <summary>
        /// Background and border colors are always set. A side's border style is set only when its
        /// line style maps to a non-empty value, so NoLine, LeaveAlone and unrecognized styles
        /// leave that side as it was.
        /// </summary>
        private void ConvertBorder(Border border, PageReportModel.Style style)
        {
            style.BackgroundColor = ConvertColor(border.BackgroundColor);
            style.BorderColor.Default = ConvertColor(border.BorderColor);

            Enterprise.Data.Expressions.ExpressionInfo topLineStyle = ConvertBorderStyle(border.TopLineStyle);
            if (topLineStyle != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Top = topLineStyle;
            }
            Enterprise.Data.Expressions.ExpressionInfo bottomLineStyle = ConvertBorderStyle(border.BottomLineStyle);
            if (bottomLineStyle != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Bottom = bottomLineStyle;
            }
            Enterprise.Data.Expressions.ExpressionInfo leftLineStyle = ConvertBorderStyle(border.LeftLineStyle);
            if (leftLineStyle != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Left = leftLineStyle;
            }
            Enterprise.Data.Expressions.ExpressionInfo rightLineStyle = ConvertBorderStyle(border.RightLineStyle);
            if (rightLineStyle != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Right = rightLineStyle;
            }
        }

        /// <summary>
        /// ColorTranslator.ToHtml gives a name for named colors and a hex string for others; for
        /// example, an unnamed RGB(255, 0, 0) becomes "#FF0000".
        /// </summary>
        private static Enterprise.Data.Expressions.ExpressionInfo ConvertColor(Color color)
        {
            return Enterprise.Data.Expressions.ExpressionInfo.FromString(ColorTranslator.ToHtml(color));
        }

        /// <summary>
        /// NoLine and LeaveAlone return an empty style silently, while an unknown style also
        /// returns an empty style but logs a warning naming the current item.
        /// </summary>
        private Enterprise.Data.Expressions.ExpressionInfo ConvertBorderStyle(LineStyle lineStyle)
        {
            string borderStyle;
            switch (lineStyle)
            {
                case LineStyle.NoLine:
                case LineStyle.LeaveAlone:
                    borderStyle = String.Empty;
                    break;

                case LineStyle.SingleLine:
                    borderStyle = "Solid";
                    break;

                case LineStyle.DoubleLine:
                    borderStyle = "Double";
                    break;

                case LineStyle.DashLine:
                    borderStyle = "Dashed";
                    break;

                case LineStyle.DotLine:
                    borderStyle = "Dotted";
                    break;

                default:
                    borderStyle = String.Empty;
                    _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(AssemblyResources.CrystalReportsImportResources.borderStyleNotRecognized, _reportItemName));
                    break;
            }

            return Enterprise.Data.Expressions.ExpressionInfo.FromString(borderStyle);
        }

        /// <summary>
        /// Unlike ConvertFormat, this maps the signed and unsigned integer value types to "N" as
        /// well. Any other type gets an empty format.
        /// </summary>
        private static Enterprise.Data.Expressions.ExpressionInfo ConvertRunningTotalFormat(FieldValueType valueType)
        {
            string format;
            switch (valueType)
            {
                case FieldValueType.CurrencyField:
                    format = "C";
                    break;

                case FieldValueType.DateField:
                    format = "d";
                    break;

                case FieldValueType.NumberField:
                case FieldValueType.Int32uField:
                case FieldValueType.Int8uField:
                case FieldValueType.Int8sField:
                case FieldValueType.Int16sField:
                case FieldValueType.Int16uField:
                case FieldValueType.Int32sField:
                    format = "N";
                    break;

                case FieldValueType.TimeField:
                    format = "t";
                    break;

                default:
                    format = "";
                    break;
            }

            return Enterprise.Data.Expressions.ExpressionInfo.FromString(format);
        }

        /// <summary>
        /// Only currency, date, number and time get a format string; integer, string and every
        /// other type get an empty format.
        /// </summary>
        private static Enterprise.Data.Expressions.ExpressionInfo ConvertFormat(FieldValueType valueType)
        {
            string format;
            switch (valueType)
            {
                case FieldValueType.CurrencyField:
                    format = "C";
                    break;

                case FieldValueType.DateField:
                    format = "d";
                    break;

                case FieldValueType.NumberField:
                    format = "N";
                    break;

                case FieldValueType.TimeField:
                    format = "t";
                    break;

                default:
                    format = "";
                    break;
            }

            return Enterprise.Data.Expressions.ExpressionInfo.FromString(format);
        }

        /// <summary>
        /// Cuts the name at the first ".rpt", so "Orders.rpt" becomes "Orders". A name without
        /// ".rpt" yields an empty string.
        /// </summary>
        private static string FilterSubreportName(string subreportName)
        {
            int n = subreportName.IndexOf(".rpt");
            if (n != -1)
            {
                return subreportName.Substring(0, n);
            }
            return "";
        }
    }
}
