/*
 * Adds a ShowValuesName switch to the aggregate encoding designer, with Color as the item prefix.
 * The switch reads true when the Field holds the VALUESNAME expression. Setting it clears Values
 * and, when true, adds that expression back through the designer host.
 */
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class ColorEncodingDesigner : AggregateEncodingDesigner
    {
        private IDesignerHost DesignerHost => Parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

        public ColorEncodingDesigner(AggregateEncoding component, PageReportModel.ReportItem parent) : base(component, parent, "Color")
        {
            this.AddProperty(x => x.ShowValuesName);
        }

        [RefreshProperties(RefreshProperties.All)]
        public bool ShowValuesName
        {
            get
            {
                return Component.Field.Value.Contains((ExpressionInfo)"VALUESNAME");
            }
            set
            {
                // Clearing runs for both true and false, so flipping the switch either way
                // discards every other color expression.
                Values.Clear();

                if (value)
                    Values.AddItem((ExpressionInfo)"VALUESNAME", DesignerHost);
            }
        }
    }
}
