using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a &lt;MapColorRangeRule&gt; element
    /// in Map Visualization Rule.
    /// This class cannot be inherited.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapColorRangeRule : MapColorRule
    {
        /// <summary>
        /// These literals match Defaults below. Keep them in step, because DefaultValue compares
        /// against those constants.
        /// </summary>
        public MapColorRangeRule()
        {
            StartColor = ExpressionInfo.Parse("Green");
            MiddleColor = ExpressionInfo.Parse("Yellow");
            EndColor = ExpressionInfo.Parse("Red");
        }

        /// <summary>
        /// Gets or sets StartColor.
        /// The value should be ExpressionInfo.IsExpression==false and ExpressionInfo.ComputedResultType==ExpressionResultType.Color.
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        [DefaultValue(Defaults.StartColor)]
        public ExpressionInfo StartColor { get; set; }

        /// <summary>
        /// Gets or sets MiddleColor.
        /// The value should be ExpressionInfo.IsExpression==false and ExpressionInfo.ComputedResultType==ExpressionResultType.Color.
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        [DefaultValue(Defaults.MiddleColor)]
        public ExpressionInfo MiddleColor { get; set; }

        /// <summary>
        /// Gets or sets EndColor.
        /// The value should be ExpressionInfo.IsExpression==false and ExpressionInfo.ComputedResultType==ExpressionResultType.Color.
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        [DefaultValue(Defaults.EndColor)]
        public ExpressionInfo EndColor { get; set; }

        /// <summary>
        /// Hides MapAppearanceRule.Defaults, so inside this class the name Defaults means the
        /// colour constants. The base defaults must be reached through the base type.
        /// </summary>
        public new static class Defaults
        {
            public const string StartColor = "Green";
            public const string MiddleColor = "Yellow";
            public const string EndColor = "Red";
        }
    }
}
