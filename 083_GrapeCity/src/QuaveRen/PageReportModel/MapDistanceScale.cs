/*
 * Models a map's distance scale, a dockable sub-item with fill and border color expressions. The
 * constructor sets the colors to White and DarkGray, sets a size of 80 by 40 in MapUnit.Point, and
 * sets an 8pt font on the inherited Style. GetExpressions appends both color expressions after the
 * base expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapDistanceScale : MapDockableSubItem
    {
        /// <summary>
        /// Defaults are kept as strings and become expressions through explicit casts in the
        /// constructor.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// nameof yields the text "White", so the default is a color name rather than a Color
            /// value.
            /// </summary>
            public const string ScaleColor = nameof(System.Drawing.Color.White);

            public const string ScaleBorderColor = nameof(System.Drawing.Color.DarkGray);

            public static readonly string FontSize = "8pt";

            public static readonly string Width = "80";

            public static readonly string Height = "40";

            public static readonly string SizeUnit = MapUnit.Point.ToString();
        }

        public MapDistanceScale()
        {
            // Gives the same text as Defaults.ScaleColor and Defaults.ScaleBorderColor.
            ScaleColor = ExpressionInfo.FromString(nameof(System.Drawing.Color.White));
            ScaleBorderColor = ExpressionInfo.FromString(nameof(System.Drawing.Color.DarkGray));
            MapSize = new MapSize
            {
                Width = (ExpressionInfo)Defaults.Width, Height = (ExpressionInfo)Defaults.Height,
                Unit = (ExpressionInfo)Defaults.SizeUnit
            };
            // Changes only the font size on the Style object from the base class instead of
            // replacing it, so its other settings stay.
            Style.FontSize = (ExpressionInfo)Defaults.FontSize;
        }

        /// <summary>
        /// The color used to fill the scale of the MapDistanceScale.
        /// </summary>
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue(nameof(System.Drawing.Color.White))]
        public ExpressionInfo ScaleColor { get; set; }

        /// <summary>
        /// The border color for the scale of the MapDistanceScale.
        /// </summary>
        [DefaultValue(nameof(System.Drawing.Color.DarkGray))]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo ScaleBorderColor { get; set; }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The array reads both colors when the method is called, while the base expressions
            // are produced only as the result is enumerated.
            return base.GetExpressions().Concat(new[] {ScaleColor, ScaleBorderColor});
        }
    }
}
