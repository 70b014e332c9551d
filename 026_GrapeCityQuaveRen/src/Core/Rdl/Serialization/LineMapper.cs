/*
 * Converts lines between the JSON design model, which describes a line by start and end points,
 * and the page report model, which uses Left, Top, Width and Height. The two directions invert
 * each other's geometry, and the JSON line width, style and color map onto the model's border
 * style.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LineMapper
    {
        /// <summary>
        /// Converts the JSON line to it's ROM counterpart.
        /// </summary>
        /// <param name="line">The json line.</param>
        /// <returns>The converted ROM line.</returns>
        public static Line Convert(GrapeCity.QuaveRen.Rdl.Json.Design.Line line)
        {
            Line romLine = new Line();
            ReportConverter2.ConvertReportItem(romLine, line);
            // Geometry is assigned after the shared ReportConverter2 call, so these values win
            // over anything it sets; e.g. start (1in, 2in) and end (3in, 2in) give Left 1in, Top
            // 2in, Width 2in, Height 0.
            romLine.Left = line.StartPoint.X;
            romLine.Top = line.StartPoint.Y;
            romLine.Width = line.EndPoint.X - line.StartPoint.X;
            romLine.Height = line.EndPoint.Y - line.StartPoint.Y;

            // Border width, style and color are left untouched when the JSON value equals the
            // parsed 1pt, Solid or Black; otherwise it is written, and a null falls back to the
            // DefaultValues3 value.
            if (line.LineWidth != ExpressionInfo.Parse("1pt"))
                romLine.Style.BorderWidth.Default = line.LineWidth ?? DefaultValues3.LineWidth;
            if (line.LineStyle != ExpressionInfo.Parse("Solid"))
                romLine.Style.BorderStyle.Default = line.LineStyle ?? DefaultValues3.LineStyle;
            if (line.LineColor != ExpressionInfo.Parse("Black"))
                romLine.Style.BorderColor.Default = line.LineColor ?? DefaultValues3.LineColor;

            return romLine;
        }
        /// <summary>
        /// Converts the ROM line to it's JSON counterpart.
        /// </summary>
        /// <param name="romLine">The ROM line to convert.</param>
        /// <returns>The converted JSON line.</returns>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.Line Convert(Line romLine)
        {
            GrapeCity.QuaveRen.Rdl.Json.Design.Line line = new GrapeCity.QuaveRen.Rdl.Json.Design.Line();
            ReportConverter2.ConvertReportItem(line, romLine);
            line.StartPoint = new GrapeCity.QuaveRen.Rdl.Json.Design.Point()
            {
                X = romLine.Left,
                Y = romLine.Top
            };
            line.EndPoint = new GrapeCity.QuaveRen.Rdl.Json.Design.Point()
            {
                X = romLine.Left + romLine.Width,
                Y = romLine.Top + romLine.Height
            };
            // An inherited border value is reported as the DefaultValues3 line value instead of
            // the model's own value.
            line.LineWidth = romLine.Style.Border.Width.IsInheritedValue() ? DefaultValues3.LineWidth : romLine.Style.Border.Width;
            line.LineStyle = romLine.Style.Border.Style.IsInheritedValue() ? DefaultValues3.LineStyle : romLine.Style.Border.Style;
            line.LineColor = romLine.Style.Border.Color.IsInheritedValue() ? DefaultValues3.LineColor : romLine.Style.Border.Color;
            return line;
        }
    }
}
