/*
 * Shows an AggregateEncoding in the designer: its Aggregate property, defaulting to None, and the
 * expressions of its Field as a Values collection edited through NamedCollectionTypeEditor. The
 * parent report item is kept for child designers and subclasses.
 */
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class AggregateEncodingDesigner : ItemDesignerBase<AggregateEncoding>, IReportItemChild
    {
        public ReportItem Parent { get; }

        public DesignExpressionCollection Values { get; }

        public AggregateEncodingDesigner(AggregateEncoding component, ReportItem parent, string prefix) : base(component)
        {
            Parent = parent;
            ComponentProperty(x => x.Aggregate, new DefaultValueAttribute(AggregateType.None));
            // Values wraps the Field's own expression list, so edits made in the editor change the
            // encoding itself.
            Values = new DesignExpressionCollection(component.Field.Value, Parent, prefix);
            this.AddProperty(x => x.Values, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)));
        }

        public override string ToString()
        {
            if (Component.Field.Value.Count <= 0)
                return string.Empty;

            return Component.Field.Value.DisplayName();
        }
    }
}
