using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines the size of the map to display on the report, the map always scales to fit the size provided.
    /// </summary>
    [Serializable]
    public sealed class MapSize
    {
        /// <summary>
        /// Initializes a new instance of the GrapeCity.QuaveRen.PageReportModel.MapSize class.
        /// </summary>
        public MapSize()
        {
            // Width and height are parsed as float expressions, so the default "20" is stored as a
            // number, not as text.
            Width = ExpressionInfo.Parse(DefaultWidth, ExpressionResultType.Float);
            Height = ExpressionInfo.Parse(DefaultHeight, ExpressionResultType.Float);
            // The unit is kept as a plain string expression; with the defaults a new map is 20 by
            // 20 in Percentage units.
            Unit = ExpressionInfo.FromString(DefaultUnit);
        }

        /// <summary>
        /// These strings also feed the DefaultValue attributes below, so changing one keeps the
        /// constructor and the attribute in step.
        /// </summary>
        internal const string DefaultWidth = "20";
        internal const string DefaultHeight = "20";
        internal const string DefaultUnit = "Percentage";
        
        /// <summary>
        /// Gets or sets an expression of the width of the map to display on the report.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), DefaultWidth)]
        public ExpressionInfo Width { get; set; }

        /// <summary>
        /// Gets or sets an expression of the height of the map to display on the report.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(typeof(ExpressionInfo), DefaultHeight)]
        public ExpressionInfo Height { get; set; }

        /// <summary>
        /// Gets or sets an expression returning a GrapeCity.QuaveRen.PageReportModel.MapUnit value for the width and height of the map. The default is GrapeCity.QuaveRen.PageReportModel.MapUnit.Percentage.
        /// </summary>
        [ExpressionBaseType(typeof(MapUnit))]
        [DefaultValue(typeof(ExpressionInfo), DefaultUnit)]
        public ExpressionInfo Unit { get; set; }

        /// ----------------------------------------
        /// <summary>Used for serialization</summary>
        /// <returns>An enumerable collection of expression items</returns>
        /// ----------------------------------------
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The order is width, height, unit; a property set to null is still yielded.
            yield return Width;
            yield return Height;
            yield return Unit;
        }
    }
}
