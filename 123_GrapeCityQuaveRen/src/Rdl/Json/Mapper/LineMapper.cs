/*
 * Converts report lines in both directions between the design model, where a line is a start point
 * and an end point, and the page report model, where it is a left/top position with a width and
 * height. Each direction creates a new line, copies the shared report item properties through
 * MapHelper.ConvertReportItem, translates the geometry, and then maps width, style and colour.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class LineMapper
    {
        public static PageReportModel.Line Convert(Design.Line line)
        {
            var romLine = new PageReportModel.Line()
            {
                AccessibleDescription = line.AccessibleDescription ?? ExpressionInfo.EmptyString
            };

            MapHelper.ConvertReportItem(romLine, line);

            romLine.Left = line.StartPoint.X;
            romLine.Top = line.StartPoint.Y;
            // Width and height are signed offsets from the start point, so a line from (1,2) to
            // (3,1) gets width 2 and height -1.
            romLine.Width = line.EndPoint.X - line.StartPoint.X;
            romLine.Height = line.EndPoint.Y - line.StartPoint.Y;

            // A width equal to 1pt is not written to the style, so it stays unset there; any other
            // value is stored, with null replaced by Defaults.LineWidth.
            if (line.LineWidth != ExpressionInfo.Parse("1pt"))
            {
                romLine.Style.BorderWidth.Default = line.LineWidth ?? Defaults.LineWidth;
            }

            if (line.LineStyle != ExpressionInfo.Parse("Solid"))
            {
                romLine.Style.BorderStyle.Default = line.LineStyle ?? Defaults.LineStyle;
            }

            if (line.LineColor != ExpressionInfo.Parse("Black"))
            {
                romLine.Style.BorderColor.Default = line.LineColor ?? Defaults.LineColor;
            }

            return romLine;
        }

        /// <summary>
        /// Rebuilds the end point by adding width and height back to left and top, which reverses
        /// the subtraction in the other Convert.
        /// </summary>
        public static Design.Line Convert(PageReportModel.Line romLine)
        {
            var line = new Design.Line()
            {
                AccessibleDescription = romLine.AccessibleDescription
            };

            MapHelper.ConvertReportItem(line, romLine);

            line.StartPoint = new Design.Point()
            {
                X = romLine.Left,
                Y = romLine.Top
            };

            line.EndPoint = new Design.Point()
            {
                X = romLine.Left + romLine.Width,
                Y = romLine.Top + romLine.Height
            };

            // A border value that is only inherited from a parent is replaced by the line default,
            // so the design line always gets an explicit value.
            line.LineWidth = romLine.Style.Border.Width.IsInheritedValue() ? Defaults.LineWidth : romLine.Style.Border.Width;
            line.LineStyle = romLine.Style.Border.Style.IsInheritedValue() ? Defaults.LineStyle : romLine.Style.Border.Style;
            line.LineColor = romLine.Style.Border.Color.IsInheritedValue() ? Defaults.LineColor : romLine.Style.Border.Color;

            return line;
        }
    }
}
