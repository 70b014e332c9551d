using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the properties of a polygon data element and associated marker.
    /// </summary>
    public sealed class MapPolygon : MapSpatialElement
    {
        /// <summary>
        /// Kept as text because these values become expression defaults and are also named by the
        /// DefaultValue attributes.
        /// </summary>
        public const string DefaultUseCustomPolygonTemplate = "False";
        public const string DefaultUseCustomCenterPointTemplate = "False";

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygon"/> class.
        /// </summary>
        public MapPolygon()
        {
            // Both flags start as "False", so the layer-level templates apply until a polygon opts
            // in.
            UseCustomPolygonTemplate = DefaultUseCustomPolygonTemplate;
            UseCustomCenterPointTemplate = DefaultUseCustomCenterPointTemplate;

        }

        /// <summary>
        /// Specifies whether to use custom appearance settings for the polygons.
        /// </summary>
        [ExpressionBaseType(typeof(bool)), DefaultValue(typeof(ExpressionInfo), DefaultUseCustomPolygonTemplate)]
        public ExpressionInfo UseCustomPolygonTemplate { get; set; }

        /// <summary>
        /// Specifies the appearance settings for the polygons.
        /// </summary>
        public MapPolygonTemplate MapPolygonTemplate { get; set; }

        /// <summary>
        /// Specifies whether to use customappearance settings for the polygon center markers.
        /// </summary>
        [ExpressionBaseType(typeof(bool)), DefaultValue(typeof(ExpressionInfo), DefaultUseCustomCenterPointTemplate)]
        public ExpressionInfo UseCustomCenterPointTemplate { get; set; }

        /// <summary>
        /// Specifies the appearance settings for the polygon center markers.
        /// </summary>
        public MapMarkerTemplate MapCenterPointTemplate { get; set; }

        /// <summary>
        /// The two flag expressions are always yielded, even when null. Template expressions are
        /// added only when that template is set, so a polygon without custom templates contributes
        /// exactly two entries.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // For MapPolygon.
            IEnumerable<ExpressionInfo> mapPolygonExpressions = new[]
            {
                UseCustomPolygonTemplate,
                UseCustomCenterPointTemplate,
            };
            // For MapPolygonTemplate.
            if (this.MapPolygonTemplate != null)
            {
                // Concat is lazy, so the templates are read when the result is enumerated, not
                // when this method is called.
                mapPolygonExpressions = mapPolygonExpressions.Concat(this.MapPolygonTemplate.GetExpressions());
            }
            if (this.MapCenterPointTemplate != null)
            {
                mapPolygonExpressions = mapPolygonExpressions.Concat(this.MapCenterPointTemplate.GetExpressions());
            }
            return mapPolygonExpressions;
        }
       
    }
}
