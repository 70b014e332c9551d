/*
 * Presents an aggregate encoding in a property grid. The Aggregate property is exposed with None
 * as its default, and the field's expression list is wrapped in an editable collection whose new
 * items are named from the given prefix.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;
using AggregateEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.AggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class AggregateEncodingDesigner : ItemDesignerBase<AggregateEncoding>, IReportItemChild
    {
        public AggregateEncodingDesigner(AggregateEncoding component, ReportItem parent, string prefix) :
            base(component)
        {
            Parent = parent;
            ComponentProperty(x => x.Aggregate, new DefaultValueAttribute(AggregateType.None));
            // The collection wraps component.Field.Value itself, so edits made through it land in
            // the encoding's own list.
            Values = new DesignExpressionCollection(component.Field.Value, Parent, prefix);
            this.AddProperty(this, x => x.Values, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)));
        }

        public ReportItem Parent { get; }

        public DesignExpressionCollection Values { get; }

        public override string ToString()
        {
            // A field with no expressions shows as an empty label.
            if (Component.Field.Value.Count <= 0)
            {
                return string.Empty;
            }

            return Component.Field.Value.DisplayName();
        }
    }

}
