/*
 * Map plot that colours geographic features according to data and labels them.
 * _attachCoordinateSystem binds a geographical source built from the map config to the Geography
 * coordinate system, whose layout creates the shape views. This plot's _layout then joins each
 * data point to every shape whose feature name equals the point's location identifier, attaching
 * the point and its colour and adding a centred text label. Hover, hit testing and selection all
 * work through the same shape views.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization.Map
{
    class _MapPlotView : _BaseMapPlotView
    {
        public _MapPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option)
        {
        }

        public override _PlotData _data()
        {
            return Data();
        }
        public DataVisualization.Map.models._MapPlotData Data()
        {
            return base._data() as DataVisualization.Map.models._MapPlotData;
        }
        public override void _attachCoordinateSystem(List<_AxisOption> axisOptions)
        {
            // The axis options are ignored; the coordinate system comes only from config.map.
            var geograph = new models._GeographicalSource(_option().config.map);
            _coordinateSystemView()._bindSource(geograph);
        }
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return CreateData(dataSource);
        }
        protected models._MapPlotData CreateData(_DataSource dataSource)
        {
            return new models._MapPlotData(this, dataSource, _option());
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            // Children hold only labels and are rebuilt on every layout; the base layout is not
            // called here. Matching uses the shape views from the coordinate system's latest
            // layout, so that layout must run first or no point will match.
            _children.Clear();
            IDataContentProvider provider = DataVisualization.plugins._Plugins._dataContentProvider("Default");
            foreach (var maePoint in Data()._points())
            {
                foreach (var shape in _coordinateSystemView()._shapeViews())
                {
                    // Points without a location never match. When several points name the same
                    // feature, the last one keeps the shape's data point and colour, but each of
                    // them adds its own label.
                    if (maePoint.location != null && maePoint.location.identify == shape.feature.name)
                    {
                        shape._dataPoint(maePoint);
                        shape._color(maePoint.color);
                        // Labels are created only when text definitions exist and a Default data
                        // content provider is registered.
                        if (Data()._textDefinitions() != null && provider != null)
                        {
                            // The cast through object throws InvalidCastException unless the point
                            // is a _MapPointData1.
                            List<string> lines = provider.toLines(((models._MapPointData1)(object)maePoint).dataLabelContentSite);
                            _MapLabel view = new _MapLabel(Data(), lines);
                            var center = shape._center();
                            var size = view._measure(engine, SizeF.Empty);
                            // The label is measured without a size constraint and centred on the
                            // shape's anchor. For example, a 40 by 12 label at (100,50) gets the
                            // rectangle (80,44,40,12).
                            view._rectangle(new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height));
                            _children.Add(view);
                        }
                    }
                }
            }
        }
        protected override void _renderContent(_RenderContext context)
        {
            // Labels are rendered after the base content, so they sit above it.
            base._renderContent(context);
            foreach (var child in _children)
            {
                child._render(context);
            }
        }
        public override void setHovered(_View element)
        {
            foreach (var item in _coordinateSystemView()._shapeViews())
            {
                if (item == element)
                {
                    // Only the given element is hovered; every other shape is cleared, and each
                    // shape refreshes its adorner.
                    item._hover(true);
                }
                else { item._hover(false); }
                item.refresh();
            }
            base.setHovered(element);
        }
        public override _DataLabelPosition getLabelPosition(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            // No label position is supplied here, because map labels are placed in _layout.
            return null;
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            foreach (var point in this.Data().Points())
            {
                foreach (var shapeView in this._coordinateSystemView()._shapeViews())
                {
                    // As in _layout, a point with a null location is skipped here.
                    if (point != null && point.location != null && point.location.identify == shapeView.feature.name)
                    {
                        var hitted = shapeView.onHitted(mEvent);
                        if (hitted != null)
                        {
                            // The shape's hit result is extended with this plot and the matched
                            // data point before it is returned.
                            hitted.plot = this;
                            hitted.model = point;
                            return hitted;
                        }
                    }
                }
            }
            return null;
        }
        public override List<_SelectionAdorners> _getSelections()
        {
            List<_SelectionAdorners> adorners = new List<_SelectionAdorners>();
            foreach (var model in _data().points)
            {
                foreach (var shape in this._coordinateSystemView()._shapeViews())
                {
                    // A shape counts as selected through its attached data point.
                    if (shape._selected())
                    {
                        adorners.Add(shape._selection);
                    }
                }
            }
            return adorners;
        }
    }

    /// <summary>
    /// Left-aligned text view for one map label; its styling is taken from the plot's option each
    /// time it is drawn.
    /// </summary>
    class _MapLabel : _TextView
    {
        private models._MapPlotData _datamodel;
        public _MapLabel(models._MapPlotData datamodel, List<string> text) : base(text)
        {
            _datamodel = datamodel;
        }
        protected override HAlign _hAlign()
        {
            return HAlign.Left;
        }
        protected override void _applyStyle(IRender engine)
        {
            // Styles are applied from general to specific, so each later one overrides properties
            // set by an earlier one.
            DataVisualization.Utils._applyStyle(engine, _datamodel._option().config.textStyle);
            DataVisualization.Utils._applyStyle(engine, _datamodel._option().config.text.style);
            DataVisualization.Utils._applyStyle(engine, _datamodel._option().config.text.textStyle);
        }
    }
}
