/*
 * Defines the default look of map lines: a width expression starting at 3.75pt and a label
 * placement starting at Above, on top of the base spatial template's settings. Clone copies the
 * template for reuse, and GetExpressions appends Width and LabelPlacement after the base
 * template's expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapLineTemplate : MapSpatialElementTemplate
    {
        public MapLineTemplate()
        {
            Width = (ExpressionInfo)Defaults.Width;
            // The enum name is stored as text, so the expression starts as "Above".
            LabelPlacement = (ExpressionInfo)LineLabelPlacement.Above.ToString();
        }

        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Width)]
        public ExpressionInfo Width { get; set; }

        [ExpressionBaseType(typeof(LineLabelPlacement))]
        [DefaultValue(Defaults.LabelPlacement)]
        public ExpressionInfo LabelPlacement { get; set; }
        /// <summary>
        /// Shallow clone: the new template shares the same ExpressionInfo instances, and settings
        /// held by the base template are copied too; the Style is cloned.
        /// </summary>
        public override object Clone()
        {
            // MemberwiseClone copies every field in one step, including those declared in the base
            // template.
            var t = (MapLineTemplate)MemberwiseClone();
            t.Style = Style?.Clone();
            return t;
        }

        /// <summary>
        /// These are constants because attribute arguments such as DefaultValue must be
        /// compile-time values.
        /// </summary>
        public static class Defaults
        {
            public const string Width = "3.75pt";
            public const LineLabelPlacement LabelPlacement = LineLabelPlacement.Above;
        }

        public enum LineLabelPlacement
        {
            Above,
            Center,
            Below
        }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions()
                .Concat(new[] { Width, LabelPlacement });
        }
    }
}
