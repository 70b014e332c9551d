/*
 * Adds a ShowValuesName switch to the aggregate encoding designer. The switch turns the color
 * field's expression list into either the single VALUESNAME entry or an empty list, and new items
 * are named with the Color prefix.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq.Expressions;
using AggregateEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.AggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class ColorEncodingDesigner : AggregateEncodingDesigner
    {
        /// <summary>
        /// Looked up from the parent's site on each access, so the parent must be sited when
        /// ShowValuesName is set to true.
        /// </summary>
        private IDesignerHost DesignerHost => Parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

        public ColorEncodingDesigner(AggregateEncoding component, ReportItem parent) : base(component, parent, "Color")
        {
            this.AddProperty(this, x => x.ShowValuesName);
        }

        [RefreshProperties(RefreshProperties.All)]
        public bool ShowValuesName
        {
            get { return Component.Field.Value.Contains("VALUESNAME"); }
            set
            {
                // Setting either true or false first empties the list, so any other color
                // expressions are dropped.
                Values.Clear();
                if (value)
                {
                    Values.AddItem("VALUESNAME", DesignerHost);
                }
            }
        }
    }
}
