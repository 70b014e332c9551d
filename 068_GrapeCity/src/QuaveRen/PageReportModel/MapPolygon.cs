using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Both flags start as "False". The two templates are optional and start null.
    /// </summary>
    public sealed class MapPolygon : MapSpatialElement
    {
        public MapPolygon()
        {
            // These literals match DefaultUseCustomPolygonTemplate,
            // DefaultUseCustomCenterPointTemplate and the DefaultValue attributes; keep them in
            // step.
            UseCustomPolygonTemplate = "False";
            UseCustomCenterPointTemplate = "False";
        }

        /// <summary>
        /// Gets or sets a Boolean value that specifies whether to use custom polygon symbol.
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), "False")]
        public ExpressionInfo UseCustomPolygonTemplate { get; set; }

        /// <summary>
        /// Gets the polygon spatial element template.
        /// </summary>
        /// <value>The polygon spatial element template.</value>
        public MapPolygonTemplate MapPolygonTemplate { get; set; }

        /// <summary>
        /// Gets or sets a Boolean expression that specifies whether to use custom center point symbol. 
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), "False")]
        public ExpressionInfo UseCustomCenterPointTemplate { get; set; }

        /// <summary>
        /// Gets the map center point template.
        /// </summary>
        /// <value>The map center point template.</value>
        public MapMarkerTemplate MapCenterPointTemplate { get; set; }
        /// <summary>
        /// The default value of the <see cref="UseCustomPolygonTemplate"/> property.
        /// </summary>
        public const string DefaultUseCustomPolygonTemplate = "False";
        /// <summary>
        /// The default value of the <see cref="UseCustomCenterPointTemplate"/> property.
        /// </summary>
        public const string DefaultUseCustomCenterPointTemplate = "False";
        #region static
        /// <summary>
        /// Always yields both flag expressions first, then the polygon template's expressions and
        /// then the center point template's, each only when that template is set.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            IEnumerable<ExpressionInfo> expressions = new[] { UseCustomPolygonTemplate, UseCustomCenterPointTemplate };

            if (MapPolygonTemplate != null)
                expressions = expressions.Concat(MapPolygonTemplate.GetExpressions());

            if (MapCenterPointTemplate != null)
                expressions = expressions.Concat(MapCenterPointTemplate.GetExpressions());

            return expressions;
        }
        #endregion
    }
}
