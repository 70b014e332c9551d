/*
 * Describes one line on a map: a flag expression for a custom line template and that optional
 * template, whose expressions come after the flag when they are listed.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapLine : MapSpatialElement
    {
        public MapLine()
        {
            // The string "False" becomes the flag's starting expression, so every new line starts
            // with the flag set to False.
            UseCustomLineTemplate = DefaultUseCustomLineTemplate;
        }

        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomLineTemplate)]
        public ExpressionInfo UseCustomLineTemplate { get; set; }
        public MapLineTemplate MapLineTemplate { get; set; }

        public const string DefaultUseCustomLineTemplate = "False";

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            var result = new[] {UseCustomLineTemplate}.AsEnumerable();
            // A null template adds nothing, so the result then holds only the flag.
            if (MapLineTemplate != null)
            {
                result = result.Concat(MapLineTemplate.GetExpressions());
            }

            return result;
        }
    }
}
