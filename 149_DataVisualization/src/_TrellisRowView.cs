/*
 * Represents one data row of a trellis, built by _TrellisRowsView from a _TrellisNode. On
 * construction it gets a LineCartesian coordinate system view from the plugin registry. Measuring,
 * layout, rendering and hit testing all pass through to that view when it exists. The row's cells,
 * header and data items are not stored here but looked up in the trellis view or node by rowIndex.
 * Its data source is built lazily from the items and then cached.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
namespace DataVisualization
{
    internal class _TrellisRowView : _RectangleView, models.ITrellisRowModel
    {
        private _TrellisRowsView ___parent;
        private _TrellisNode ___dataModel;
        private _DataSource ___dataSource = null;
        /// <summary>
        /// Created once in the constructor and kept for the row's lifetime. It stays null if the
        /// plugin lookup does not yield a _LineCartesianCoordinateSystemView; the row then has no
        /// axes and skips content layout and rendering.
        /// </summary>
        private _LineCartesianCoordinateSystemView ___coordinateSystemView = null;
        public _TrellisRowView(_TrellisRowsView parent, _TrellisNode dataModel)
        {
            this.___parent = parent;
            this.___dataModel = dataModel;
            _prepareCoordinateSystems();
        }
        public ElementType type
        {
            get
            {
                return ElementType.TrellisRow;
            }
        }

        DataVisualization.models.ITrellisModel DataVisualization.models.ITrellisRowModel.parent
        {
            get
            {
                return parent as models.ITrellisModel;
            }
        }

        public DataVisualization.models.IModel parent
        {
            get
            {
                return _trellisView();
            }
        }

        public int rowIndex
        {
            get
            {
                return (int)___dataModel._index();
            }
        }

        public ITrellisRowHeaderModel rowHeader
        {
            get
            {
                // Indexes the deepest header level by this row's index, so it relies on that level
                // holding one header per row, in row order.
                var hds = _trellisView().rowHeaders;
                return hds[hds.Count - 1][rowIndex];
            }
        }

        public List<ITrellisCellModel> cells
        {
            get
            {
                // Takes row rowIndex of the trellis cell grid and casts each cell to the model
                // interface; a new list is built on every read.
                return _trellisView()._getCellViews()[rowIndex].Select(i => (ITrellisCellModel)i).ToList();
            }
        }

        public List<object> items
        {
            get
            {
                return ___dataModel._items();
            }
        }

        public _TrellisView _trellisView()
        {
            return ___parent.parent();
        }
        public _PlotAreaView _plotAreaView()
        {
            return _trellisView().parent;
        }
        public _LineCartesianCoordinateSystemView _coordinateSystemView()
        {
            return ___coordinateSystemView;
        }
        public List<_LineAxis> _axes()
        {
            var cs = _coordinateSystemView();
            if (cs == null)
            {
                return new List<_LineAxis>();
            }
            return cs.Axes();
        }
        /// <summary>
        /// Built from items on first use and cached, so later reads return the same source even if
        /// the node's items change.
        /// </summary>
        public _DataSource _dataSource()
        {
            if (___dataSource == null)
            {
                ___dataSource = ___parent.parent()._createDataSource(items);
            }
            return ___dataSource;
        }

        /// <summary>
        /// Appending the row index gives each row its own class name; for example, row 2 gets the
        /// row class constant followed by -2.
        /// </summary>
        protected override string _className()
        {
            return Utils.___Constant_Core_Trellis_Row_ClassName + "-" + rowIndex;
        }

        /// <summary>
        /// Collects the distinct Y axis options of every plot whose coordinate system type is
        /// LineCartesian. It then asks the plugin registry for a LineCartesian coordinate system
        /// bound to the trellis view and stores it.
        /// </summary>
        private void _prepareCoordinateSystems()
        {
            var ppos = ___parent.parent()._plotOptionWithAxisOptions();

            List<_AxisOption> axisYOptions = new List<_AxisOption>();
            for (int i = 0; i < ppos.Count; i++)
            {
                if ("LineCartesian" == ___parent.parent()._getPlotCoordinateSystemType(ppos[i].plotOption))
                {
                    // The IndexOf check against the list being filled skips options already
                    // collected from earlier plots, so a shared axis option is added once.
                    axisYOptions.AddRange(ppos[i].axisOptions.Where(ax => ax.type == AxisType.Y && axisYOptions.IndexOf(ax) == -1));
                }
            }
            if (axisYOptions != null)
            {
                _LineCartesianCoordinateSystemView cs = _Plugins._coordinateSystem("LineCartesian", _trellisView()) as _LineCartesianCoordinateSystemView;
                var axes = cs._axes().Where(i => i._type() != AxisType.Z).ToList();
                this.___coordinateSystemView = cs;
            }

        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF suggestedSize)
        {
            return _measureInnerContent(engine, new RectangleF(PointF.Empty, suggestedSize));
        }
        /// <summary>
        /// First, each LineCartesian plot in the row's first cell (column 0) initialises its axis
        /// against the rectangle. Then each axis of the coordinate system is measured with the
        /// row's height. The row always claims the full suggested size.
        /// </summary>
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            var cellPlots = ___parent.parent()._getCellView(rowIndex, 0)._plotViews();
            for (int i = 0; i < cellPlots.Count; i++)
            {
                if (cellPlots[i]._coordinateSystemType() == "LineCartesian")
                {
                    (cellPlots[i] as _CartesianPlotView)._initAxis(engine, rectangle);
                }
            }

            var axes = _axes();
            for (int i = 0; i < axes.Count; i++)
            {
                axes[i]._measure(engine, rectangle.Height);
            }
            return new System.Drawing.SizeF(rectangle.Width, rectangle.Height);
        }

        protected override void _layoutInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            var cs = _coordinateSystemView();
            if (cs != null)
            {
                cs._layout(engine, rectangle);
            }
        }
        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            var cs = _coordinateSystemView();
            if (cs != null)
            {
                cs._render(context);
            }
        }
        /// <summary>
        /// The coordinate system gets the first chance, so hits on its axes or plots take
        /// precedence. Only a point inside the row that it does not claim is reported as the row
        /// itself.
        /// </summary>
        internal override DataVisualization.HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                if (_coordinateSystemView() != null)
                {
                    var cs = _coordinateSystemView().onHitted(mEvent);
                    if (cs != null)
                    {
                        return cs;
                    }
                }
                return new DataVisualization.HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new List<ElementType>(new ElementType[] { ElementType.TrellisRow }), null, null);
            }
            return null;
        }
    }
}
