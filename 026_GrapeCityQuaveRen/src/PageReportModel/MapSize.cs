using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents map's width height in a report.
    /// </summary>
    [Serializable]
    public sealed class MapSize
    {
        internal const string DefaultWidth = "20";
        internal const string DefaultHeight = "20";
        internal const string DefaultUnit = "Percentage";

        public MapSize()
        {
            Width = ExpressionInfo.Parse(DefaultWidth, ExpressionResultType.Float);
            Height = ExpressionInfo.Parse(DefaultHeight, ExpressionResultType.Float);
            Unit = ExpressionInfo.FromString(DefaultUnit);
        }

        /// <summary>
        /// Gets or set a value of width.
        /// </summary>
#if PageReportModel
        [DefaultValue(typeof(ExpressionInfo), DefaultWidth)]
        [Rdl.ExpressionBaseType(typeof(double))]
#endif
        public ExpressionInfo Width { get; set; }

        /// <summary>
        /// Gets or set a value of height.
        /// </summary>
#if PageReportModel
        [DefaultValue(typeof(ExpressionInfo), DefaultHeight)]
        [Rdl.ExpressionBaseType(typeof(double))]
#endif
        public ExpressionInfo Height { get; set; }

        /// <summary>
        /// Gets or sets a value of units.
        /// </summary>
#if PageReportModel
        [DefaultValue(typeof(ExpressionInfo), DefaultUnit)]
        [Rdl.ExpressionBaseType(typeof(MapUnit))]
#endif
        public ExpressionInfo Unit { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Width;
            yield return Height;
            yield return Unit;
        }
    }
}
