using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the distance scale for <see cref="MapVectorLayer"/>.
    /// </summary>
    public sealed class MapDistanceScale : MapDockableSubItem
    {
        /// <summary>
        /// Contains default values of the distance scale.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Specifies the FontSize StyleAttribute default value.
            /// </summary>
            public static readonly string FontSize = "8pt";

            /// <summary>
            /// Specifies the ScaleColor default value.
            /// </summary>
            public const string ScaleColor = "White";

            /// <summary>
            /// Specifies the ScaleBorderColor default value.
            /// </summary>
            public const string ScaleBorderColor = "DarkGray";

            /// <summary>
            /// Specifies the Width default value.
            /// </summary>
            public static readonly string Width = "80";

            /// <summary>
            /// Specifies the Height default value.
            /// </summary>
            public static readonly string Height = "40";

            /// <summary>
            /// Specifies the SizeUnit default value.
            /// </summary>
            public static readonly string SizeUnit = MapUnit.Point.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapDistanceScale"/> class.
        /// </summary>
        public MapDistanceScale()
        {
            // The colors are set through expressions, while the size below uses plain strings
            // taken from Defaults.
            ScaleColor = ExpressionInfo.FromString(Defaults.ScaleColor);
            ScaleBorderColor = ExpressionInfo.FromString(Defaults.ScaleBorderColor);
            // This replaces whatever MapSize the base set up, giving a fixed 80 by 40 point
            // default box.
            MapSize = new MapSize()
            {
                Width = Defaults.Width,
                Height = Defaults.Height,
                Unit = Defaults.SizeUnit
            };
            // The font size is assigned as a plain string, unlike the expression used in
            // MapColorScale; it relies on Style having been created by a base constructor.
            Style.FontSize = Defaults.FontSize;
        }

        /// <summary>
        /// Gets or sets the map's distance scale fill color.
        /// </summary>
        [DefaultValue(Defaults.ScaleColor)]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo ScaleColor { get; set; }

        /// <summary>
        /// Gets or sets the map's distance scale border color.
        /// </summary>
        [DefaultValue(Defaults.ScaleBorderColor)]
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        public ExpressionInfo ScaleBorderColor { get; set; }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Only the two scale colors are appended here; the size and style are not listed among
            // these expressions.
            return base.GetExpressions().Concat(new[]
            {
                ScaleColor, ScaleBorderColor
            });
        }
    }
}
