/*
 * Exposes a chart parameter's Name, Omit and Value as designer properties, each registered with
 * the "PlotAction" string, and keeps the report item that owns the parameter.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class ParameterDesigner : ItemDesignerBase<Parameter>, IReportItemChild
    {
        public ReportItem Parent
        {
            get;
        }

        public ParameterDesigner(Parameter component, ReportItem parent) : base(component)
        {
            Parent = parent;
            ComponentProperty(c => c.Name, "PlotAction");
            ComponentProperty(c => c.Omit, "PlotAction");
            // Value is given the FieldsListStringExpressionInfoConverter for editing its
            // expression.
            ComponentProperty(c => c.Value, "PlotAction",
                new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        public override string ToString()
        {
            // Shows the parameter by its name instead of the type name.
            return Component.Name;
        }
    }
}
