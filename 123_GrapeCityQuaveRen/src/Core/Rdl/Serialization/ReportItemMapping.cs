/*
 * Adds the properties shared by all report items to a coder builder, which item mappings such as
 * the part item mapping then extend with their own. The builder is returned without End, so
 * callers append more Prop calls and end it themselves.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ReportItemMapping
    {
        public static PropertyCoderBuilder<T> ReportItem<T>(this PropertyCoderBuilder<T> coder, string typeName) where T : GrapeCity.QuaveRen.PageReportModel.ReportItem, new()
        {
            return
                coder
                    .Prop("Type", StandardCoders.String, (T o) => typeName, (T o, string value) => { })
                    .Prop(x => x.Name, StandardCoders.String)
                    .Prop(x => x.Left, CommonCoders.LengthDefZero)
                    .Prop(x => x.Top, CommonCoders.LengthDefZero)
                    .Prop(x => x.Width, CommonCoders.LengthDefZero)
                    .Prop(x => x.Height, CommonCoders.LengthDefZero)
                    .Prop(x => x.ZIndex, StandardCoders.IntDefZero)
                    .Prop(x => x.DataElementName, StandardCoders.StringDefEmpty)
                    .Prop(x => x.LayerName, StandardCoders.Default(StandardCoders.String, "default"))
                    .Prop(x => x.Bookmark, CommonCoders.ExpressionDefEmpty)
                    .Prop(x => x.ToolTip, CommonCoders.ExpressionDefEmpty)
                    .Prop(x => x.Label, CommonCoders.ExpressionDefEmpty)
                    .Prop(x => x.Visibility, StandardCoders.Optional<Visibility>(VisibilityCoder));
        }

        /// <summary>
        /// Visibility is coded as a nested object of Hidden and ToggleItem, with the expression
        /// "false" given as Hidden's default.
        /// </summary>
        private static readonly ValueCoder<Visibility> VisibilityCoder =
            new PropertyCoderBuilder<Visibility>()
            .Prop(x => x.Hidden, StandardCoders.Default<ExpressionInfo>(CommonCoders.Expression, (ExpressionInfo)"false"))
            .Prop(x => x.ToggleItem, StandardCoders.StringDefEmpty)
            .End();
    }
}
