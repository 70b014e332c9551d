using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A chart on a sheet: a shape of the sheet's drawing container holding its chart model, view
    /// type and the cells its data comes from. The grid draws it as it draws its shapes.
    /// </summary>
    public class SpreadChart : PSShape
    {
        public SpreadChart()
        {
        }

        public SpreadChart(ChartModel model, ChartViewType viewType)
        {
            Model = model;
            ViewType = viewType;
        }

        public ChartModel Model { get; set; }

        public ChartViewType ViewType { get; set; }

        /// <summary>The cells the chart's data comes from, as a reference formula (e.g. Sheet1!$A$1:$C$4); empty when none.</summary>
        public string DataFormula { get; set; }

        /// <summary>Whether the series are taken from the data's columns instead of its rows (switched by SwitchRowColumn).</summary>
        public bool LastSwitchStatus { get; set; }

        /// <summary>Rows and columns can be switched when the model has a plot area whose series the data fills.</summary>
        public bool CanSwitchRowColumn => Model != null && Model.PlotAreas.Count > 0;

        /// <summary>The menu shown when the chart is right-clicked.</summary>
        public ContextMenuStrip ContextMenuStrip { get; set; }

        /// <summary>The part of the chart selected (a SeriesInfo for a series), or null for the whole chart.</summary>
        public object SelectedObject { get; set; }

        /// <summary>The sheet whose drawing container holds the chart; null before it is inserted.</summary>
        internal SheetView Sheet { get; set; }

        public SheetView GetSheetView()
        {
            return Sheet;
        }

        /// <summary>Shows the chart's current model and data again: the grid showing the chart repaints it.</summary>
        public void Refresh(bool reloadData)
        {
            Sheet?.Parent?.Invalidate();
        }
    }
}
