/*
 * Converts lines between the design model and the page model. The design model describes a line by
 * start and end points plus width, style and color. The page model stores a bounding box and keeps
 * the stroke settings in the item's border style. Positions are derived by adding or subtracting
 * points and sizes.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LineConverter
    {
        public static PageReportModel.Line Convert(ReportDesignModel.Line line)
        {
            PageReportModel.Line result = new PageReportModel.Line();
            result.AccessibleDescription = line.AccessibleDescription ?? ExpressionInfo.EmptyString;
            ReportConverter.ConvertReportItem(result, line);

            // The box comes from the start point and the difference between the points. For
            // example, a start of (1in, 1in) and an end of (3in, 2in) gives Left 1in, Top 1in,
            // Width 2in and Height 1in. An end above or left of the start gives a negative size,
            // which is kept.
            result.Left = line.StartPoint.X;
            result.Top = line.StartPoint.Y;
            result.Width = line.EndPoint.X - line.StartPoint.X;
            result.Height = line.EndPoint.Y - line.StartPoint.Y;

            // Border settings are written only when the design value differs from 1pt, Solid or
            // Black, so those values leave the border default untouched.
            if (line.LineWidth != ExpressionInfo.Parse("1pt"))
            {
                result.Style.BorderWidth.Default = line.LineWidth ?? ReportDefaults2.LineWidth;
            }
            if (line.LineStyle != ExpressionInfo.Parse("Solid"))
            {
                result.Style.BorderStyle.Default = line.LineStyle ?? ReportDefaults2.LineStyle;
            }
            if (line.LineColor != ExpressionInfo.Parse("Black"))
            {
                result.Style.BorderColor.Default = line.LineColor ?? ReportDefaults2.LineColor;
            }
            return result;
        }

        public static ReportDesignModel.Line Convert(PageReportModel.Line romLine)
        {
            var result = new ReportDesignModel.Line();
            result.AccessibleDescription = romLine.AccessibleDescription;
            ReportConverter.ConvertReportItem(result, romLine);

            result.StartPoint = new ReportDesignModel.Point()
            {
                X = romLine.Left,
                Y = romLine.Top
            };

            result.EndPoint = new ReportDesignModel.Point()
            {
                X = romLine.Left + romLine.Width,
                Y = romLine.Top + romLine.Height
            };

            // An inherited border value is replaced by the ReportDefaults2 line setting, so the
            // design line gets that default instead of the inherited marker.
            result.LineWidth = romLine.Style.Border.Width.IsInheritedValue() ? ReportDefaults2.LineWidth : romLine.Style.Border.Width;
            result.LineStyle = romLine.Style.Border.Style.IsInheritedValue() ? ReportDefaults2.LineStyle : romLine.Style.Border.Style;
            result.LineColor = romLine.Style.Border.Color.IsInheritedValue() ? ReportDefaults2.LineColor : romLine.Style.Border.Color;
            return result;
        }
    }
}
