using GrapeCity.QuaveRen.Rdl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the width and height of a tile in a spatial map layer.
    /// </summary>
    [Serializable]
    public sealed class MapSize
    {
        /// <summary>
        /// Numeric strings are parsed as Number expressions, while the unit is kept as plain text.
        /// With the default values, a tile is 20 by 20 in Percentage units.
        /// </summary>
        internal const string DefaultWidth = "20";
        internal const string DefaultHeight = "20";
        internal const string DefaultUnit = "Percentage";

        /// <summary>
        /// Creates an instance of <see cref="MapSize"/> class.
        /// </summary>
        public MapSize()
        {
            Width = ExpressionInfo.Parse(DefaultWidth, ExpressionResultType.Number);
            Height = ExpressionInfo.Parse(DefaultHeight, ExpressionResultType.Number);
            // FromString keeps "Percentage" as a literal value rather than parsing it as a number.
            Unit = ExpressionInfo.FromString(DefaultUnit);
        }

        /// <summary>
        /// Gets or sets the MapSize width.
        /// </summary>
        [ExpressionBaseType(typeof(double)), DefaultValue(typeof(ExpressionInfo), DefaultWidth)]
        public ExpressionInfo Width { get; set; }

        /// <summary>
        /// Gets or sets the MapSize height.
        /// </summary>
        [ExpressionBaseType(typeof(double)), DefaultValue(typeof(ExpressionInfo), DefaultHeight)]
        public ExpressionInfo Height { get; set; }

        /// <summary>
        /// Gets or sets the unit of measurement in which width and height are expressed.
        /// </summary>
        [ExpressionBaseType(typeof(MapUnit)), DefaultValue(typeof(ExpressionInfo), DefaultUnit)]
        public ExpressionInfo Unit { get; set; }

        /// <summary>
        /// Always exactly three entries, in the order Width, Height, Unit; null properties are
        /// yielded as null.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Width;
            yield return Height;
            yield return Unit;
        }
    }
}
