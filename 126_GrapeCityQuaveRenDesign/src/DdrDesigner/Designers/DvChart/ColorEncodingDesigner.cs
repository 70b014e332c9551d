/*
 * Adds a ShowValuesName switch to the color aggregate encoding, which is built with the "Color"
 * prefix. The getter is true when any field item's expression contains "VALUESNAME". The setter
 * rebuilds Values through the designer host taken from the parent's site.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class ColorEncodingDesigner : AggregateEncodingDesigner
    {
        public ColorEncodingDesigner(AggregateEncoding component, ReportItem parent) : base(component, parent, "Color")
        {
            AddProperty(this, x => x.ShowValuesName);
        }

        private IDesignerHost DesignerHost => Parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

        /// <summary>
        /// The grid rereads all properties after a change, because setting this replaces the Values
        /// list.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowValuesName
        {
            get { return Component.Field.Items.Where(x => x.Value.Expression.Contains("VALUESNAME")).Any(); }
            set
            {
                // After false, Values is empty; after true, it holds exactly one VALUESNAME item,
                // whatever it held before.
                Values.Clear();
                if (value)
                    Values.AddItem(new FieldItem("VALUESNAME"), DesignerHost);
            }
        }
    }
}
