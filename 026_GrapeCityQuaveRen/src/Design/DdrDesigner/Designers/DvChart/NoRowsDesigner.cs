/*
 * Shows a chart's no-rows message as a property named "Text". Its colour, font and decoration are
 * taken from the chart's Style and merged in as flat properties.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
    internal sealed class NoRowsDesigner : ItemDesignerBase<Chart>
    {
        public NoRowsDesigner(Chart chart) : base(chart)
        {
            // The display name "Text" replaces the model's NoRows name in the grid.
            ComponentProperty(m => m.NoRows, Categories.Appearance, new DisplayNameAttribute("Text"));

            Style = new StyleDesignerEx(chart.Style, Styles.Color, Styles.Font, Styles.TextDecoration);
            GrabProperties(Style);
        }

        public StyleDesignerEx Style { get; }
    }
}
