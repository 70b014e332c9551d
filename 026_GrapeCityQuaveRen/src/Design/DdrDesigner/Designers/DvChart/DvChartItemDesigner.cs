/*
 * Builds the property-grid view of a chart item. It wraps parts of the chart model in child
 * designers: palette, plot area, header and footer, plots, legend, bar, data set parameters and
 * no-rows text. It then registers each child as a property of this designer. Some chart properties
 * are registered directly on the chart model rather than through a child. A style designer's
 * selected entries are merged in as top-level properties, so they appear flat rather than nested.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;
using MsChart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class DvChartItemDesigner : ItemDesignerBase<MsChart>
    {
        public DvChartItemDesigner(MsChart chart) : base(chart)
        {
            // Reuses the chart's own site, so this designer shares its container and naming with
            // the chart.
            Site = chart.Site;

            // Palette is exposed straight from the chart component, unlike CustomPalette, which
            // needs a wrapping collection.
            ComponentProperty(x => x.Palette);

            // CustomPalette wraps the chart's palette expressions with the chart as parent. The
            // NamedCollectionTypeEditor then edits it as a list of colour items.
            CustomPalette = new DesignColorExpressionCollection(chart.CustomPalette, chart);
            
            AddProperty(this, x => x.CustomPalette,
                new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)));

            // Each child designer works on its own part of the chart model. The plot area, header,
            // footer and plot collection also get the chart as parent.
            PlotArea = new PlotAreaDesigner(chart.PlotArea, chart);
            Header = new HeaderFooterDesigner(chart.Header, chart);
            Footer = new HeaderFooterDesigner(chart.Footer, chart);
            Plots = new PlotCollection(chart.Plots, chart);
            GlobalLegend = new GlobalLegendDesigner(chart.Legend);
            Bar = new BarDesigner(chart.Bar);

            // Display names and descriptions are looked up from the Ddr resources when the
            // designer is built.
            AddProperty(this, x => x.PlotArea,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(
                    Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotAreaDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources
                    .ResourceKey.PropertyDvChartPlotArea)));
            AddProperty(this, x => x.Header, new DescriptionAttribute(
                    Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey
                        .PropertyDvChartHeaderDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(
                    Resources.Ddr.Resources.ResourceKey.PropertyDvChartHeader)));
            AddProperty(this, x => x.Footer, new DescriptionAttribute(
                    Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey
                        .PropertyDvChartFooterDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(
                    Resources.Ddr.Resources.ResourceKey.PropertyDvChartFooter)));
            // Plots is edited with PlotCollectionEditor, which raises the static AddedPlot and
            // RemovedPlot events as plots come and go.
            AddProperty(this, x => x.Plots,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(
                    Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotsDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources
                    .ResourceKey.PropertyDvChartPlots)),
                new EditorAttribute(typeof(PlotCollectionEditor), typeof(UITypeEditor)));
            AddProperty(this, x => x.GlobalLegend);
            AddProperty(this, x => x.Bar, Categories.Design);
            
            // DataSetName is registered against the chart itself, so edits go straight to the
            // model. The converter supplies the choice of data set names.
            AddProperty(chart, x => x.DataSetName, Categories.Data, 
                Attributes.Get<TypeConverterAttribute>(typeof(Tools.DataSetNameConverter)));
            
            // The parameter collection wraps the chart's own DataSetParameters list.
            DataSetParameters = new DatasetParameterCollection(chart.DataSetParameters);
            AddProperty(this, x => x.DataSetParameters, Categories.Data);
            
            AddProperty(chart, x => x.PageBreakAtStart, Categories.Layout);
            AddProperty(chart, x => x.PageBreakAtEnd, Categories.Layout);
            // NoRowsDesigner wraps the same chart to group its no-rows text with its text style.
            NoRows = new NoRowsDesigner(chart);
            AddProperty(this, x => x.NoRows, Categories.Data);

            // Only the listed style entries of chart.Style are exposed, merged into this
            // designer's own property list.
            GrabProperties(new StyleDesigner(chart.Style,
                new[] { Styles.BackgroundColor, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth, Styles.BackgroundGradientEndColor,
                Styles.BackgroundGradientType, Styles.BackgroundImage, Styles.Direction, Styles.WritingMode, Styles.Language, Styles.UnicodeBiDi,
                Styles.Calendar, Styles.NumeralLanguage, Styles.NumeralVariant }, false));
        }

        public PlotCollection Plots { get; }
        
        public HeaderFooterDesigner Header { get; }
        
        public HeaderFooterDesigner Footer { get; }
        
        public PlotAreaDesigner PlotArea { get; }
        
        public GlobalLegendDesigner GlobalLegend { get; }
        
        public BarDesigner Bar { get; }
        
        public DesignColorExpressionCollection CustomPalette { get; }
        
        public DatasetParameterCollection DataSetParameters { get; }
        
        public NoRowsDesigner NoRows { get; }
    }
}
