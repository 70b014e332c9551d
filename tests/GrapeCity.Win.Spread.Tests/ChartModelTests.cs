using System.IO;
using System.Xml;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The chart model the ribbon's insert-chart commands exchange with the grid's charts (088 FarPoint.Win.Chart).
    public class ChartModelTests
    {
        // the ribbon's job: a gallery kind becomes a model, and the kinds it compares by number (2, 6, 38, 42) are the
        // 100% stacked bar kinds whose first series it casts to StackedBarSeries
        [Theory]
        [InlineData(2)]
        [InlineData(6)]
        [InlineData(38)]
        [InlineData(42)]
        public void PercentKindsTheRibbonComparesByNumberAreStackedBars(int number)
        {
            InsertChart.GetChartModel((ChartType)number, out ChartModel model, out _);

            Assert.IsType<YPlotArea>(model.PlotAreas[0]);
            Assert.True(((StackedBarSeries)model.PlotAreas[0].Series[0]).Percent);
        }

        [Fact]
        public void ThreeDimensionalKindsGetTheirViewTypeAndStackedKindsAreNotPercent()
        {
            InsertChart.GetChartModel(ChartType.StackedArea3D, out ChartModel model, out ChartViewType viewType);

            Assert.Equal(ChartViewType.ThreeDimensional, viewType);
            Assert.False(((StackedAreaSeries)model.PlotAreas[0].Series[0]).Percent);

            InsertChart.GetChartModel(ChartType.Line, out model, out viewType);
            Assert.Equal(ChartViewType.TwoDimensional, viewType);
            Assert.IsType<LineSeries>(model.PlotAreas[0].Series[0]);

            InsertChart.GetChartModel(ChartType.FilledRadar, out model, out _);
            Assert.IsType<RadarPlotArea>(model.PlotAreas[0]);
        }

        [Fact]
        public void KindsWithoutAModelClassGiveNoModel()
        {
            InsertChart.GetChartModel(ChartType.Treemap, out ChartModel model, out ChartViewType viewType);

            Assert.Null(model);
            Assert.Equal(ChartViewType.TwoDimensional, viewType);
        }

        [Fact]
        public void ReadXmlMakesTheNamedClassesAndSetsTheirProperties()
        {
            const string xml = "<ChartModel id='x'><PlotAreas><YPlotArea><Series>"
                + "<StackedLineSeries Percent='True'><Series><LineSeries/><LineSeries/></Series></StackedLineSeries>"
                + "<NoSuchSeries/></Series></YPlotArea><RadarPlotArea><Series><RadarLineSeries CloseContour='true'/></Series>"
                + "</RadarPlotArea></PlotAreas></ChartModel>";
            var reader = new XmlTextReader(new StringReader(xml));
            reader.Read();
            var model = new ChartModel();

            model.ReadXml(reader);

            Assert.Equal(2, model.PlotAreas.Count);
            var stacked = (StackedLineSeries)model.PlotAreas[0].Series[0];
            Assert.True(stacked.Percent);
            Assert.Equal(2, stacked.Count);
            Assert.Single(model.PlotAreas[0].Series);
            Assert.True(((RadarLineSeries)model.PlotAreas[1].Series[0]).CloseContour);
        }
    }
}
