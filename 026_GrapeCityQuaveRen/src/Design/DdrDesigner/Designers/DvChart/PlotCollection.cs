/*
 * Holds the chart's plots as plot designers and creates new plots with unused default names.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class PlotCollection : DesignCollection<Plot, PlotDesigner>
    {
        private const string PlotName = "Plot";
        private readonly ReportItem _parent;

        public PlotCollection(Collection<Plot> plots, ReportItem parent)
        {
            _parent = parent;
            Initialize(plots);
        }

        protected override Plot CreateItem(System.Type type)
        {
            // Tries Plot1 to Plot(Count+1) and keeps the first name no current item uses. At most
            // Count names are taken, so one of the Count+1 candidates is always free. For example,
            // Plot1 and Plot3 with Count 2 give Plot2.
            string plotName = PlotName;
            for (int i = 1; i <= Count + 1; i++)
            {
                plotName = PlotName + i;
                if (this.All(x => x.Component.Name != plotName))
                {
                    break;
                }
            }

            // New plots start from the model's defaults and are then set to a column chart.
            var plot = new Plot().SetDefault();
            plot.Name = plotName;
            plot.PlotChartType = PlotChartType.Column;
            return plot;
        }

        public override PlotDesigner CreateDesigner(Plot item)
        {
            // Every plot designer gets the chart as parent, and PlotCollectionEditor reads that
            // parent's name for its events.
            return new PlotDesigner(item, _parent);
        }
    }
}
