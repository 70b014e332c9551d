/*
 * Adapts the chart API to one-based positions by wrapping a zero-based ICharts or IChart and
 * forwarding each call to it. ChartsBase1 subtracts one from integer positions on the way in, in
 * its indexers, Add, Copy and Move. ChartBase1 adds one to the Index it reports, so callers see 1
 * where the wrapped object holds 0. Name-, sheet- and string-based calls pass through unchanged.
 * Neither class keeps state beyond the wrapped reference, and many ChartBase1 members throw
 * NotSupportedException instead of forwarding.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// One-based view of a chart collection. Every member forwards to the wrapped collection, and
    /// only integer positions are changed on the way.
    /// </summary>
    internal sealed class ChartsBase1 : GrapeCity.Spreadsheet.Charts.ICharts
    {
        /// <summary>
        /// The zero-based collection that does all the work. It is set once in the constructor and
        /// never replaced.
        /// </summary>
        private GrapeCity.Spreadsheet.Charts.ICharts _charts;
        public ChartsBase1(GrapeCity.Spreadsheet.Charts.ICharts charts)
        {
            _charts = charts;
        }
        public int Count
        {
            get
            {
                return _charts.Count;
            }
        }
        /// <summary>
        /// Converts the one-based index to zero-based, so index 1 reads the wrapped collection's
        /// item 0. The chart is returned as the wrapped collection gives it, without a ChartBase1
        /// around it.
        /// </summary>
        public IChart this[int index]
        {
            get
            {
                return _charts[index - 1];
            }
        }
        public IChart this[string name]
        {
            get
            {
                return _charts[name];
            }
        }
        /// <summary>
        /// The integer list goes through Helper.CreateBase0Indexes before forwarding, while the
        /// string overload below forwards its names as they are.
        /// </summary>
        public ICharts this[params int[] indexes]
        {
            get
            {
                return _charts[Helper.CreateBase0Indexes(indexes)];
            }
        }
        public ICharts this[params string[] names]
        {
            get
            {
                return _charts[names];
            }
        }
        #region methods
        /// <summary>
        /// A call with no arguments binds here rather than to the overloads with optional
        /// parameters, because C# prefers the candidate that needs no defaulted arguments.
        /// </summary>
        public void Add()
        {
            _charts.Add();
        }
        public void Add(ISheet before = null, ISheet after = null, int count = 1)
        {
            _charts.Add(before, after, count);
        }
        public void Add(string before = null, string after = null, int count = 1)
        {
            _charts.Add(before, after, count);
        }
        /// <summary>
        /// Both positions are lowered by one, defaults included. before 3 forwards 2, and the
        /// default -1 forwards -2. count passes unchanged because it is a quantity, not a position.
        /// </summary>
        public void Add(int before = -1, int after = -1, int count = 1)
        {
            _charts.Add(before - 1, after - 1, count);
        }
        public void Copy(string before = null, string after = null)
        {
            _charts.Copy(before, after);
        }
        /// <summary>
        /// Same shift as the integer Add: before 1 reaches the wrapped Copy as 0, and an omitted -1
        /// arrives as -2.
        /// </summary>
        public void Copy(int before = -1, int after = -1)
        {
            _charts.Copy(before - 1, after - 1);
        }
        public void Move(string before = null, string after = null)
        {
            _charts.Move(before, after);
        }
        public void Move(int before = -1, int after = -1)
        {
            _charts.Move(before - 1, after - 1);
        }
        public bool Delete()
        {
            return _charts.Delete();
        }
        public void Select(bool replace = true)
        {
            _charts.Select(replace);
        }
        #endregion
    }
    /// <summary>
    /// One-based view of a single chart. Index, DepthPercent, Elevation, Shapes, Location, Protect
    /// and SetSourceData forward to the wrapped chart, and many formatting members throw
    /// NotSupportedException.
    /// </summary>
    internal sealed class ChartBase1 : GrapeCity.Spreadsheet.Charts.IChart
    {
        private GrapeCity.Spreadsheet.Charts.IChart _chart;
        public ChartBase1(GrapeCity.Spreadsheet.Charts.IChart chart)
        {
            _chart = chart;
        }
        #region properties
        public IAxes Axes
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The wrapped chart's zero-based index plus one, so a first chart at 0 reports 1.
        /// </summary>
        public int Index
        {
            get
            {
                return _chart.Index + 1;
            }
        }

        /// <summary>
        /// Builds a new ShapesBase1 over the wrapped chart's shapes on every read, so shape
        /// positions are one-based too.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShapes Shapes
        {
            get
            {
                return new ShapesBase1(_chart.Shapes);
            }
        }

        public ISeriesCollection Series
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This getter and setter throw NotSupportedException, as do many of the properties and
        /// methods that follow. Code reading them through this wrapper must expect that exception.
        /// </summary>
        public BarShape BarShape
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public IDataTable DataTable
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public ILegend Legend
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public void ClearToMatchStyle()
        {

        }

        public int ChartColor
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public BuiltInChartStyles ChartStyle
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public ChartType ChartType
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// DepthPercent and the Elevation property below forward both ways without any offset,
        /// because they are measures, not positions.
        /// </summary>
        public int DepthPercent
        {
            get
            {
                return _chart.DepthPercent;
            }
            set
            {
                _chart.DepthPercent = value;
            }
        }

        public int Elevation
        {
            get
            {
                return _chart.Elevation;
            }
            set
            {
                _chart.Elevation = value;
            }
        }

        public RowCol PlotBy
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public IChartArea ChartArea
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public bool PlotVisibleOnly
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool DisplayValueNotAvailableAsBlank
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public DisplayBlanksAs DisplayBlanksAs
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Explicit interface implementation: AutoScaling and the other members written as
        /// IChart.Member can be reached only through an IChart reference, not through a ChartBase1
        /// variable.
        /// </summary>
        bool GrapeCity.Spreadsheet.Charts.IChart.AutoScaling
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.HeightPercent
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool GrapeCity.Spreadsheet.Charts.IChart.RightAngleAxes
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.Perspective
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.Rotation
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.GapDepth
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion
        #region methods

        void GrapeCity.Spreadsheet.Charts.IChart.ShowAxis(AxisType axisType, AxisGroup axisGroup)
        {
            throw new System.NotSupportedException();
        }

        void GrapeCity.Spreadsheet.Charts.IChart.ShowDataTable()
        {
            throw new System.NotSupportedException();
        }

        void GrapeCity.Spreadsheet.Charts.IChart.ShowLegend()
        {
            throw new System.NotSupportedException();
        }

        void GrapeCity.Spreadsheet.Charts.IChart.ShowTitle()
        {
            throw new System.NotSupportedException();
        }
        #endregion

        IFloor GrapeCity.Spreadsheet.Charts.IChart.Floor
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        IWalls GrapeCity.Spreadsheet.Charts.IChart.Walls
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        IWalls GrapeCity.Spreadsheet.Charts.IChart.BackWall
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        IWalls GrapeCity.Spreadsheet.Charts.IChart.SideWall
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        IChartGroups GrapeCity.Spreadsheet.Charts.IChart.ChartGroups
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        IChartTitle GrapeCity.Spreadsheet.Charts.IChart.ChartTitle
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        GrapeCity.Spreadsheet.Charts.IPlotArea GrapeCity.Spreadsheet.Charts.IChart.PlotArea
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.CategoryLabelLevel
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int GrapeCity.Spreadsheet.Charts.IChart.SeriesNameLevel
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void ApplyDataLabels(DataLabelVisibilities visible, string separator)
        {
            throw new NotSupportedException();
        }

        public void ApplyLayout(int layout, ChartType chartType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwards the target location and name unchanged. No index is involved, so there is
        /// nothing to shift.
        /// </summary>
        public void Location(ChartLocation @where, string name)
        {
            _chart.Location(@where, name);
        }

        public bool Protect(ChartLocks locks, string password)
        {
            return _chart.Protect(locks, password);
        }

        /// <summary>
        /// The range passes through RangeBase1.Base1To0 before reaching the wrapped chart. The
        /// string and WorksheetReference overloads below forward their source untouched.
        /// </summary>
        public void SetSourceData(IRange source, RowCol? plotBy = null)
        {
            _chart.SetSourceData(RangeBase1.Base1To0(source), plotBy);
        }

        public void SetSourceData(string source, RowCol? plotBy = null)
        {
            _chart.SetSourceData(source, plotBy);
        }

        public void SetSourceData(WorksheetReference source, RowCol? plotBy = null)
        {
            _chart.SetSourceData(source, plotBy);
        }

        event System.ComponentModel.CancelEventHandler IChart.BeforeRightClick
        {
            add { }
            remove { }
        }

        event System.EventHandler<ChartElementSelectingEventArgs> IChart.ElementSelecting
        {
            add { }
            remove { }
        }

        event System.EventHandler<ChartElementSelectedEventArgs> IChart.ElementSelected
        {
            add { }
            remove { }
        }
    }
}
