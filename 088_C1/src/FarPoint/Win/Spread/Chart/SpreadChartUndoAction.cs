using FarPoint.Win.Chart;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A change of a chart that can be taken back: its rows and columns switched, or its model
    /// replaced (the whole chart, or one series by the first series of a new model).
    /// </summary>
    public class SpreadChartUndoAction : UndoAction
    {
        /// <summary>The chart commands of the ribbon and the chart's menu.</summary>
        public enum ActionType
        {
            SwitchRowColumn,
            SelectData,
            ChangeChartType,
            MoveChart,
            Reset
        }

        private readonly SpreadChart chart;
        private readonly ActionType actionType;
        private readonly Series series;
        private readonly ChartModel model;
        private readonly ChartViewType viewType;
        private ChartModel oldModel;
        private ChartViewType oldViewType;
        private object oldSelectedObject;

        public SpreadChartUndoAction(SpreadChart chart, ActionType actionType)
        {
            this.chart = chart;
            this.actionType = actionType;
        }

        public SpreadChartUndoAction(SpreadChart chart, ChartModel model, ChartViewType viewType)
            : this(chart, null, model, viewType)
        {
        }

        /// <summary>Replaces <paramref name="series"/> of the chart by the first series of <paramref name="model"/>; the view type applies to the whole chart.</summary>
        public SpreadChartUndoAction(SpreadChart chart, Series series, ChartModel model, ChartViewType viewType)
        {
            this.chart = chart;
            this.actionType = ActionType.ChangeChartType;
            this.series = series;
            this.model = model;
            this.viewType = viewType;
        }

        public override void PerformAction(object sender)
        {
            if (chart == null)
                return;
            oldModel = chart.Model;
            oldViewType = chart.ViewType;
            oldSelectedObject = chart.SelectedObject;
            if (actionType == ActionType.SwitchRowColumn)
                chart.LastSwitchStatus = !chart.LastSwitchStatus;
            else if (model != null)
            {
                chart.Model = series == null ? model : ReplaceSeries(chart.Model, series, model.PlotAreas[0].Series[0]);
                chart.ViewType = viewType;
                chart.SelectedObject = null;
            }
            chart.Refresh(true);
        }

        public override bool Undo(object sender)
        {
            if (chart == null)
                return false;
            if (actionType == ActionType.SwitchRowColumn)
                chart.LastSwitchStatus = !chart.LastSwitchStatus;
            else if (model != null)
            {
                chart.Model = oldModel;
                chart.ViewType = oldViewType;
                chart.SelectedObject = oldSelectedObject;
            }
            chart.Refresh(true);
            return true;
        }

        /// <summary>A copy of the model's plot areas with <paramref name="oldSeries"/> (at the top or in a composite series) replaced by <paramref name="newSeries"/>.</summary>
        private static ChartModel ReplaceSeries(ChartModel source, Series oldSeries, Series newSeries)
        {
            ChartModel result = new ChartModel();
            if (source == null)
                return result;
            foreach (PlotArea plotArea in source.PlotAreas)
            {
                PlotArea copy = (PlotArea)System.Activator.CreateInstance(plotArea.GetType());
                foreach (Series s in plotArea.Series)
                {
                    if (s == oldSeries)
                        copy.Series.Add(newSeries);
                    else if (s is ICompositeSeries composite && composite.Series.Contains(oldSeries))
                    {
                        // The series leaves its stack or cluster: a copy of the composite keeps the others.
                        Series rest = (Series)System.Activator.CreateInstance(s.GetType());
                        foreach (System.ComponentModel.PropertyDescriptor property in System.ComponentModel.TypeDescriptor.GetProperties(s))
                        {
                            if (!property.IsReadOnly)
                                property.SetValue(rest, property.GetValue(s));
                        }
                        foreach (Series child in composite.Series)
                        {
                            if (child != oldSeries)
                                ((ICompositeSeries)rest).Series.Add(child);
                        }
                        copy.Series.Add(rest);
                        copy.Series.Add(newSeries);
                    }
                    else
                        copy.Series.Add(s);
                }
                result.PlotAreas.Add(copy);
            }
            return result;
        }
    }

    /// <summary>
    /// Inserting a chart: a new SpreadChart of the model over the sheet's selection (its data
    /// formula), put among the sheet's charts (and into its drawing container) and made the grid's active object.
    /// </summary>
    public class SpreadChartInsertUndoAction : UndoAction
    {
        private readonly SheetView sheet;
        private readonly ChartModel model;
        private readonly ChartViewType viewType;
        private readonly SpreadChartContextMenuStrip contextMenu;
        private SpreadChart chart;

        public SpreadChartInsertUndoAction(SheetView sheet, ChartModel model, ChartViewType viewType, SpreadChartContextMenuStrip contextMenu)
        {
            this.sheet = sheet;
            this.model = model;
            this.viewType = viewType;
            this.contextMenu = contextMenu;
        }

        public override void PerformAction(object sender)
        {
            if (sheet == null || model == null)
                return;
            chart = new SpreadChart(model, viewType);
            chart.DataFormula = DataFormulaOf(sheet);
            if (contextMenu != null)
            {
                chart.ContextMenuStrip = contextMenu;
                contextMenu.Attach(chart);
            }
            sheet.Charts.Add(chart);
            if (sheet.Parent != null)
                sheet.Parent.ActiveWindowlessObject = chart;
        }

        public override bool Undo(object sender)
        {
            if (chart == null)
                return false;
            sheet.Charts.Remove(chart);
            if (sheet.Parent != null && sheet.Parent.ActiveWindowlessObject == chart)
                sheet.Parent.ActiveWindowlessObject = null;
            return true;
        }

        /// <summary>The sheet's first selection as an absolute reference (Sheet1!$A$1:$C$4); empty with no selection.</summary>
        internal static string DataFormulaOf(SheetView sheet)
        {
            if (sheet.SelectionCount == 0)
                return string.Empty;
            var range = sheet.GetSelection(0);
            return sheet.SheetName + "!$" + SheetView.ColumnName(range.Column) + "$" + (range.Row + 1) + ":$"
                + SheetView.ColumnName(range.Column + range.ColumnCount - 1) + "$" + (range.Row + range.RowCount);
        }
    }
}
