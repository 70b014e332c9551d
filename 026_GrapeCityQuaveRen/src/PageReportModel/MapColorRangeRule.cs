/*
 * A color rule with start, middle and end color expressions. The constructor sets them to Green,
 * Yellow and Red, and the Defaults constants and DefaultValue attributes repeat those names, so a
 * new default must be changed in all three places. Each property is typed through its attribute as
 * a System.Drawing.Color expression.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class MapColorRangeRule : MapColorRule
    {
        public static class Defaults
        {
            public const string StartColor  = "Green";
            public const string MiddleColor = "Yellow";
            public const string EndColor    = "Red";
        }

        public MapColorRangeRule()
            : base()
        {
            StartColor  = ExpressionInfo.Parse("Green");
            MiddleColor = ExpressionInfo.Parse("Yellow");
            EndColor    = ExpressionInfo.Parse("Red");
        }

        [DefaultValue("Green")]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo StartColor { get; set; }

        [DefaultValue("Yellow")]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo MiddleColor { get; set; }

        [DefaultValue("Red")]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo EndColor { get; set; }
    }
}
