/*
 * Base class for a plot inside a layout view. It owns the plot's data, overlays, child views and
 * hit tester, while subclasses supply the data, the query and the drawing. The constructor builds
 * overlays from the option's overlay list. _loadData builds the data and only afterwards prepares
 * each overlay. _layout stores the rectangle and passes it on to every overlay. ___renderChild
 * draws one child inside its own transform, and hovering, selection and hit testing all walk the
 * _children list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    /// <summary>
    /// PlotView
    /// </summary>
    internal abstract class _PlotView : _View
    {
        public List<models._Legend> legends
        {
            get
            {
                return this._legends();
            }
        }
        public string name
        {
            get
            {
                return this._option().name;
            }
        }
        private options.IPlotOption ___option;
        public List<_Overlay> overlays
        {
            get
            {
                return this.___overlays;
            }
        }
        private models._PlotData ___data;
        private List<_Overlay> ___overlays;
        private _LayoutView ___layoutView;

        protected _HitTester _hitTester;

        protected List<_View> _children;

        public _PlotView(_LayoutView layoutView, options.IPlotOption option)
        {
            this.___layoutView = layoutView;
            this.___option = option;
            this._children = new List<_View>();

            this.___overlays = new List<_Overlay>();

            this._hitTester = new _HitTester(this);
            this.___createOverlay(option);
        }

        public _LayoutView _layoutView()
        {
            return this.___layoutView;
        }

        public _PlotAreaView _plotAreaView()
        {
            return this._layoutView()._plotAreaView();
        }
        public options.IPlotOption _option()
        {
            return this.___option;
        }
        public virtual models._PlotData _data()
        {
            return this.___data;
        }

        private models._PlotLegendManager ___legendManager;

        /// <summary>
        /// Created lazily on first use. A plot whose layout view is a trellis cell asks that cell
        /// view for its manager; any other plot gets a new manager of its own.
        /// </summary>
        public models._PlotLegendManager _legendManager()
        {
            if (this.___legendManager == null)
            {
                if (this._layoutView() is _TrellisCellLayoutView)
                {
                    this.___legendManager = (this._layoutView() as _TrellisCellLayoutView)._cellView()._getPlotLegendManager(this);
                }
                else
                {
                    this.___legendManager = new models._PlotLegendManager(this);
                }

            }
            return this.___legendManager;
        }

        public abstract List<models._PointData> Query(string rules);

        public virtual string _coordinateSystemType()
        {
            return "None";
        }

        public virtual models._LegendSymbol _legendSymbol()
        {
            return null;
        }
        /// <summary>
        /// Returns only itemized legends that have at least one item. Other legend kinds and empty
        /// legends are skipped. With no data loaded, the result is empty and the legend manager is
        /// never touched.
        /// </summary>
        public List<models._Legend> _legends()
        {
            var list = new List<models._Legend>();
            if (this._data() == null)
            {
                return list;
            }

            List<models._Legend> manager = this._legendManager()._legends();
            foreach (models._Legend it in manager)
            {
                models._ItemizedLegend legend = it as models._ItemizedLegend;
                if (legend != null && legend._items().Count > 0)
                {
                    list.Add(it);
                }
            }
            return list;
        }

        /// <summary>
        /// An overlay option is skipped when no plugin is registered for its type or when the
        /// plugin returns null. The overlay list can therefore be shorter than the option list.
        /// </summary>
        private void ___createOverlay(options.IPlotOption option)
        {
            if (option.config.overlays != null)
            {
                foreach (options._OverlayOption _opt in option.config.overlays)
                {
                    plugins.IOverlayPlugin plugin = plugins.Utils._overlayPlugin(_opt.type);
                    if (plugin != null)
                    {
                        var overlay = plugin.create(this, _opt);
                        if (overlay != null)
                        {
                            this.___overlays.Add(overlay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every overlay is laid out in the same rectangle as the plot itself.
        /// </summary>
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            this._rectangle(rectangle);

            this.___overlays.ForEach(delegate (_Overlay overlay)
            {
                overlay._layout(engine, rectangle);
            });
        }

        /// <summary>
        /// The data is replaced before the overlays are prepared. The base _createData returns
        /// null, so a subclass that does not override it leaves _data() null and _legends() empty.
        /// </summary>
        public virtual void _loadData(models._DataSource dataSource)
        {
            this.___data = this._createData(dataSource);

            foreach (_Overlay _lay_ in this.___overlays)
            {
                _lay_.___prepareOverlay();
            }
        }

        public virtual List<models.IModel> _relatedPointsFromLegendItem(models.ILegendItemModel legendItem)
        {
            return null;
        }
        public virtual List<models.IModel> _relatedSeriesListFromLegendItem(models.ILegendItemModel legendItem)
        {
            return null;
        }
        public virtual void _attachCoordinateSystem(List<options._AxisOption> axisOptions)
        {
        }
        protected virtual models._PlotData _createData(models._DataSource dataSource)
        {
            return null;
        }

        /// <summary>
        /// Collects the selection adorners of child point views whose data is marked selected.
        /// Children that are not point views are ignored.
        /// </summary>
        public virtual List<_SelectionAdorners> _getSelections()
        {

            List<_SelectionAdorners> selectionAdorners = new List<_SelectionAdorners>();
            foreach (var child in this._children)
            {
                var pv = child as _PointView;
                if (pv != null && pv._selected())
                {
                    selectionAdorners.Add(pv._selection);
                }
            }
            return selectionAdorners;
        }

        /// <summary>
        /// Only point views among the children are touched. The given element is set hovered and
        /// every other point view is set not hovered. Each point view then refreshes its selection
        /// rectangle and corners.
        /// </summary>
        public virtual void setHovered(_View element)
        {
            foreach (var it in this._children)
            {

                var pv = it as _PointView;
                if (pv != null)
                {
                    if (element == it)
                    {
                        it._hover(true);
                    }
                    else
                    {
                        if (element != it)
                        {
                            it._hover();
                        }
                        it._hover(false);
                    }
                    pv.refresh();
                }
            }
        }

        public virtual void setSelected(models._BaseData dataPoint, SelectionMode selectionMode)
        {
        }

        public void Select(List<models._PointData> datapoints, SelectionMode selectionMode, string criteria)
        {

        }

        /// <summary>
        /// Skips views that are preparing an animation or are hidden. Every other view draws
        /// between beginTransform and restoreTransform, so transforms it sets are undone before the
        /// next child.
        /// </summary>
        public void ___renderChild(_RenderContext context, _View view)
        {
            if (view.___preparingAnimation)
            {
                return;
            }
            if (!view._visible())
            {
                return;
            }

            IRender render = context._render();
            render.beginTransform();
            view._render(context);
            render.restoreTransform();
        }

        /// <summary>
        /// Each hit area of the hit tester is also a label point, so the list is converted
        /// directly.
        /// </summary>
        public List<_ILabelPoint> getLabelPoints()
        {
            return this._hitTester._areas.Select(delegate (_IHitArea i)
            {
                return i;
            }).ToList<_ILabelPoint>();
        }
        /// <summary>
        /// Sizes a label block from its lines: the width is the widest line and the height is the
        /// sum of line heights, with the top-left at the label point. For example, lines measuring
        /// 40x12 and 25x12 at point (100, 50) give the rectangle (100, 50, 40, 24).
        /// </summary>
        public virtual _DataLabelPosition getLabelPosition(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            PointF point = lpt.getPoint();
            var dims = new SizeF(0, 0);
            foreach (string line in lines)
            {
                var measureSize = engine.measureString(line, "", "", null);
                if (measureSize.Width > dims.Width)
                {
                    dims.Width = measureSize.Width;
                }
                dims.Height += measureSize.Height;
            }

            _DataLabelPosition labelPosition = new _DataLabelPosition()
            {
                rect = new RectangleF(point.X, point.Y, dims.Width, dims.Height)
            };
            return labelPosition;
        }
        /// <summary>
        /// By default a leader line starts at the given point unchanged; subclasses can override
        /// this.
        /// </summary>
        public virtual PointF getLineStartPoint(_ILabelPoint lpt, PointF pt)
        {
            return pt;
        }

        public override string _clipId()
        {
            return null;
        }

        /// <summary>
        /// Children are tested in list order and the first child that reports a hit wins, with Plot
        /// added to its element types. A point inside the plot but on no child gives a Plot hit
        /// carrying the plot data. A point outside the plot gives null.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {

            HitTestEventArgs args = null;

            if (mEvent.contains(this._rectangle()))
            {
                foreach (var _cv in _children)
                {
                    var it = _cv;
                    args = it.onHitted(mEvent);
                    if (args != null)
                    {
                        args.elementType.Add(ElementType.Plot);
                        return args;
                    }
                }
                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this._data(),
                    null,
                    this,
                    new List<ElementType> { ElementType.Plot },
                    null,
                    null
                );
            }
            return null;
        }
    }
}
