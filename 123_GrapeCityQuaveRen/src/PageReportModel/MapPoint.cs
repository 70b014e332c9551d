/*
 * Describes one point on a map: a flag expression for a custom point template and an optional
 * marker template, whose expressions follow the flag when they are listed.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPoint : MapSpatialElement
    {
        public MapPoint()
        {
            // The string "False" becomes the flag's starting expression.
            UseCustomPointTemplate = DefaultUseCustomPointTemplate;
        }
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomPointTemplate)]
        public ExpressionInfo UseCustomPointTemplate { get; set; }
        public MapMarkerTemplate MapPointTemplate { get; set; }

        public const string DefaultUseCustomPointTemplate = "False";

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            var result = new[] { UseCustomPointTemplate }.AsEnumerable();
            // Without a template the result holds only the flag.
            if (MapPointTemplate != null)
            {
                return result.Concat(MapPointTemplate.GetExpressions());
            }

            return result;
        }
    }
}
