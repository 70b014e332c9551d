using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A chart shape of the drawing layer; a component, so that a designer host sites and destroys
    /// the charts of the sheets it designs.
    /// </summary>
    public class ChartShape : PSShape, IComponent
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISite Site { get; set; }

        public event EventHandler Disposed;

        /// <summary>Whether the chart is sited on a design surface.</summary>
        public bool DesignMode => Site != null && Site.DesignMode;

        public void Dispose()
        {
            Site?.Container?.Remove(this);
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The chart's model (SpreadChart's).</summary>
        internal virtual ChartModel ChartModel => null;

        /// <summary>The series of the model that hold data: the plot areas' series, a clustered or stacked series by its inner series.</summary>
        public System.Collections.Generic.IEnumerable<Series> SeriesContainsData => SeriesWithData(ChartModel);

        internal static System.Collections.Generic.IEnumerable<Series> SeriesWithData(ChartModel model)
        {
            if (model == null)
                yield break;
            foreach (PlotArea plotArea in model.PlotAreas)
                foreach (Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries composite)
                        foreach (Series inner in composite.Series)
                            yield return inner;
                    else
                        yield return series;
                }
        }
    }

    /// <summary>
    /// A chart on a sheet: a shape of the sheet's drawing container holding its chart model, view
    /// type and the cells its data comes from. The grid draws it as it draws its shapes.
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public class SpreadChart : ChartShape
    {
        private Series lastModifiedSeries;

        /// <summary>Taken while designers disable or restore the commands that do not apply to a selected chart.</summary>
        public static readonly object SyncRoot = new object();

        public SpreadChart()
            : this(new ChartModel(), ChartViewType.View2D)
        {
        }

        public SpreadChart(ChartModel model, ChartViewType viewType)
        {
            Model = model;
            ViewType = viewType;
        }

        public ChartModel Model { get; set; }

        internal override ChartModel ChartModel => Model;

        public ChartViewType ViewType { get; set; }

        /// <summary>How the chart takes its cells (hidden rows and columns).</summary>
        public ChartDataSetting DataSetting { get; set; } = new ChartDataSetting();

        /// <summary>The chart's size on the sheet, in pixels.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size Size
        {
            get { return Bounds.Size; }
            set { Bounds = new Rectangle(Bounds.Location, value); }
        }

        /// <summary>Set while the chart is changed in several steps: OnChanged tells nothing until it is cleared.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IgnoreChanged { get; set; }

        /// <summary>Raised when the chart's model or data changed (OnChanged).</summary>
        public event EventHandler Changed;

        /// <summary>Tells of a change of the chart (none while IgnoreChanged is set) and shows it again.</summary>
        public void OnChanged()
        {
            if (IgnoreChanged)
                return;
            Changed?.Invoke(this, EventArgs.Empty);
            Refresh(true);
        }

        /// <summary>Whether a chart with no series takes its data's rows and columns as LastSwitchStatus says instead of by their shape.</summary>
        public bool ShouldUseLastSwitchStatus { get; set; }

        /// <summary>The series holding data at the index (SeriesContainsData's order), or null.</summary>
        public Series GetSeries(int index) => GetSeries(Model, index);

        public Series GetSeries(ChartModel model, int index) => index < 0 ? null : SeriesWithData(model).Skip(index).FirstOrDefault();

        /// <summary>The plot area holding the series, or the clustered or stacked series it is in; null when the model holds it nowhere.</summary>
        public object GetSeriesContainer(Series series) => GetSeriesContainer(Model, series);

        public object GetSeriesContainer(ChartModel model, Series series)
        {
            if (model == null)
                return null;
            foreach (PlotArea plotArea in model.PlotAreas)
            {
                if (plotArea.Series.Contains(series))
                    return plotArea;
                foreach (Series item in plotArea.Series)
                    if (item is ICompositeSeries composite && composite.Series.Contains(series))
                        return item;
            }
            return null;
        }

        /// <summary>
        /// Fills the chart from cells of the sheet: a series of the last modified series' kind for each row of the
        /// data (each column when the data is taller than wide and autoSwitch is set, or when the chart's rows and
        /// columns are switched), its values from the data's cells, its name from the same row (column) of the
        /// series name cells and its categories from the category cells. Null data clears the chart's plot areas.
        /// </summary>
        public void GenerateFromCellRanges(SheetView sheetView, Model.CellRange category, Model.CellRange seriesName, Model.CellRange data, bool autoSwitch)
        {
            if (sheetView == null)
                throw new ArgumentNullException(nameof(sheetView));
            Model.PlotAreas.Clear();
            if (data == null)
            {
                OnChanged();
                return;
            }
            bool byColumn = autoSwitch ? data.RowCount > data.ColumnCount : LastSwitchStatus;
            LastSwitchStatus = byColumn;
            Type seriesType = (LastModifiedSeries ?? new BarSeries()).GetType();
            var parser = new Model.Parser();
            bool r1c1 = false;
            Func<int, int, int, int, string> formula = (row, column, rowCount, columnCount)
                => parser.Unparse(new CalcEngine.ExternalRangeExpression(sheetView.Models.Data, row, column, rowCount, columnCount), 0, 0, r1c1);
            PlotArea plotArea = null;
            int count = byColumn ? data.ColumnCount : data.RowCount;
            for (int index = 0; index < count; index++)
            {
                Series series = (Series)Activator.CreateInstance(seriesType);
                if (plotArea == null)
                {
                    plotArea = PlotAreaFor(series);
                    Model.PlotAreas.Add(plotArea);
                }
                var values = byColumn ? formula(data.Row, data.Column + index, data.RowCount, 1) : formula(data.Row + index, data.Column, 1, data.ColumnCount);
                var field = new SeriesDataField(sheetView.RalraNo, "DataFieldValue", values, SegmentDataType.Double, DataSetting);
                SetDataSource(series, "Values", field);
                if (category != null)
                    SetDataSource(series, "CategoryNames", new SeriesDataField(sheetView.RalraNo, "DataFieldCategoryName",
                        formula(category.Row, category.Column, category.RowCount, category.ColumnCount), SegmentDataType.Category, DataSetting)
                        { DataOrientation = category.ColumnCount == 1 ? DataOrientation.Vertical : DataOrientation.Horizontal });
                if (seriesName != null)
                {
                    // the name cells lie along a row (a name a column) or down a column (a name a row)
                    series.SeriesNameDataSource = new SeriesDataField(sheetView.RalraNo, "DataFieldSeriesName",
                        seriesName.RowCount == 1 ? formula(seriesName.Row, seriesName.Column + index, 1, 1) : formula(seriesName.Row + index, seriesName.Column, 1, 1),
                        SegmentDataType.Text, DataSetting);
                    series.SeriesName = string.Join(" ", ((SeriesDataField)series.SeriesNameDataSource).Cast<object>());
                }
                else
                    series.SeriesName = "Series" + index;
                plotArea.Series.Add(series);
            }
            OnChanged();
        }

        private static void SetDataSource(Series series, string property, SeriesDataField field)
        {
            switch (series.GetType().GetProperty(property)?.GetValue(series))
            {
                case DoubleCollection values:
                    values.DataSource = field;
                    break;
                case StringCollection names:
                    names.DataSource = field;
                    break;
            }
        }

        private static PlotArea PlotAreaFor(Series series)
        {
            switch (series)
            {
                case PieSeries _: return new PiePlotArea();
                case XYSeries _: return new XYPlotArea();
                case XYZSeries _: return new XYZPlotArea();
                case PolarSeries _: return new PolarPlotArea();
                case RadarSeries _: return new RadarPlotArea();
                default: return new YPlotArea();
            }
        }

        /// <summary>The chart's name on its sheet (the drawing object's name).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ChartName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>The chart's name on the design surface (its site's name), kept when the site is renamed.</summary>
        public string DesignName { get; set; }

        /// <summary>The site name of the sheet the chart was put on: a designer gives the chart back to that sheet when the sheet returns (undo, paste).</summary>
        public string SheetName { get; set; }

        /// <summary>Set while the chart leaves one sheet for another, so that the designer does not destroy it as a chart of no sheet.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IgnoreDestroyInDesignMode { get; set; }

        /// <summary>The chart's rectangle on the sheet, in sheet pixels.</summary>
        public Rectangle Rectangle => Bounds;

        /// <summary>Whether the user is dragging or resizing the chart; the grid starts neither (it draws no charts), ChangingCancel ends them.</summary>
        public bool IsMoving { get; internal set; }

        public bool IsMovingStarted { get; internal set; }

        public bool IsResizing { get; internal set; }

        public bool IsResizingStarted { get; internal set; }

        /// <summary>Ends a drag or resize of the chart without applying it.</summary>
        public void ChangingCancel()
        {
            IsMoving = IsMovingStarted = IsResizing = IsResizingStarted = false;
        }

        /// <summary>The series whose kind new data takes: the one last set, else the model's first series, or null.</summary>
        public Series LastModifiedSeries
            => lastModifiedSeries ?? Model?.PlotAreas.SelectMany(plotArea => plotArea.Series).FirstOrDefault();

        public void SetLastModifiedSeries(Series series)
        {
            lastModifiedSeries = series;
        }

        private string dataFormula;

        /// <summary>
        /// The cells the chart's data comes from, as a reference formula (e.g. Sheet1!$A$1:$C$4); empty when none. Set on a chart
        /// that is on a sheet, the chart takes its series from those cells (GenerateFromCellRanges): a first row of texts names
        /// the series, a first column of texts gives the categories.
        /// </summary>
        public string DataFormula
        {
            get { return dataFormula; }
            set
            {
                dataFormula = value;
                if (Sheet == null || string.IsNullOrEmpty(value))
                    return;
                var range = new SeriesDataField(Sheet.RalraNo, "DataFormula", value).Segments.OfType<SheetCellRange>().FirstOrDefault();
                if (range == null)
                    return;
                SheetView sheet = range.SheetView;
                Func<int, int, bool> isText = (row, column) => sheet.GetValue(row, column) is string;
                bool names = range.RowCount > 1 && Enumerable.Range(range.Column + 1, Math.Max(range.ColumnCount - 1, 1)).Any(column => isText(range.Row, column));
                bool categories = range.ColumnCount > 1 && Enumerable.Range(range.Row + 1, Math.Max(range.RowCount - 1, 1)).Any(row => isText(row, range.Column));
                int top = names ? 1 : 0, left = categories ? 1 : 0;
                var data = new Model.CellRange(range.Row + top, range.Column + left, range.RowCount - top, range.ColumnCount - left);
                var headerRow = names ? new Model.CellRange(range.Row, range.Column + left, 1, range.ColumnCount - left) : null;
                var headerColumn = categories ? new Model.CellRange(range.Row + top, range.Column, range.RowCount - top, 1) : null;
                // a series a column (data taller than wide) is named by the header row; a series a row by the header column
                bool byColumn = data.RowCount > data.ColumnCount;
                GenerateFromCellRanges(sheet, byColumn ? headerColumn : headerRow, byColumn ? headerRow : headerColumn, data, true);
            }
        }

        /// <summary>Whether the series are taken from the data's columns instead of its rows (switched by SwitchRowColumn).</summary>
        public bool LastSwitchStatus { get; set; }

        /// <summary>Rows and columns can be switched when the model has a plot area whose series the data fills.</summary>
        public bool CanSwitchRowColumn => Model != null && Model.PlotAreas.Count > 0;

        /// <summary>The menu shown when the chart is right-clicked.</summary>
        public ContextMenuStrip ContextMenuStrip { get; set; }

        /// <summary>The part of the chart selected (a SeriesInfo for a series), or null for the whole chart.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject { get; set; }

        /// <summary>The sheet whose drawing container holds the chart; null before it is inserted.</summary>
        internal SheetView Sheet { get; set; }

        public SheetView GetSheetView()
        {
            return Sheet;
        }

        /// <summary>Puts the chart on the sheet (null: on none); the chart keeps the site name of the last sheet it was on.</summary>
        public void SetSheetView(SheetView sheet)
        {
            Sheet = sheet;
            if (sheet?.Site != null)
                SheetName = sheet.Site.Name;
        }

        /// <summary>
        /// Opens the chart designer (the form FarPoint.Win.Chart.Design.Designer, loaded by name from the loaded assemblies) on a copy
        /// of the model; OK gives the chart the edited model and view. Nothing is shown when no assembly holds the designer.
        /// </summary>
        public void ShowChartDesigner()
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType("FarPoint.Win.Chart.Design.Designer", false)).FirstOrDefault(t => t != null);
            if (type == null)
                return;
            using (Form designer = (Form)Activator.CreateInstance(type))
            {
                type.GetProperty("Model")?.SetValue(designer, Model?.Clone());
                type.GetProperty("ViewType")?.SetValue(designer, ViewType);
                if (designer.ShowDialog(Sheet?.Parent) != DialogResult.OK)
                    return;
                Model = (ChartModel)type.GetProperty("Model")?.GetValue(designer) ?? Model;
                ViewType = (ChartViewType?)type.GetProperty("ViewType")?.GetValue(designer) ?? ViewType;
                OnChanged();
            }
        }

        /// <summary>Shows the chart's current model and data again: the grid showing the chart repaints it.</summary>
        public void Refresh(bool reloadData)
        {
            Sheet?.Parent?.Invalidate();
        }
    }

    /// <summary>
    /// The charts of a sheet (SheetView.Charts): a chart added is put on the sheet and into its
    /// drawing container, a chart removed leaves both.
    /// </summary>
    public class SpreadChartCollection : Collection<SpreadChart>
    {
        internal SpreadChartCollection(SheetView owner)
        {
            Owner = owner;
        }

        public SheetView Owner { get; }

        /// <summary>Whether a chart of the name is on the sheet.</summary>
        public bool Contains(string name) => this.Any(chart => chart.Name == name);

        /// <summary>Takes the chart off the list only: it stays in the drawing container and keeps its sheet.</summary>
        public void RemoveInternal(SpreadChart chart)
        {
            Items.Remove(chart);
        }

        protected override void InsertItem(int index, SpreadChart chart)
        {
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            base.InsertItem(index, chart);
            chart.SetSheetView(Owner);
            if (!Owner.DrawingContainer.ContainedObjects.Contains(chart))
                Owner.DrawingContainer.ContainedObjects.Add(chart);
        }

        protected override void RemoveItem(int index)
        {
            Leave(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (SpreadChart chart in this)
                Leave(chart);
            base.ClearItems();
        }

        private void Leave(SpreadChart chart)
        {
            Owner.DrawingContainer.ContainedObjects.Remove(chart);
            if (chart.Sheet == Owner)
                chart.Sheet = null;
            Owner.Parent?.Invalidate();
        }
    }
}
