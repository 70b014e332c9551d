using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// The insert-chart dialog: the chart kinds that have a model in a list; OK makes the chosen kind's model
    /// (<see cref="Model"/>, <see cref="ViewType"/>).
    /// </summary>
    public class InsertChart : Form
    {
        private readonly ListBox typeList = new ListBox();

        public InsertChart()
        {
            Text = "InsertChart";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 360);
            typeList.SetBounds(12, 12, 296, 300);
            // only the kinds a model is made for, so OK always gives one
            foreach (ChartType type in Enum.GetValues(typeof(ChartType)))
            {
                GetChartModel(type, out ChartModel model, out _);
                if (model != null)
                    typeList.Items.Add(type);
            }
            typeList.DoubleClick += (s, e) => { if (typeList.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            Button ok = new Button { Text = DialogResult.OK.ToString(), DialogResult = DialogResult.OK };
            ok.SetBounds(152, 324, 75, 24);
            Button cancel = new Button { Text = DialogResult.Cancel.ToString(), DialogResult = DialogResult.Cancel };
            cancel.SetBounds(233, 324, 75, 24);
            Controls.AddRange(new Control[] { typeList, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The model of the chosen kind after OK; null before.</summary>
        public ChartModel Model { get; private set; }

        public ChartViewType ViewType { get; private set; }

        /// <summary>Shows the dialog with the kind at <paramref name="index"/> in its list chosen (none for -1 or past the end).</summary>
        public DialogResult ShowDialog(IWin32Window owner, int index)
        {
            typeList.SelectedIndex = index >= 0 && index < typeList.Items.Count ? index : -1;
            return ShowDialog(owner);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (typeList.SelectedItem == null)
                {
                    e.Cancel = true;
                    return;
                }
                GetChartModel((ChartType)typeList.SelectedItem, out ChartModel model, out ChartViewType viewType);
                Model = model;
                ViewType = viewType;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The model of a chart kind: its plot area and series class, 100% kinds marked Percent, and
        /// the 3-D kinds' view type. Kinds whose plot area no model class holds (treemap, sunburst,
        /// histogram, pareto, box and whisker, waterfall, funnel, stock, surface) give a null model.
        /// </summary>
        public static void GetChartModel(ChartType type, out ChartModel model, out ChartViewType viewType)
        {
            viewType = ChartViewType.TwoDimensional;
            PlotArea plotArea;
            Series series;
            switch (type)
            {
                case ChartType.ClusteredColumn:
                case ChartType.ClusteredBar:
                case ChartType.ClusteredColumn3D:
                case ChartType.ClusteredBar3D:
                    plotArea = new YPlotArea();
                    series = new ClusteredBarSeries();
                    break;
                case ChartType.StackedColumn:
                case ChartType.StackedColumn100:
                case ChartType.StackedColumn3D:
                case ChartType.StackedColumn1003D:
                case ChartType.StackedBar:
                case ChartType.StackedBar100:
                case ChartType.StackedBar3D:
                case ChartType.StackedBar1003D:
                    plotArea = new YPlotArea();
                    series = new StackedBarSeries { Percent = IsPercent(type) };
                    break;
                case ChartType.Column3D:
                    plotArea = new YPlotArea();
                    series = new BarSeries();
                    break;
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.Line3D:
                    plotArea = new YPlotArea();
                    series = new LineSeries();
                    break;
                case ChartType.StackedLine:
                case ChartType.StackedLine100:
                case ChartType.StackedLineMarkers:
                case ChartType.StackedLine100Markers:
                    plotArea = new YPlotArea();
                    series = new StackedLineSeries { Percent = IsPercent(type) };
                    break;
                case ChartType.Area:
                case ChartType.Area3D:
                    plotArea = new YPlotArea();
                    series = new AreaSeries();
                    break;
                case ChartType.StackedArea:
                case ChartType.StackedArea100:
                case ChartType.StackedArea3D:
                case ChartType.StackedArea1003D:
                    plotArea = new YPlotArea();
                    series = new StackedAreaSeries { Percent = IsPercent(type) };
                    break;
                case ChartType.Pie:
                case ChartType.Pie3D:
                case ChartType.ExploredPie3D:
                case ChartType.Doughnut:
                case ChartType.ExploredDoughnut:
                    plotArea = new PiePlotArea();
                    series = new PieSeries();
                    break;
                case ChartType.Scatter:
                case ChartType.ScatterStraightLines:
                case ChartType.ScatterStraightLinesMarkers:
                    plotArea = new XYPlotArea();
                    series = new XYPointSeries();
                    break;
                case ChartType.Bubble:
                case ChartType.Bubble3D:
                    plotArea = new XYPlotArea();
                    series = new XYBubbleSeries();
                    break;
                case ChartType.Radar:
                case ChartType.RadarMarkers:
                case ChartType.FilledRadar:
                    plotArea = new RadarPlotArea();
                    series = new RadarLineSeries();
                    break;
                default:
                    model = null;
                    return;
            }
            if (type.ToString().EndsWith("3D", StringComparison.Ordinal))
                viewType = ChartViewType.ThreeDimensional;
            plotArea.Series.Add(series);
            model = new ChartModel();
            model.PlotAreas.Add(plotArea);
        }

        private static bool IsPercent(ChartType type)
        {
            string name = type.ToString();
            return name.Contains("100");
        }
    }
}
