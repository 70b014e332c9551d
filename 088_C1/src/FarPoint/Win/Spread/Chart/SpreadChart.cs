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
        public ISite Site { get; set; }

        public event EventHandler Disposed;

        /// <summary>Whether the chart is sited on a design surface.</summary>
        public bool DesignMode => Site != null && Site.DesignMode;

        public void Dispose()
        {
            Site?.Container?.Remove(this);
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A chart on a sheet: a shape of the sheet's drawing container holding its chart model, view
    /// type and the cells its data comes from. The grid draws it as it draws its shapes.
    /// </summary>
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

        public ChartViewType ViewType { get; set; }

        /// <summary>The chart's name on its sheet (the drawing object's name).</summary>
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

        /// <summary>Puts the chart on the sheet (null: on none); the chart keeps the site name of the last sheet it was on.</summary>
        public void SetSheetView(SheetView sheet)
        {
            Sheet = sheet;
            if (sheet?.Site != null)
                SheetName = sheet.Site.Name;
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
