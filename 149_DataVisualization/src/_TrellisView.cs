/*
 * Lays out a plot area as a trellis: a grid of cells, each holding its own plot views, with row
 * headers, column headers and a corner piece. The constructor pairs each plot option with its axis
 * options and creates the corner, rows, columns and cells subviews. _loadData builds the trellis
 * data model from the source items and the parsed layout definition, then updates rows, columns
 * and cells. Layout measures the rows first, gives the columns the width the row headers and axes
 * leave free, measures the cells, then positions all four parts. Rendering creates or updates a
 * scrollbar before drawing inside a named group.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.options;
using DataVisualization.models;
using DataVisualization.plugins;

namespace DataVisualization
{
    internal class _TrellisView : _LayoutView, ITrellisModel
    {
        private _TrellisData ___dataModel;
        private _DataSource ___dataSource;

        private _TrellisCornerView ___cornerView;
        private _TrellisRowsView ___rowsView;
        private _TrellisColumnsView ___columnsView;
        private _TrellisCellsView ___cellsView;
        private _DvScrollbar ___scrollbar;

        /// <summary>
        /// Holds one manager per plot option, shared by all cells that show that plot.
        /// </summary>
        private List<_PlotLegendManager> ___plotLegendManagers = new List<_PlotLegendManager>();
        private List<tPlotoptionAxisoptions> ___plotOptionWithAxisOptions;

        public _TrellisView(_PlotAreaView plotAreaView, _LayoutEncodingOption option, List<_PlotOption> plotOptions) : base(plotAreaView, option, plotOptions)
        {
            // The axis options come from the owning plot area's option, not from the trellis
            // option.
            ___plotOptionWithAxisOptions = _matchAxisOptionToPlotOptions(plotOptions, _plotAreaView()._option().axes);

            ___cornerView = _createCornerView();
            ___rowsView = _createRowsView();
            ___columnsView = _createColumnsView();
            ___cellsView = _createCellsView();
        }

        public ElementType type => ElementType.Trellis;

        IModel IModel.parent => parent;
        IPlotAreaModel ITrellisModel.parent => parent;

        public _PlotAreaView parent => _plotAreaView();
        /// <summary>
        /// Each model property builds new lists on access by casting the views held in the
        /// subviews.
        /// </summary>
        public List<List<ITrellisColumnHeaderModel>> columnHeaders => ___columnsView._headerCellViews().Select(i => i.Select(j => (ITrellisColumnHeaderModel)j).ToList()).ToList();
        public List<List<ITrellisRowHeaderModel>> rowHeaders => ___rowsView._headerCellViews().Select(i => i.Select(j => (ITrellisRowHeaderModel)j).ToList()).ToList();
        public List<ITrellisColumnModel> columns => ___columnsView._columnViews().Select(i => (ITrellisColumnModel)i).ToList();
        public List<ITrellisRowModel> rows => ___rowsView._rowViews().Select(i => (ITrellisRowModel)i).ToList();
        public List<List<ITrellisCellModel>> cells => _getCellViews().Select(i => i.Select(j => (ITrellisCellModel)j).ToList()).ToList();

        public List<tPlotoptionAxisoptions> _plotOptionWithAxisOptions()
        {
            return ___plotOptionWithAxisOptions;
        }

        public _DataSource _dataSource()
        {
            return ___dataSource;
        }

        /// <summary>
        /// Takes the trellis configuration from the first plot option only, so there must be at
        /// least one plot option.
        /// </summary>
        public _PlotConfigTrellisOption _config()
        {
            return _plotOptions()[0].config.trellis;
        }

        public _TrellisData _dataModel()
        {
            return ___dataModel;
        }

        /// <summary>
        /// The rows and columns subviews supply their counts as doubles.
        /// </summary>
        public double _rowCount()
        {
            return ___rowsView._rowCount();
        }

        public _TrellisRowView _getRowView(int row)
        {
            return ___rowsView._getRowView(row);
        }

        public _TrellisNode _getRowData(int row)
        {
            return ___rowsView._getRowData(row);
        }

        public double _columnCount()
        {
            return ___columnsView._columnCount();
        }

        public _TrellisColumnView _getColumnView(int column)
        {
            return ___columnsView._getColumnView(column);
        }

        public _TrellisNode _getColumnData(int column)
        {
            return ___columnsView._getColumnData(column);
        }

        public List<List<_TrellisCellView>> _getCellViews()
        {
            return ___cellsView._cellViews();
        }

        public _TrellisCellView _getCellView(int row, int column)
        {
            return ___cellsView._getCellView(row, column);
        }

        /// <summary>
        /// Flattens the cells row by row, so a 2 by 2 grid yields the plots of cells [0,0], [0,1],
        /// [1,0], [1,1].
        /// </summary>
        public override List<_PlotView> _plotViews()
        {
            var list = new List<_PlotView>();
            var cellViews = _getCellViews();
            for (int i = 0; i < cellViews.Count; i++)
            {
                for (int j = 0; j < cellViews[i].Count; j++)
                {
                    list.AddRange(cellViews[i][j]._plotViews());
                }
            }
            return list;
        }

        public List<_AxisOption> _getPlotAxisOptions(_PlotOption plotOption)
        {
            var plotOptionAxisoptions = _plotOptionWithAxisOptions();
            for (int i = 0; i < plotOptionAxisoptions.Count; i++)
            {
                // Matches by reference, so only the same plot option object counts; when nothing
                // matches, an empty list is returned.
                if (plotOptionAxisoptions[i].plotOption == plotOption)
                {
                    return plotOptionAxisoptions[i].axisOptions;
                }
            }

            return new List<_AxisOption>();
        }

        public string _getPlotCoordinateSystemType(_PlotOption plotOption)
        {
            // Creates a plot view through the plugin registry just to ask for its coordinate
            // system; returns an empty string when no view is created.
            var plotView = _Plugins._plot(plotOption.type, this, plotOption);
            if (plotView != null)
            {
                return plotView._coordinateSystemType();
            }
            return string.Empty;
        }

        public _PlotLegendManager _getPlotLegendManager(_PlotData plotData)
        {
            _PlotLegendManager manager = null;
            var plotLegendManagers = ___plotLegendManagers;
            for (int i = 0; i < plotLegendManagers.Count; i++)
            {
                // Looks up the manager by the plot data's option reference, so a later cell with
                // the same option reuses the manager made for the first one.
                if (plotLegendManagers[i]._plotView()._data()._option() == plotData._option())
                {
                    manager = plotLegendManagers[i];
                    break;
                }
            }

            if (manager == null)
            {
                manager = new _PlotLegendManager(plotData._plotView());
                plotLegendManagers.Add(manager);
            }

            return manager;
        }

        public _DataSource _createDataSource(List<object> items)
        {
            // Copies the option and transform settings of the loaded source onto new items, so
            // _loadData has to run before this.
            return new _DataSource(items, _dataSource()._option(), _dataSource()._transformOptions());
        }

        public override void _loadData(_DataSource dataSource)
        {
            ___dataSource = dataSource;
            // The layout definition is parsed against the fields of the new source, so row and
            // column grouping follows the loaded data.
            ___dataModel = _TrellisData._create(dataSource._items(), _TrellisLayoutDefinition._parse(_option(), dataSource._fields()));
            _update();
        }

        private void _update()
        {
            // Rows and columns are updated before cells.
            ___rowsView._update();
            ___columnsView._update();
            ___cellsView._update();
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
            _rectangle(rectangle);

            // Initializes the axis scale of every cartesian plot in every cell before anything is
            // measured in this pass.
            foreach (var plotView in _plotViews())
            {
                var cartesianPlotView = plotView as _CartesianPlotView;
                if (cartesianPlotView != null)
                {
                    cartesianPlotView._initAxisScale();
                }
            }

            engine.beginTransform();

            ___cornerView._measure(engine, rectangle);
            ___rowsView._measure(engine, new SizeF(rectangle.Width, rectangle.Height));

            // The row header width and both row axis widths are read after the rows are measured.
            var rowHeaderWidth = ___rowsView._headerWidth();
            var axisWidthNear = ___rowsView._axisNearWidth();
            var axisWidthFar = ___rowsView._axisFarWidth();
            // Columns get the width that the row headers and row axes leave free: an 800 wide area
            // with a 100 header and 40 and 20 axes gives 640.
            var rectangle1 = new RectangleF(0, 0, (float)(rectangle.Width - rowHeaderWidth - axisWidthNear - axisWidthFar), rectangle.Height);
            ___columnsView._measure(engine, new SizeF(rectangle1.Width, rectangle1.Height));

            var columnHeaderHeight = ___columnsView._headerHeight();
            // Cells are measured in that width and in the height left under the column headers.
            var rectangle2 = new RectangleF(0, 0, rectangle1.Width, (float)(rectangle1.Height - columnHeaderHeight));
            ___cellsView._measure(engine, new SizeF(rectangle2.Width, rectangle2.Height));

            var axisHeightNear = ___columnsView._axisNearHeight();
            var axisHeightFar = ___columnsView._axisFarHeight();
            // The cell area starts right of the row header and near axis, and below the column
            // header and far axis, and is reduced by all axes on both sides.
            rectangle2 = new RectangleF((float)(rectangle.Left + rowHeaderWidth + axisWidthNear), (float)(rectangle.Top + columnHeaderHeight + axisHeightFar), (float)(rectangle.Width - rowHeaderWidth - axisWidthNear - axisWidthFar), (float)(rectangle.Height - columnHeaderHeight - axisHeightFar - axisHeightNear));

            // The corner fills the top-left block where the row header column and column header
            // row meet.
            ___cornerView._layout(engine, new RectangleF(rectangle.Left, rectangle.Top, (float)(rowHeaderWidth + axisWidthNear), (float)(columnHeaderHeight + axisHeightFar)));
            // Columns take the cell area's horizontal span but the full height, so their headers
            // and axes sit above and below the cells.
            ___columnsView._layout(engine, new RectangleF(rectangle2.Left, rectangle.Top, rectangle2.Width, rectangle.Height));
            // Rows take the cell area's vertical span but the full width, so their headers and
            // axes sit beside the cells.
            ___rowsView._layout(engine, new RectangleF(rectangle.Left, (float)(rectangle.Top + columnHeaderHeight + axisHeightFar), rectangle.Width, rectangle2.Height));
            ___cellsView._layout(engine, rectangle2);

            engine.restoreTransform();
        }

        protected override void _renderContent(_RenderContext context)
        {
            var engine = context._render();

            // Sized from the cell rectangle and content size set by the latest layout.
            _addScrollbar(engine);

            engine.startGroup(Utils.___Constant_Core_Trellis_ClassName, "", false);
            engine.beginTransform();

            // trellis
            ___cornerView._render(context);
            ___rowsView._render(context);
            ___columnsView._render(context);
            ___cellsView._render(context);

            engine.restoreTransform();
            engine.endGroup();
        }

        private void _addScrollbar(IRender engine)
        {
            var dvView = parent._dvView();
            var cellsView = ___cellsView;
            var columnsView = ___columnsView;
            var rowsView = ___rowsView;
            // Later renders only update the existing scrollbar with the new cell rectangle and
            // content size; the first render registers the three views with the control-wide
            // manager and creates the scrollbar.
            if (___scrollbar != null)
            {
                ___scrollbar.update(new tContainerrectContentsizeTrackxoffset
                {
                    containerRect = cellsView._rectangle(),
                    contentSize = new SizeF((float)columnsView._columnsWidth(), (float)rowsView._rowsHeight()),
                    trackXOffset = columnsView._axisNearHeight()
                });
            }
            else
            {
                dvView._scrollableViewManager()._addViews(new List<_ScrollableView>
                {
                    columnsView,
                    rowsView,
                    cellsView
                });
                ___scrollbar = new _DvScrollbar(dvView, new tHostOptionXscrollviewsYscrollviewsXYscrollviews
                {
                    host = "",
                    option = new tContainerrectContentsizeTrackxoffset
                    {
                        containerRect = cellsView._rectangle(),
                        contentSize = new SizeF((float)columnsView._columnsWidth(), (float)rowsView._rowsHeight()),
                        trackXOffset = columnsView._axisNearHeight()
                    },
                    xScrollViews = new List<_ScrollableView> { columnsView },
                    yScrollViews = new List<_ScrollableView> { rowsView },
                    xyScrollViews = new List<_ScrollableView> { cellsView }
                });
            }
        }

        private _TrellisCornerView _createCornerView()
        {
            return new _TrellisCornerView(this);
        }

        private _TrellisRowsView _createRowsView()
        {
            return new _TrellisRowsView(this);
        }

        private _TrellisColumnsView _createColumnsView()
        {
            return new _TrellisColumnsView(this);
        }

        private _TrellisCellsView _createCellsView()
        {
            return new _TrellisCellsView(this);
        }

        /// <summary>
        /// Clears the field after disposal, so a later render creates a new scrollbar and registers
        /// the views again.
        /// </summary>
        public override void dispose()
        {
            if (___scrollbar != null)
            {
                ___scrollbar.dispose();
            }
            this.___scrollbar = null;
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                HitTestEventArgs e;
                // Tries cells, then columns, then rows, and returns the first hit; a point inside
                // the trellis that hits none of them returns a hit on the trellis itself.
                if ((e = ___cellsView._onHitted(mEvent)) != null)
                {
                    return e;
                }
                if ((e = ___columnsView._onHitted(mEvent)) != null)
                {
                    return e;
                }
                if ((e = ___rowsView._onHitted(mEvent)) != null)
                {
                    return e;
                }
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new[] { ElementType.Trellis }.ToList());
            }

            return null;
        }

    }
}
