using System.Linq;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The grid's charts (088 FarPoint.Win.Spread.Chart): inserting one over the selection and changing it, undoably.
    public class SpreadChartTests
    {
        private static ChartModel ModelOf(ChartType type)
        {
            InsertChart.GetChartModel(type, out ChartModel model, out _);
            return model;
        }

        // the ribbon's job: a chart kind inserted over the selected cells, then taken back
        [Fact]
        public void InsertTakesTheSelectionAsDataAndUndoTakesTheChartOut()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.AddSelection(1, 1, 3, 2);
                var action = new SpreadChartInsertUndoAction(sheet, ModelOf(ChartType.ClusteredColumn), ChartViewType.TwoDimensional, null);

                Assert.True(spread.UndoManager.Perform(action));

                var chart = (SpreadChart)spread.ActiveWindowlessObject;
                Assert.Equal(sheet.SheetName + "!$B$2:$C$4", chart.DataFormula);
                Assert.Contains(chart, sheet.DrawingContainer.ContainedObjects.Cast<object>());
                Assert.Same(chart, sheet.Charts.Single());
                Assert.Same(sheet, chart.GetSheetView());

                Assert.True(spread.UndoManager.Undo());
                Assert.DoesNotContain(chart, sheet.DrawingContainer.ContainedObjects.Cast<object>());
                Assert.Empty(sheet.Charts);
                Assert.Null(chart.GetSheetView());
                Assert.Null(spread.ActiveWindowlessObject);
            }
        }

        [Fact]
        public void ChangingOneSeriesTakesItOutOfItsStackAndUndoRestoresTheModel()
        {
            ChartModel model = ModelOf(ChartType.StackedColumn);
            var stack = (StackedBarSeries)model.PlotAreas[0].Series[0];
            var first = new BarSeries();
            var second = new BarSeries();
            stack.Series.Add(first);
            stack.Series.Add(second);
            var chart = new SpreadChart(model, ChartViewType.TwoDimensional);
            var action = new SpreadChartUndoAction(chart, second, ModelOf(ChartType.Line), ChartViewType.TwoDimensional);

            action.PerformAction(null);

            var series = chart.Model.PlotAreas[0].Series;
            Assert.Equal(2, series.Count);
            Assert.Equal(new Series[] { first }, ((StackedBarSeries)series[0]).Series);
            Assert.IsType<LineSeries>(series[1]);
            Assert.Equal(2, stack.Count);

            Assert.True(action.Undo(null));
            Assert.Same(model, chart.Model);
        }

        [Fact]
        public void SwitchRowColumnTogglesAndUndoTogglesBack()
        {
            var chart = new SpreadChart(ModelOf(ChartType.Pie), ChartViewType.TwoDimensional);
            var action = new SpreadChartUndoAction(chart, SpreadChartUndoAction.ActionType.SwitchRowColumn);

            action.PerformAction(null);
            Assert.True(chart.LastSwitchStatus);
            action.Undo(null);
            Assert.False(chart.LastSwitchStatus);
        }
    }
}
