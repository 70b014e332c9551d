/*
 * Builds and drives the grid of cells in a trellis chart, where each cell shows the plots for the
 * items found in both its row's data and its column's data. The cells view creates the cell matrix
 * and loads each cell's data. It then groups Cartesian plots by legend manager to generate legends
 * and initialises axis scales. After that it measures, lays out, renders and hit-tests the cells
 * row by row. Each cell owns a layout view that does its plotting and asks the trellis view for
 * data sources, axis sites and field sets. _update must run before measuring, because the size and
 * layout code index into the matrix it creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{

    /** @ignore */
    internal class _TrellisCellsView : _ScrollableView
    {
        /** @ignore */
        private _TrellisView ___parent;
        /** @ignore */
        private List<List<_TrellisCellView>> ___cellViews;

        public _TrellisCellsView(_TrellisView parent)
        {
            ___parent = parent;
        }

        public _TrellisView parent()
        {
            return ___parent;
        }

        public List<List<_TrellisCellView>> _cellViews()
        {
            return ___cellViews;
        }

        /// <summary>
        /// Sums the widths of the first row only, so it assumes every row has the same column
        /// widths and needs at least one row.
        /// </summary>
        public double _columnsWidth()
        {
            double width = 0;
            List<_TrellisCellView> row = this._cellViews()[0];
            for (int index = 0; index < row.Count; index++)
            {
                width += row[index]._rectangle().Width;
            }
            return width;
        }

        /// <summary>
        /// Adds the height of each row's first cell, assuming cells in a row share a height; every
        /// row needs at least one cell.
        /// </summary>
        public double _rowsHeight()
        {
            double height = 0;
            List<List<_TrellisCellView>> cellViews = this._cellViews();
            for (int index = 0; index < cellViews.Count; index++)
            {
                height += cellViews[index][0]._rectangle().Height;
            }
            return height;
        }

        override protected string _className()
        {
            return Utils.___Constant_Core_Trellis_Cells_ClassName;
        }

        /// <summary>
        /// Returns null only when the row entry itself is null; indexes outside the matrix are not
        /// checked.
        /// </summary>
        public _TrellisCellView _getCellView(int row, int column)
        {
            List<List<_TrellisCellView>> cellViews = this._cellViews();
            if (cellViews[row] != null)
            {
                return cellViews[row][column];
            }
            return null;
        }



        /// <summary>
        /// Rebuilds every cell from scratch, then makes three passes in order: load each cell's
        /// data, generate legends from the loaded plot data, and only then initialise axis scales.
        /// </summary>
        public void _update()
        {
            List<List<_TrellisCellView>> cellViews = this.___cellViews = this._createCellViews();

            for (int i = 0; i < cellViews.Count; i++)
            {
                for (int j = 0; j < cellViews[i].Count; j++)
                {
                    cellViews[i][j]._updatePlotsData();
                }
            }

            // These are parallel lists: plotDataList[k] holds the data of every Cartesian plot
            // whose legend manager is legendManagerList[k], so plots sharing a manager feed one
            // legend. For example, plots P1 and P2 share manager M and P3 uses N, which gives [M,
            // N] and [[P1, P2], [P3]].
            List<_PlotLegendManager> legendManagerList = new List<_PlotLegendManager>();
            List<List<_CartesianPlot>> plotDataList = new List<List<_CartesianPlot>>();
            List<_CartesianPlotView> plotViewList = new List<_CartesianPlotView>();

            for (int i = 0; i < cellViews.Count; i++)
            {
                for (int j = 0; j < cellViews[i].Count; j++)
                {
                    List<_PlotView> plotViews = cellViews[i][j]._plotViews();
                    for (int k = 0; k < plotViews.Count; k++)
                    {
                        _PlotView plotView = plotViews[k];
                        if (plotView is _CartesianPlotView)
                        {
                            _CartesianPlotView cartesianPlotView = (_CartesianPlotView)plotView;
                            _PlotLegendManager legendManager = plotView._legendManager();
                            // IndexOf finds a manager already seen; a new manager opens a new
                            // group at the same index in both lists.
                            int index = legendManagerList.IndexOf(legendManager);
                            if (index >= 0)
                            {
                                plotDataList[index].Add(cartesianPlotView.Data());
                            }
                            else
                            {
                                legendManagerList.Add(legendManager);
                                List<_CartesianPlot> plotArray1 = new List<_CartesianPlot>();
                                plotArray1.Add(cartesianPlotView.Data());
                                plotDataList.Add(plotArray1);
                            }
                            plotViewList.Add(cartesianPlotView);
                        }
                    }
                }
            }
            // Each group's legend is generated against the plot area's legend manager, reached
            // through the trellis view's parent.
            _PlotAreaLegendManager plotAreaLegendManager = this.parent().parent._legendManager();
            for (int k = 0; k < legendManagerList.Count; k++)
            {
                _PlotLegendManager legendManager = legendManagerList[k];
                _CartesianLegendGenerator legendGenerator = new _CartesianLegendGenerator(legendManager, plotAreaLegendManager);
                legendGenerator.Generate(plotDataList[k]);
            }

            // Axis scales are initialised for all collected Cartesian plot views only after every
            // legend has been generated.
            for (int i = 0; i < plotViewList.Count; i++)
            {
                plotViewList[i]._initAxisScale();
            }
        }

        override protected SizeF _measureInnerContent(IRender engine, SizeF suggestedSize)
        {
            return this._measureInnerContent(engine, new RectangleF(new PointF(), suggestedSize));
        }

        /// <summary>
        /// Splits the offered rectangle into equal cells with minimum sizes and measures every cell
        /// at that size. It reports the full rectangle as its own size; the real content extent
        /// comes from _getLogicSize.
        /// </summary>
        protected SizeF _measureInnerContent(IRender engine, RectangleF rectangle)
        {
            List<List<_TrellisCellView>> cellViews = this._cellViews();
            int num_row = cellViews.Count;
            int num_column = cellViews[0].Count;
            // Cell width is an even share of the width but at least 200: 1000 wide over 4 columns
            // gives 250, while 600 over 4 gives 200 instead of 150.
            float cellWidth = Math.Max(200, (rectangle.Width / num_column));
            double axis_x_position_near = 0;
            // Tracks the largest measured extent of the near-side and far-side column axes over
            // all columns; axes at other positions are ignored.
            double axis_x_position_far = 0;
            for (int i = 0; i < num_column; i++)
            {
                List<_LineAxis> axes = this.___parent._getColumnView(i)._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    double axis_width = axes[j].Measure(engine, cellWidth);
                    if (axes[j].position == AxisPosition.Near)
                    {
                        axis_x_position_near = Math.Max(axis_x_position_near, axis_width);
                    }
                    else if (axes[j].position == AxisPosition.Far)
                    {
                        axis_x_position_far = Math.Max(axis_x_position_far, axis_width);
                    }
                }
            }

            // The height left after the largest near and far axis extents is shared among rows,
            // with a floor of 150: 600 high, near 40, far 0 and 3 rows gives (600 - 40) / 3 =
            // 186.67.
            float cellHeight = (float)Math.Max(150, (rectangle.Height - axis_x_position_near - axis_x_position_far) / num_row);

            for (int i = 0; i < cellViews.Count; i++)
            {
                List<_TrellisCellView> row = cellViews[i];
                for (int j = 0; j < row.Count; j++)
                {
                    // Each cell stores this size in _measureSize, which _layoutInnerContent reads
                    // back.
                    row[j]._measure(engine, new SizeF(cellWidth, cellHeight));
                }
            }
            return new SizeF(rectangle.Width, rectangle.Height);
        }


        /// <summary>
        /// Places cells from the top-left corner: x resets for each row and advances by each
        /// laid-out cell's width, and y advances by the height of the row's first cell.
        /// </summary>
        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            float x = rectangle.Left;
            float y = rectangle.Top;
            List<List<_TrellisCellView>> cellViews = this._cellViews();

            for (int i = 0; i < cellViews.Count; i++)
            {
                List<_TrellisCellView> cellRow = cellViews[i];
                x = rectangle.Left;
                for (int j = 0; j < cellRow.Count; j++)
                {
                    _TrellisCellView cellView = cellRow[j];
                    SizeF cellSize = cellView._measureSize;
                    cellView._layout(engine, new RectangleF(x, y, cellSize.Width, cellSize.Height));
                    x += cellView._rectangle().Width;
                }
                y += cellRow[0]._rectangle().Height;
            }
        }

        /// <summary>
        /// The scrollable extent is the sum of the cell sizes, which can exceed the view when the
        /// 200 and 150 minimums apply.
        /// </summary>
        override protected SizeF _getLogicSize()
        {
            return new SizeF((float)this._columnsWidth(), (float)this._rowsHeight());
        }

        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            List<List<_TrellisCellView>> cellViews = this._cellViews();
            for (int i = 0; i < cellViews.Count; i++)
            {
                List<_TrellisCellView> cellRow = cellViews[i];
                for (int j = 0; j < cellRow.Count; j++)
                {
                    cellRow[j]._render(context);
                }
            }
        }

        /// <summary>
        /// Row and column counts come from the trellis view. Each cell receives the column's items
        /// that also appear in the row's items, kept in the column's order. For example, row items
        /// [a, b, c] and column items [b, c, d] give cell items [b, c].
        /// </summary>
        private List<List<_TrellisCellView>> _createCellViews()
        {
            List<List<_TrellisCellView>> cellViews = new List<List<_TrellisCellView>>();
            _TrellisView trellis = this.___parent;
            double num_rows = trellis._rowCount();
            double num_columns = trellis._columnCount();
            for (int row = 0; row < num_rows; row++)
            {
                List<object> rowItems = trellis._getRowData(row)._items();
                List<_TrellisCellView> cellRow = new List<_TrellisCellView>();
                for (int column = 0; column < num_columns; column++)
                {
                    List<object> cellItems = trellis._getColumnData(column)._items().Where(item => rowItems.IndexOf(item) >= 0).ToList();
                    cellRow.Add(new _TrellisCellView(this, new _TrellisCellData(row, column, cellItems)));
                }
                cellViews.Add(cellRow);
            }
            return cellViews;
        }

        /// <summary>
        /// Hit testing is only attempted inside this view's rectangle; cells are tried in row-major
        /// order and the first non-null result wins.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            
            if (mEvent.contains(this._rectangle()))
            {
                foreach (List<_TrellisCellView> rowView in this._cellViews())
                {
                    foreach (_TrellisCellView cellView in rowView)
                    {
                        HitTestEventArgs e = cellView.onHitted(mEvent);
                        if (e != null)
                        {
                            return e;
                        }
                    }
                }
            }
            return null;
        }
    }

    /** @ignore */
    internal class _TrellisCellView : _RectangleView, ITrellisCellModel, IModel
    {

        /** @ignore */
        private _TrellisCellsView ___cellsView;
        /** @ignore */
        private _TrellisCellData ___dataModel;
        /** @ignore */
        private _TrellisCellLayoutView ___layoutView;

        /// <summary>
        /// Size recorded during measuring, which the cells view then uses as this cell's size at
        /// layout.
        /// </summary>
        public SizeF _measureSize;


        /// <summary>
        /// ___cellsView must be assigned before the layout view is created, because _trellisView()
        /// reaches the trellis through it to get the plot options.
        /// </summary>
        public _TrellisCellView(_TrellisCellsView parent, _TrellisCellData dataModel)
        {
            ___cellsView = parent;
            ___dataModel = dataModel;
            ___layoutView = new _TrellisCellLayoutView(this, _trellisView()._plotOptions());
        }

        public ElementType type { get { return ElementType.TrellisCell; } }

        ITrellisModel ITrellisCellModel.parent { get { return this.parent as ITrellisModel; } }

        public IModel parent
        {
            get { return this._trellisView(); }
        }

        /// <summary>
        /// Row and column are stored as doubles in the data model and truncated to int here.
        /// </summary>
        public int rowIndex { get { return (int)this.___dataModel._row(); } }

        public int columnIndex { get { return (int)this.___dataModel._column(); } }

        /// <summary>
        /// Projects each plot view's data to IPlotModel, building a new list on every read.
        /// </summary>
        public List<IPlotModel> plots
        {
            get
            {
                return this._plotViews().Select(plot => (IPlotModel)plot._data()).ToList();
            }
        }

        public List<object> items
        {
            get
            {
                return this.___dataModel._items();
            }
        }

        public _TrellisCellsView _cellsView()
        {
            return ___cellsView;
        }

        public _TrellisView _trellisView()
        {
            return ___cellsView.parent();
        }

        public _DvView _dvView()
        {
            return this._plotAreaView()._dvView();
        }

        public _PlotAreaView _plotAreaView()
        {
            return this._trellisView().parent;
        }

        public _PlotAreaOption _option()
        {
            return this._trellisView().parent._option();
        }

        public _PlotAreaLegendManager _legendManager()
        {
            return this._plotAreaView()._legendManager();
        }

        public List<_PlotView> _plotViews()
        {
            return this.___layoutView._plotViews();
        }

        /// <summary>
        /// Appends row and column to the class name; for example, row 1 and column 2 give the
        /// constant followed by -1-2.
        /// </summary>
        override protected string _className()
        {
            return Utils.___Constant_Core_Trellis_Cell_ClassName + "-" + rowIndex + "-" + columnIndex;
        }

        /// <summary>
        /// The X site is built from the column's items, or the row's items when the plot swaps
        /// axes, rather than from this cell's own items. As a result, every cell in that column or
        /// row passes the same items.
        /// </summary>
        public ISiteModel _getXSite(_CartesianPlot plotData)
        {
            List<object> items;
            if (plotData._option().config.swapAxes)
            {
                items = this._trellisView()._getRowData(this.rowIndex)._items();
            }
            else
            {
                items = this._trellisView()._getColumnData(this.columnIndex)._items();
            }
            return plotData._createXSite(items, 0);
        }

        /// <summary>
        /// Finds this cell's plot view for the option, then gathers series from every Cartesian
        /// plot view of the trellis view with the same coordinate system type and Y-axis position.
        /// The Y site therefore covers all plots sharing that axis; series are converted with as,
        /// and showNulls comes from the plot's config.
        /// </summary>
        public ISiteModel _getYSite(_CartesianPlot plotData)
        {
            List<ICartesianSeriesModel> seriesModels = new List<ICartesianSeriesModel>();
            _PlotView plotView = this._getPlotView(plotData._option());
            string type = plotView._coordinateSystemType();
            _BaseAxisView yAxis = ((_CartesianPlotView)plotView)._getAxisY();
            List<_PlotView> plots = this.___cellsView.parent()._plotViews();
            for (int i = 0; i < plots.Count; i++)
            {
                _PlotView plot = plots[i];
                if (plot is _CartesianPlotView && plot._coordinateSystemType() == type 
                    && (plot as _CartesianPlotView)._getAxisY().position == yAxis.position)
                {
                    seriesModels.AddRange((plot as _CartesianPlotView).Data().seriesList);
                }
            }
            return plotData._createYSite(seriesModels.Select(p => p as _CartesianSeries).ToList(), plotData._option().config.showNulls);
        }

        /// <summary>
        /// The legend manager is looked up on the trellis view by the plot's data rather than held
        /// by the cell.
        /// </summary>
        public _PlotLegendManager _getPlotLegendManager(_PlotView plotView)
        {
            return this._trellisView()._getPlotLegendManager(plotView._data());
        }

        /// <summary>
        /// Category fields follow the same row-or-column choice as _getXSite.
        /// </summary>
        public Dictionary<string, _FieldInfo> _getCategoryFields(_CartesianPlot plotData)
        {
            if (plotData._option().config.swapAxes)
            {
                return this._trellisView()._getRowView(this.rowIndex)._dataSource()._fields();
            }
            return this._trellisView()._getColumnView(this.columnIndex)._dataSource()._fields();
        }

        /// <summary>
        /// Detail, color, size and shape fields all come from the trellis view's whole data source,
        /// not from a per-cell one.
        /// </summary>
        public Dictionary<string, _FieldInfo> _getDetailFields()
        {
            return this._trellisView()._dataSource()._fields();
        }

        public Dictionary<string, _FieldInfo> _getColorFields()
        {
            return this._trellisView()._dataSource()._fields();
        }

        public Dictionary<string, _FieldInfo> _getSizeFields()
        {
            return this._trellisView()._dataSource()._fields();
        }

        public Dictionary<string, _FieldInfo> _getShapeFields()
        {
            return this._trellisView()._dataSource()._fields();
        }

        override protected SizeF _measureInnerContent(IRender engine, SizeF suggestedSize)
        {
            return this._measureInnerContent(engine, new RectangleF(new PointF(), suggestedSize));
        }

        /// <summary>
        /// The cell takes exactly the size offered and records it for the cells view's layout pass.
        /// </summary>
        protected SizeF _measureInnerContent(IRender engine, RectangleF rectangle)
        {
            SizeF resultSize = new SizeF(rectangle.Width, rectangle.Height);
            _measureSize = resultSize;
            return resultSize;
        }

        /// <summary>
        /// Layout and rendering are both handed to the cell's own layout view.
        /// </summary>
        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            this.___layoutView._layout(engine, rectangle);
        }

        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            this.___layoutView._render(context);
        }


        /// <summary>
        /// Collects a plot view for each option pair that the plugin lookup produces, and records
        /// each distinct coordinate system type once.
        /// </summary>
        private List<tPlotviewAxisOptions> _createPlots1(tPlotoptionAxisoptions[] plotOptions)
        {
            List<tPlotviewAxisOptions> plots = new List<tPlotviewAxisOptions>();
            List<string> coordinateSystemTypes = new List<string>();
            foreach (tPlotoptionAxisoptions plotOption in plotOptions)
            {
                tPlotviewAxisOptions plot = this._createPlotView(plotOption.plotOption, plotOption.axisOptions, coordinateSystemTypes);
                if (plot != null)
                {
                    plots.Add(plot);
                    if (core.Utils.find(coordinateSystemTypes, delegate(string item) { return item == plot.plotView._coordinateSystemType(); }) == null)
                    {
                        coordinateSystemTypes.Add(plot.plotView._coordinateSystemType());
                    }
                }
            }
            return plots;
        }

        /// <summary>
        /// Asks the plugin registry for a plot view of the option's type, bound to the trellis
        /// view; it returns null when none is produced, and _createPlots1 drops such entries.
        /// </summary>
        private tPlotviewAxisOptions _createPlotView(_PlotOption option, List<_AxisOption> axisOptions, List<string> coordinateSystemTypes)
        {
            _PlotView plot = plugins._Plugins._plot(option.type,_trellisView(), option);
            if (plot != null)
            {
                return new tPlotviewAxisOptions() { plotView = plot, axisOptions = axisOptions };
            }
            return null;
        }

        /// <summary>
        /// Matches on the option reference and returns null when no plot view of this cell uses it.
        /// </summary>
        private _PlotView _getPlotView(IPlotOption plotOption)
        {
            List<_PlotView> plotViews = this._plotViews();
            for (int i = 0; i < plotViews.Count; i++)
            {
                _PlotView plotView = plotViews[i];
                if (plotView._option() == plotOption)
                {
                    return plotView;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a data source limited to this cell's items through the trellis view and loads it
        /// into the layout view; _update calls this before it reads plot data for legends.
        /// </summary>
        public void _updatePlotsData()
        {
            _DataSource dataSource = this._trellisView()._createDataSource(this.items);
            this.___layoutView._loadData(dataSource);
        }

        /// <summary>
        /// A hit inside the cell goes to the layout view first. If nothing there claims it, the
        /// cell itself is reported as a TrellisCell element at the event point.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(this._rectangle()))
            {
                HitTestEventArgs e = this.___layoutView.onHitted(mEvent);
                if (e != null)
                {
                    return e;
                }
                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this,
                    null,
                    this,
                    new List<ElementType>() { ElementType.TrellisCell },
                    null,
                    null
                );

            }
            return null;
        }
    }

    /** @ignore */
    internal class _TrellisCellData
    {

        /** @ignore */
        private double ___row;
        /** @ignore */
        private double ___column;
        /** @ignore */
        private List<object> ___items;

        /// <summary>
        /// Holds a cell's grid position and item list; row and column are kept as doubles and read
        /// back as ints by _TrellisCellView.
        /// </summary>
        public _TrellisCellData(double row, double column, List<object> items)
        {
            this.___row = row;
            this.___column = column;
            this.___items = items;
        }


        public double _row()
        {
            return ___row;
        }

        public double _column()
        {
            return ___column;
        }

        public List<object> _items()
        {
            return ___items;
        }

    }
}
