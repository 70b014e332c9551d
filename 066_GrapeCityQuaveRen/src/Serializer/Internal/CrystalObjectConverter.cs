/*
 * Turns Crystal report objects (field and text objects, boxes, lines, subreports and other
 * objects) into page-report items, and their fonts, colors, borders and formats into
 * ExpressionInfo strings. Each public Create method starts with ConvertCommonProperties, which
 * copies name, position, size and suppression and stores the item name in _reportItemName. The
 * warnings logged later for unsupported alignment, border style, font combination or data source
 * kind quote that name. So any new Create method must call ConvertCommonProperties before any step
 * that can log. Unsupported input is reported as a warning through the logger and conversion goes
 * on; nothing is thrown for it.
 */
using System;
using System.Drawing;
using System.Globalization;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Imports.Crystal;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    // This class is responsible for converting CrystalReport classes to ActiveReport classes.
    // This class simply provides a pivoting role between CrystalReport and ActiveReport classes.
    internal sealed class CrystalObjectConverter
    {
        /// <summary>
        /// Receives every warning produced during conversion.
        /// </summary>
        private readonly IImportMessageLogger _messageLogger;
        /// <summary>
        /// Name of the item last passed to ConvertCommonProperties; it keeps that value across
        /// calls until the next item overwrites it.
        /// </summary>
        private string _reportItemName;
        /// <summary>
        /// Lower and upper bounds, in points, that CreateLine clamps line thickness to.
        /// </summary>
        private const double MinLineThicknessInPageReport = 0.25;
        private const double MaxLineThicknessInPageReport = 20;
        private const string PointUnit = "pt";

        public CrystalObjectConverter(IImportMessageLogger messageLogger)
        {
            _messageLogger = messageLogger;
        }

        /// <summary>
        /// Chooses the value expression by data source kind, then applies the format, color and
        /// font; formulaFields is only read for formula fields.
        /// </summary>
        public TextBox CreateTextbox(FieldObject fieldObject, FormulaFieldDefinitions formulaFields)
        {
            TextBox textbox = CreateCommonTextbox(fieldObject);
            ExpressionInfo expression;
            switch (fieldObject.DataSource.Kind)
            {
                case FieldKind.GroupNameField:
                    // Group name fields are converted from their FormulaName text.
                    expression = CrystalExpressionConverter.ConvertToExpression(fieldObject.DataSource.FormulaName, _messageLogger);
                    textbox.Value= expression;
                    textbox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
                case FieldKind.DatabaseField:
                case FieldKind.ParameterField:
                    // The field name is wrapped in braces to form a Crystal field reference, so a
                    // name "Orders.Amount" is converted as "{Orders.Amount}".
                    textbox.Value = CrystalExpressionConverter.ConvertToExpression("{" + fieldObject.DataSource.Name + "}", _messageLogger);
                    textbox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
                case FieldKind.FormulaField:
                    // Formula fields are resolved by looking up their FormulaName among the
                    // report's formula definitions.
                    textbox.Value = CrystalExpressionConverter.CrystalExpressionLookup(fieldObject.DataSource.FormulaName, formulaFields, _messageLogger); 
                    textbox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
                case FieldKind.RunningTotalField:
                    textbox.Value = CrystalExpressionConverter.SummaryLookup(fieldObject.DataSource as RunningTotalFieldDefinition, _messageLogger);
                    // For a running total the format follows the summarized field's type, so a
                    // total over an Int32s field gets "N" from ConvertRunningTotalFormat.
                    if (fieldObject.DataSource is RunningTotalFieldDefinition)
                    {
                        textbox.Style.Format = ConvertRunningTotalFormat(((RunningTotalFieldDefinition)fieldObject.DataSource).SummarizedField.ValueType);
                    }
                    else
                    {
                        textbox.Style.Format = ConvertRunningTotalFormat(fieldObject.DataSource.ValueType);
                    }
                    break;
                case FieldKind.SpecialVarField:
                    textbox.Value = CrystalExpressionConverter.SpecialExpressionLookup(fieldObject.DataSource.FormulaName, _messageLogger);
                    textbox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
                default:
                    // Any other kind is logged with the current item name, and its FormulaName is
                    // kept as a plain string value.
                    _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.dataSourceKindNotSupported,
                        fieldObject.DataSource.Kind.ToString(),
                        _reportItemName));
                    textbox.Value = ExpressionInfo.FromString(fieldObject.DataSource.FormulaName);
                    textbox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
                    break;
            }

            // Color and font are applied after the switch, so every data source kind gets them.
            textbox.Style.Color = ConvertColor(fieldObject.Color);
            ConvertFont(fieldObject.Font, textbox.Style);
            return textbox;
        }

        /// <summary>
        /// Converts a static text object; its text becomes the value as a literal string.
        /// </summary>
        public TextBox CreateTextbox(CrystalDecisions.CrystalReports.Engine.TextObject textObject)
        {
            TextBox textbox = CreateCommonTextbox(textObject);
            // Text is simply a string as far as CrystalReport is concerned. Whereas, ActiveReport will hold expression string in this case.
            // As a result, when it's assigned to expression, it will be treated as a pure string (not expression).
            textbox.Value = ExpressionInfo.FromString(textObject.Text);
            textbox.Style.Color = ConvertColor(textObject.Color);
            ConvertFont(textObject.Font, textbox.Style);
            return textbox;
        }

        /// <summary>
        /// A box becomes a Container that carries its geometry, background, border color and
        /// per-side border styles.
        /// </summary>
        public Container CreateRectangle(BoxObject boxObject)
        {
            Container container = new Container();
            ConvertCommonProperties(boxObject, container);
            ConvertBorder(boxObject.Border, container.Style);
            return container;
        }

        /// <summary>
        /// Converts a line object, with its thickness turned from twips to points and kept within
        /// 0.25pt to 20pt.
        /// </summary>
        public Line CreateLine(LineObject lineObject)
        {
            Line line = new Line();
            ConvertCommonProperties(lineObject, line);
            // The whole line uses one border style; NoLine maps to an empty style string.
            line.Style.BorderStyle.Default = ConvertBorderStyle(lineObject.LineStyle);
            line.Style.Color = ConvertColor(lineObject.LineColor);

            Length minLineThicknessInPageReport = new Length($"{MinLineThicknessInPageReport}{PointUnit}");
            Length maxLineThicknessInPageReport = new Length($"{MaxLineThicknessInPageReport}{PointUnit}");

            // Twips are 1/20 of a point, so a thickness of 40 twips becomes 2pt.
            Length lineThickness = Length.FromTwips(lineObject.LineThickness, Length.Unit.Point);

            // Out-of-range values are clamped: 3 twips (0.15pt) becomes 0.25pt and 600 twips
            // (30pt) becomes 20pt.
            if (lineThickness.CompareTo(minLineThicknessInPageReport) < 0)
            {
                lineThickness = minLineThicknessInPageReport;
            }
            else if (lineThickness.CompareTo(maxLineThicknessInPageReport) > 0)
            {
                lineThickness = maxLineThicknessInPageReport;
            }

            // Invariant culture keeps the decimal point independent of the machine's culture, so
            // 0.25 is not written as "0,25".
            line.Style.BorderWidth.Default = ExpressionInfo.FromString(lineThickness.ToString(CultureInfo.InvariantCulture));
            return line;
        }

        /// <summary>
        /// For objects with no equivalent, an empty Container keeps the name, position, size and
        /// suppression.
        /// </summary>
        public Container CreateUnsupportedRectangle(ReportObject reportObject)
        {
            Container container = new Container();
            ConvertCommonProperties(reportObject, container);
            return container;
        }

        /// <summary>
        /// On-demand subreports become a link-styled text box; other subreports become a Subreport
        /// item, or null when isFpl is true.
        /// </summary>
        public ReportItem CreateSubreport(SubreportObject subreportObject, bool isFpl)
        {
            if (subreportObject.EnableOnDemand)
            {
                // The text box shows the subreport name, with the .rpt extension removed, and
                // drills through to a report of that name.
                TextBox textbox = CreateCommonTextbox(subreportObject);
                textbox.Style.Color = ExpressionInfo.FromString("Blue");
                textbox.Style.FontFamily = ExpressionInfo.FromString("Times New Roman");
                textbox.Style.FontSize = ExpressionInfo.FromString("12pt");
                textbox.Style.TextDecoration = ExpressionInfo.FromString("Underline");
                var value = FilterSubreportName(subreportObject.SubreportName);
                textbox.Value = ExpressionInfo.FromString(value);
                textbox.Action.Drillthrough.ReportName = value;
                return textbox;
            }

            // Callers must handle null: in-place subreports are dropped when isFpl is true.
            if (isFpl) return null;

            Subreport subreport = new Subreport();
            ConvertCommonProperties(subreportObject, subreport);
            ConvertBorder(subreportObject.Border, subreport.Style);
            subreport.ReportName = FilterSubreportName(subreportObject.SubreportName);
            return subreport;
        }

        /// <summary>
        /// Shared setup for every text box: common properties, border, CanGrow and horizontal
        /// alignment.
        /// </summary>
        private TextBox CreateCommonTextbox(ReportObject reportObject)
        {
            TextBox textbox = new TextBox();
            ConvertCommonProperties(reportObject, textbox);
            ConvertBorder(reportObject.Border, textbox.Style);
            // CanGrow is only ever set to true here; when growth is disabled the text box default
            // is left as it is.
            if (reportObject.ObjectFormat.EnableCanGrow)
            {
                textbox.CanGrow = true;
            }

            switch (reportObject.ObjectFormat.HorizontalAlignment)
            {
                case Alignment.DefaultAlign:
                    textbox.Style.TextAlign= ExpressionInfo.FromString("General");
                    break;
                case Alignment.LeftAlign:
                    textbox.Style.TextAlign= ExpressionInfo.FromString("Left");
                    break;
                case Alignment.RightAlign:
                    textbox.Style.TextAlign= ExpressionInfo.FromString("Right");
                    break;
                case Alignment.HorizontalCenterAlign:
                    textbox.Style.TextAlign= ExpressionInfo.FromString("Center");
                    break;
                // Any other alignment is logged and TextAlign is left unset.
                default:
                    _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.alignmentNotSupported,
                        reportObject.ObjectFormat.HorizontalAlignment.ToString(),
                        _reportItemName));
                    break;
            }

            return textbox;
        }

        /// <summary>
        /// Copies name, position and size, converted from twips, and suppression; it also records
        /// the name that later warnings quote.
        /// </summary>
        private void ConvertCommonProperties(ReportObject reportObject, ReportItem reportItem)
        {
            reportItem.Name = reportObject.Name;
            _reportItemName = reportObject.Name;
            reportItem.Top = Length.FromTwips(reportObject.Top);
            reportItem.Height = Length.FromTwips(reportObject.Height);
            reportItem.Left = Length.FromTwips(reportObject.Left);
            reportItem.Width = Length.FromTwips(reportObject.Width);

            // Only the EnableSuppress flag is read, and it becomes a constant hidden value.
            if (reportObject.ObjectFormat.EnableSuppress)
            {
                reportItem.Visibility.Hidden = ExpressionInfo.FromString("true");
            }
        }

        /// <summary>
        /// Font size is written with invariant culture plus "pt", so a 10.5 point font gives
        /// "10.5pt".
        /// </summary>
        private void ConvertFont(Font font, Style style)
        {
            style.FontFamily = ExpressionInfo.FromString(font.FontFamily.Name);
            style.FontSize = ExpressionInfo.FromString(Convert.ToString(font.SizeInPoints, CultureInfo.InvariantCulture) + PointUnit);
            if (font.Bold)
                style.FontWeight = ExpressionInfo.FromString("Bold");
            if (font.Italic)
            {
                style.FontStyle = ExpressionInfo.FromString("Italic");
            }

            if (font.Underline)
            {
                style.TextDecoration = ExpressionInfo.FromString("Underline");
            }

            // Strikeout is applied after underline, so when both are set it overwrites the
            // underline.
            if (font.Strikeout)
            {
                style.TextDecoration = ExpressionInfo.FromString("LineThrough");
            }

            // When both flags are set, LineThrough is kept and a warning names the item, because
            // only one decoration survives.
            if (font.Underline && font.Strikeout)
            {
                style.TextDecoration = ExpressionInfo.FromString("LineThrough");
                _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.underlineAndStrikeout,
                    _reportItemName));
            }
        }

        /// <summary>
        /// Background and border color are always set; each side's style is set only when its
        /// conversion is not the empty string.
        /// </summary>
        private void ConvertBorder(Border border, Style style)
        {
            style.BackgroundColor = ConvertColor(border.BackgroundColor);

            style.BorderColor.Default = ConvertColor(border.BorderColor);

            ExpressionInfo topLinestyle = ConvertBorderStyle(border.TopLineStyle);
            if (topLinestyle != ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Top = topLinestyle;
            }

            ExpressionInfo bottomLinestyle = ConvertBorderStyle(border.BottomLineStyle);
            if (bottomLinestyle != ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Bottom = bottomLinestyle;
            }

            ExpressionInfo leftLineStyle= ConvertBorderStyle(border.LeftLineStyle);
            if (leftLineStyle != ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Left = leftLineStyle;
            }

            var rightLineStyle = ConvertBorderStyle(border.RightLineStyle);
            if (rightLineStyle != ExpressionInfo.EmptyString)
            {
                style.BorderStyle.Right = rightLineStyle;
            }
        }

        /// <summary>
        /// ColorTranslator.ToHtml gives a color name for named colors and a "#RRGGBB" string for
        /// others.
        /// </summary>
        private static ExpressionInfo ConvertColor(Color color)
        {
            return GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.FromString(ColorTranslator.ToHtml(color));
        }

        /// <summary>
        /// Maps a Crystal line style to a border style name; no line, initial value and
        /// unrecognized styles all give an empty string.
        /// </summary>
        private ExpressionInfo ConvertBorderStyle(LineStyle lineStyle)
        {
            string value;
            switch (lineStyle)
            {
                case LineStyle.NoLine:
                case LineStyle.InitialValue:
                    value = String.Empty;
                    break;
                case LineStyle.SingleLine:
                    value = "Solid";
                    break;
                case LineStyle.DoubleLine:
                    value = "Double";
                    break;
                case LineStyle.DashLine:
                    value = "Dashed";
                    break;
                case LineStyle.DotLine:
                    value = "Dotted";
                    break;
                // Unrecognized styles are logged against the current item and treated as no line.
                default:
                    {
                        var borderValue = "";
                        _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.borderStyleNotRecognized,
                            _reportItemName));
                        value = borderValue;

                    }
                    break;
            }
            return ExpressionInfo.FromString(value);
        }

        /// <summary>
        /// Same mapping as ConvertFormat, but the integer field types also map to "N".
        /// </summary>
        private static ExpressionInfo ConvertRunningTotalFormat(FieldValueType valueType)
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
                case FieldValueType.Int8sField:
                case FieldValueType.Int8uField:
                case FieldValueType.Int16sField:
                case FieldValueType.Int16uField:
                case FieldValueType.Int32sField:
                case FieldValueType.Int32uField:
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
            return ExpressionInfo.FromString(format);
        }

        /// <summary>
        /// Maps currency, date, number and time fields to "C", "d", "N" and "t"; every other type
        /// gets an empty format.
        /// </summary>
        private static ExpressionInfo ConvertFormat(FieldValueType valueType)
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
            return ExpressionInfo.FromString(format);
        }

        /// <summary>
        /// Cuts the name at the first ".rpt": "AllInOne.rpt" gives "AllInOne" and "Sales.rpt.bak"
        /// gives "Sales".
        /// </summary>
        private static string FilterSubreportName(string subreportName)
        {
            // subreportName will be filename like: AllInOne.rpt
            // In ActiveReport, user can use full path. As a result, filter off ".rpt" will probably work.
            var extensionPos = subreportName.IndexOf(".rpt");
            // The loop body returns on its first pass, so it runs at most once and works like an
            // if.
            while (extensionPos != -1)
            {
                return subreportName.Substring(0,extensionPos);
            }

            // A name without ".rpt" is returned unchanged; the match is case-sensitive, so
            // "Sales.RPT" is not cut.
            return subreportName;
       }
    }
}
