using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{

    /// <summary>
    /// A template for polygon symbols with a scale factor, a center point offset, and label
    /// settings.
    /// </summary>
    public sealed class MapPolygonTemplate : MapSpatialElementTemplate
    {
        public MapPolygonTemplate()
        {
            // ShowLabel and LabelPlacement are stored as enum names.
            ShowLabel = PolygonShowLabel.Auto.ToString();
            // The numeric defaults are formatted with the invariant culture so that parsing always
            // sees "1" and "0" rather than a culture-specific form. A comma decimal separator
            // would otherwise yield different expression text. Each value is parsed as a Float
            // expression.
            ScaleFactor = ExpressionInfo.Parse(Defaults.ScaleFactor.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Float);
            LabelPlacement = PolygonLabelPlacement.MiddleCenter.ToString();
            CenterPointOffsetX = ExpressionInfo.Parse(Defaults.CenterPointOffsetX.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Float);
            CenterPointOffsetY = ExpressionInfo.Parse(Defaults.CenterPointOffsetY.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }


        /// <summary>
        /// Gets or sets the scale factor to be applied to the polygon symbol.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.ScaleFactor)]
        public ExpressionInfo ScaleFactor { get; set; }

        /// <summary>
        /// Gets or sets the horizontal offset of the center point. 
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.CenterPointOffsetX)]
        public ExpressionInfo CenterPointOffsetX { get; set; }

        /// <summary>
        /// Gets or sets the vertical offset of the center point. 
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.CenterPointOffsetY)]
        public ExpressionInfo CenterPointOffsetY { get; set; }

        /// <summary>
        /// Gets or sets a value that specifies whether to show polygon labels.
        /// </summary>
        [ExpressionBaseType(typeof(PolygonShowLabel))]
        [DefaultValue(Defaults.ShowLabel)]
        public ExpressionInfo ShowLabel { get; set; }

        /// <summary>
        /// Gets or sets the position of the polygon label relative to the center point.
        /// </summary>
        [ExpressionBaseType(typeof(PolygonLabelPlacement))]
        [DefaultValue(Defaults.LabelPlacement)]
        public ExpressionInfo LabelPlacement { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The clone shares the five expression instances with this template. The base template's
            // settings are carried over too; the Style is cloned.
            var properties = (MapPolygonTemplate)MemberwiseClone();
            if (Style != null)
                properties.Style = (Style)((System.ICloneable)Style).Clone();
            return properties;
        }

        /// <summary>
        /// These constants feed both the constructor and the DefaultValue attributes, so changing
        /// one value here updates both.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// The default value for the <see cref="LabelPlacement" /> property.
            /// </summary>
            public const PolygonLabelPlacement LabelPlacement = PolygonLabelPlacement.MiddleCenter;
            /// <summary>
            /// The default value of the <see cref="ScaleFactor" /> property.
            /// </summary>
            public const double ScaleFactor = 1d;
            /// <summary>
            /// The default value of the <see cref="CenterPointOffsetX" /> property.
            /// </summary>
            public const double CenterPointOffsetX = 0d;
            /// <summary>
            /// The default value of the <see cref="CenterPointOffsetY" /> property.
            /// </summary>
            public const double CenterPointOffsetY = 0d;

            /// <summary>
            /// The default value for the <see cref="ShowLabel" /> property.
            /// </summary>
            public const PolygonShowLabel ShowLabel = PolygonShowLabel.Auto;
        }

        /// <summary>
        /// Specifies the position of the polygon label relative to the center point.
        /// </summary>
        public enum PolygonLabelPlacement
        {
            /// <summary>
            /// Aligns the polygon label in the middle center of the polygon.
            /// </summary>
            MiddleCenter,
            /// <summary>
            /// Aligns the polygon label in the middle left of the polygon.
            /// </summary>
            MiddleLeft,
            /// <summary>
            /// Aligns the polygon label in the middle right of the polygon.
            /// </summary>
            MiddleRight,
            /// <summary>
            /// Aligns the polygon label in the top center of the polygon.
            /// </summary>
            TopCenter,
            /// <summary>
            /// Aligns the polygon label in the top letft of the polygon.
            /// </summary>
            TopLeft,
            /// <summary>
            /// Aligns the polygon label in the top right of the polygon.
            /// </summary>
            TopRight,
            /// <summary>
            /// Aligns the polygon label in the bottom center of the polygon.
            /// </summary>
            BottomCenter,
            /// <summary>
            /// Aligns the polygon label in the bottom left of the polygon.
            /// </summary>
            BottomLeft,
            /// <summary>
            /// Aligns the polygon label in the bottom right of the polygon.
            /// </summary>
            BottomRight
        }

        /// <summary>
        /// Specifies whether to display polygon symbols and labels in the map polygon layer.
        /// </summary>
        public enum PolygonShowLabel
        {
            /// <summary>
            /// The label is shown automatically.
            /// </summary>
            Auto,
            /// <summary>
            /// The label is always shown.
            /// </summary>
            True,
            /// <summary>
            /// The label is never shown.
            /// </summary>
            False
        }

        #region Static
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Base expressions come first, then the five properties in a fixed order; null entries
            // are passed through.
            return base.GetExpressions().Concat(new[] { ScaleFactor, CenterPointOffsetX, CenterPointOffsetY, ShowLabel, LabelPlacement });
        }
        #endregion
    }
}
