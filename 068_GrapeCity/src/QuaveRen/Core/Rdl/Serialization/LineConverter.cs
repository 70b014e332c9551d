/*
 * Converts lines between the designer's two-point form and the model's box form of Left, Top,
 * Width and Height. Line width, style and colour, which the model keeps in its border style, are
 * carried across as well.
 */
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LineConverter
    {
        public static GCRom.Line Convert(GCRdl.Line line)
        {
            GCRom.Line result = new GCRom.Line();
            ReportItemConverter.ConvertReportItem(result, line);

            // The start point becomes the box origin, and the size is the end point minus the
            // start point on each axis.
            result.Left = line.StartPoint.X;
            result.Top = line.StartPoint.Y;

            result.Width = line.EndPoint.X - line.StartPoint.X;
            result.Height = line.EndPoint.Y - line.StartPoint.Y;

            // A border value is written only when the designer value differs from the parsed
            // literal; an equal value leaves the model's border default untouched. A null value
            // differs from the literal and is replaced by the ReportDefaults value.
            if (line.LineWidth != ExpressionInfo.Parse("1pt"))
                result.Style.BorderWidth.Default = line.LineWidth ?? ReportDefaults.LineWidth;

            if (line.LineStyle != ExpressionInfo.Parse("Solid"))
                result.Style.BorderStyle.Default = line.LineStyle ?? ReportDefaults.LineStyle;

            if (line.LineColor != ExpressionInfo.Parse("Black"))
                result.Style.BorderColor.Default = line.LineColor ?? ReportDefaults.LineColor;

            return result;
        }

        public static GCRdl.Line Convert(GCRom.Line romLine)
        {
            GCRdl.Line designerLine = new GCRdl.Line();

            ReportItemConverter.ConvertReportItem(designerLine, romLine);

            designerLine.StartPoint = new GCRdl.Point()
            {
                X = romLine.Left,
                Y = romLine.Top
            };

            // The end point is the origin plus the size, which is the inverse of the subtraction
            // in the other direction. A line's start and end points therefore survive a round
            // trip.
            designerLine.EndPoint = new GCRdl.Point()
            {
                X = romLine.Left + romLine.Width,
                Y = romLine.Top + romLine.Height
            };

            // A border value marked as inherited is replaced by ReportDefaults, so the designer
            // always receives an explicit width, style and colour.
            designerLine.LineWidth = romLine.Style.Border.Width.IsInheritedValue() ? ReportDefaults.LineWidth : romLine.Style.Border.Width;
            designerLine.LineStyle = romLine.Style.Border.Style.IsInheritedValue() ? ReportDefaults.LineStyle : romLine.Style.Border.Style;
            designerLine.LineColor = romLine.Style.Border.Color.IsInheritedValue() ? ReportDefaults.LineColor : romLine.Style.Border.Color;

            return designerLine;
        }
    }
}
