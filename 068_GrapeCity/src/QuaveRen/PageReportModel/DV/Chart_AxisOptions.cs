/*
 * Defines chart legend settings at two levels, global and per plot, plus a Style extension that
 * writes padding values as point-unit expressions. Both legend classes start out vertical, on the
 * right and with empty styles. Their SetDefault applies the chart default font size to all three
 * styles and the default padding only to the outer Style. It then returns the same instance, so it
 * can be chained after construction.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Design.Editors;
using GrapeCity.QuaveRen.Rdl.Ui.Designers;
using GrapeCity.Enterprise.Data.Expressions;
using System;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Unlike LegendOption, this class has Wrapping, which is on by default, and lacks Type,
    /// IconColor and Title.
    /// </summary>
    public class GlobalLegendOption
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;

        public Position Position { get; set; } = Position.Right;

        public bool Wrapping { get; set; } = true;

        public bool Hidden { get; set; }

        public Style Style { get; set; } = new Style();

        public Style TextStyle { get; set; } = new Style();

        public Style TitleStyle { get; set; } = new Style();

        public GlobalLegendOption SetDefault()
        {
            Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            TitleStyle.FontSize = Chart.DefaultFontSize;
            // TextStyle and TitleStyle keep their own padding; only the outer Style gets the chart
            // default.
            Style.SetPaddings(Chart.DefaultPadding);
            return this;
        }
    }

    public class LegendOption
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;

        public bool Hidden { get; set; }

        public Position Position { get; set; } = Position.Right;

        public Style Style { get; set; } = new Style();

        public Style TextStyle { get; set; } = new Style();

        public Style TitleStyle { get; set; } = new Style();

        public LegendType Type { get; set; } = LegendType.Color;

        /// <summary>
        /// Each instance parses the expression text "Black" when it is created.
        /// </summary>
        public ExpressionInfo IconColor { get; set; } = ExpressionInfo.Parse("Black");

        public ExpressionInfo Title { get; set; } = ExpressionInfo.EmptyString;

        public LegendOption SetDefault()
        {
            Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            TitleStyle.FontSize = Chart.DefaultFontSize;
            Style.SetPaddings(Chart.DefaultPadding);
            return this;
        }
    }
}

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    static class StyleExtensions
    {
        /// <summary>
        /// Each side becomes an expression string with a pt suffix; for example, left = 4 gives
        /// "4pt". The cast relies on ExpressionInfo's explicit conversion from string.
        /// </summary>
        public static void SetPaddings(this PageReportModel.Style style, int left, int right, int top, int bottom)
        {
            style.PaddingLeft = (ExpressionInfo)$"{left}pt";
            style.PaddingRight = (ExpressionInfo)$"{right}pt";
            style.PaddingTop = (ExpressionInfo)$"{top}pt";
            style.PaddingBottom = (ExpressionInfo)$"{bottom}pt";
        }

        /// <summary>
        /// Uniform overload: SetPaddings(style, 5) sets all four sides to "5pt".
        /// </summary>
        public static void SetPaddings(this PageReportModel.Style style, int padding) => SetPaddings(style, padding, padding, padding, padding);
    }
}
