/*
 * Places and draws a chart data label on a circle around a center point, where the anchor sits at
 * the center plus the radius times (cos angle, sin angle). _setAngle and _setOffset recompute the
 * anchor and move the label box with it. _layoutContent measures the text lines and builds a box
 * made of the text plus a 35-unit horizontal leader segment, putting it left of the anchor when
 * the angle lies between π/2 and 3π/2. _setPosition, _offsetx and _offsety then shift the box, the
 * segment and the anchor together, trying to stay on the circle. _drawView draws the connecting
 * line, the box and the text. _layoutContent must run before any shift or draw, because it creates
 * _lineRect.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialSmartDataLabelView : _BaseView<IPointView>, IRadialSmartDataLabelView
    {
        /// <summary>
        /// Values for _position naming the label's side and corner; only the Left and Right pairs
        /// are told apart in the code below.
        /// </summary>
        public const double _LeftTop = 1d;
        public const double _RightTop = 2d;
        public const double _LeftBottom = 3d;
        public const double _RightBottom = 4d;
        public const double _LINESZIE = 20d;
        private readonly double _centerX;
        private readonly double _centerY;
        /// <summary>
        /// Text split at each newline; each entry is measured and drawn as its own line.
        /// </summary>
        private readonly List<string> _lines;
        private readonly IPlotView _plotView;
        /// <summary>
        /// Far end of the connecting line drawn from the label anchor.
        /// </summary>
        private readonly IPoint _endPoint;
        private readonly GrapeCity.DataVisualization.Options.IPlotConfigTextOption _option;
        private IRectangle _rect;
        /// <summary>
        /// Holds one of the four corner constants once _setPosition has run.
        /// </summary>
        private double _position;
        /// <summary>
        /// Box of the horizontal leader segment beside the text, kept in step with every move of
        /// the label box.
        /// </summary>
        private IRectangle _lineRect;
        private double? _angle;
        /// <summary>
        /// Radius from the center to the anchor; the anchor is only computed while both this and
        /// _angle have values.
        /// </summary>
        private double? _offset;
        /// <summary>
        /// Anchor point on the circle and start of the connecting line.
        /// </summary>
        private IPoint _labelPoint;
        private IColor _stroke;

        public _RadialSmartDataLabelView(GrapeCity.DataVisualization.Options.IPlotConfigTextOption option, IPointView ownerView, double cx, double cy, double angle, double offset, double ex, double ey, IDataLabelContent content, IPlotView plotView, IColor defaultStroke = null) : base(ownerView)
        {
            this._rect = _Rectangle.ReadOnlyRect;
            this._stroke = _CssColor._defaultStyleColor();
            this._option = option;
            this._centerX = cx;
            this._centerY = cy;
            this._plotView = plotView;
            this._lines = content.text.split("\n");
            this._endPoint = new _Point(ex, ey);
            // The angle is set before the offset, so this call finds no offset and computes
            // nothing; the anchor first appears in _setOffset. C# % keeps the sign, so -1 stays -1
            // and values fall in (-2π, 2π).
            this._setAngle(angle % _Utility._PI2);
            this._setOffset(offset);
            this.defaultStroke = defaultStroke;
        }

        public IRectangle _rectangle()
        {
            return this._rect;
        }

        protected void _updateRectangle(IRectangle value)
        {
            this._rect = value;
        }

        public string text
        {
            get
            {
                // Lines are joined with no separator, so "a\nb" reads back as "ab".
                return this._lines.join("");
            }
        }

        public IViewModel parent
        {
            get
            {
                return this._ownerView;
            }
        }

        public GrapeCity.DataVisualization.Options.ElementType type
        {
            get
            {
                return GrapeCity.DataVisualization.Options.ElementType.DataPoint;
            }
        }

        /// <summary>
        /// A null value is ignored, so the default style color set in the constructor stays.
        /// </summary>
        public IColor defaultStroke { set { if (value != null) { this._stroke = value; } } }

        public _RectangleShape _rectangleShape()
        {
            return null;
        }

        public double _getPosition()
        {
            return this._position;
        }

        /// <summary>
        /// Keeps a left-side label wholly left of the center x and a right-side label wholly right
        /// of it. Example: LeftTop, centerX 100, box right 120 gives dx -20, moving everything 20
        /// to the left.
        /// </summary>
        public void _setPosition(double value)
        {
            this._position = value;
            var rect = this._rectangle();
            if (value == _LeftTop || value == _LeftBottom)
            {
                if (rect != null && rect.right > this._centerX)
                {
                    var dx = this._centerX - rect.right;
                    this._offsetx(dx);
                }
                return;
            }
            if (rect != null && rect.left < this._centerX)
            {
                var dx = this._centerX - rect.left;
                this._offsetx(dx);
            }
        }

        /// <summary>
        /// Moves the box, segment and anchor by x. With keepradius, if the new anchor x is still
        /// within the radius of the center, the angle is rebuilt with acos and y is moved back onto
        /// the circle, returning true. Otherwise the move is undone and false is returned. Without
        /// keepradius the move stays and the radius becomes the new distance to the center, while
        /// the angle is left unchanged.
        /// </summary>
        public bool _offsetx(double x, bool keepradius = true)
        {
            var rect = this._rectangle();
            rect.left = rect.left + x;
            this._labelPoint.x = this._labelPoint.x + x;
            this._lineRect.left = this._lineRect.left + x;
            if (keepradius && !this._offset.HasValue == false){
                if (Math.abs(this._labelPoint.x - this._centerX) < this._offset==true){
                    // acos returns 0..π, so the sine below is never negative and the new y is at
                    // or past centerY. Example: center (0,0), radius 50, anchor x 20 gives
                    // acos(0.4) ≈ 1.159 and y ≈ 45.8.
                    this._angle = Math.acos((double?)(this._labelPoint.x - this._centerX) / this._offset);
                    var y = this._labelPoint.y;
                    this._labelPoint.y = Math.sin(this._angle) * (double)this._offset.Value + this._centerY;
                    // The box and segment follow the anchor's vertical change so all three stay
                    // aligned.
                    rect.top = rect.top + (this._labelPoint.y - y);
                    this._updateRectangle(rect);
                    this._lineRect.top = this._lineRect.top + (this._labelPoint.y - y);
                    return true;
                }
            }
            // Reached when the move left the circle or no radius is set; the three shifts above
            // are reverted.
            if (keepradius) {
                rect.left = rect.left - x;
                this._labelPoint.x = this._labelPoint.x - x;
                this._lineRect.left = this._lineRect.left - x;
                this._updateRectangle(rect);
                return false;
            }
            var dx = this._labelPoint.x - this._centerX;
            var dy = this._labelPoint.y - this._centerY;
            this._offset = Math.sqrt((double?)dx * dx + dy * dy);
            return true;
        }

        /// <summary>
        /// Vertical counterpart of _offsetx: it moves by y, then either keeps the anchor on the
        /// circle by rebuilding the angle from asin and recomputing x, or reverts (keepradius), or
        /// keeps the move and takes the new distance as the radius.
        /// </summary>
        public bool _offsety(double y, bool keepradius)
        {
            var rect = this._rectangle();
            rect.top = rect.top + y;
            this._labelPoint.y = this._labelPoint.y + y;
            this._lineRect.top = this._lineRect.top + y;
            if (keepradius && !this._offset.HasValue == false){
                if (Math.abs(this._labelPoint.y - this._centerY) < this._offset==true){
                    var diff = this._labelPoint.y - this._centerY;
                    // asin only yields -π/2..π/2, so the checks below use the previous angle's
                    // quadrant to pick the matching angle. Example: radius 50, diff 30 gives asin
                    // ≈ 0.644; a previous angle of 2.5 turns it into π - 0.644 ≈ 2.498, so x ≈
                    // -40.
                    var angle = Math.asin(diff / this._offset);
                    if (this._angle.HasValue && this._angle >= Math.PI / 2 && this._angle < Math.PI)
                    {
                        angle = Math.PI - angle;
                    }
                    if (this._angle.HasValue && this._angle >= Math.PI && this._angle < Math.PI * 3 / 2)
                    {
                        angle = Math.PI - angle;
                    }
                    // In the fourth quadrant asin is negative, so adding 2π keeps the angle in
                    // 0..2π. An angle of exactly 3π/2 matches none of these checks and keeps the
                    // asin result.
                    if (this._angle.HasValue && this._angle > Math.PI * 3 / 2 && this._angle < _Utility._PI2)
                    {
                        angle = _Utility._PI2 + angle;
                    }
                    this._angle = angle;
                    var x = this._labelPoint.x;
                    this._labelPoint.x = Math.cos(this._angle) * (double)this._offset.Value + this._centerX;
                    this._updateRectangle(rect);
                    rect.left = rect.left + (this._labelPoint.x - x);
                    this._lineRect.left = this._lineRect.left + (this._labelPoint.x - x);
                    return true;
                }
            }
            if (keepradius) {
                rect.top = rect.top - y;
                this._labelPoint.y = this._labelPoint.y - y;
                this._updateRectangle(rect);
                this._lineRect.top = this._lineRect.top - y;
                return false;
            }
            var dx = this._labelPoint.x - this._centerX;
            var dy = this._labelPoint.y - this._centerY;
            this._offset = Math.sqrt((double?)dx * dx + dy * dy);
            return true;
        }

        public double? _getAngle()
        {
            return this._angle;
        }

        public void _setAngle(double? value)
        {
            this._angle = value;
            this._updateLabelPoint();
        }

        /// <summary>
        /// Recomputes the anchor from angle and radius. When an anchor already exists, the box and
        /// segment are moved by the same dx and dy so they keep their place relative to it. Missing
        /// or NaN values leave everything unchanged.
        /// </summary>
        private void _updateLabelPoint()
        {
            if (this._angle.HasValue && !Functions.isNaN(this._angle) && this._offset.HasValue && !Functions.isNaN(this._offset))
            {
                var angle = (double)this._angle.Value;
                var radius = (double)this._offset.Value;
                IPoint pt = new _Point(Math.cos(angle) * radius + this._centerX, Math.sin(angle) * radius + this._centerY);
                if (this._labelPoint != null)
                {
                    var dx = pt.x - this._labelPoint.x;
                    var dy = pt.y - this._labelPoint.y;
                    var rect = this._rectangle();
                    rect.left += dx;
                    rect.top += dy;
                    this._updateRectangle(rect);
                    this._lineRect.left += dx;
                    this._lineRect.top += dy;
                }

                this._labelPoint = pt;
            }
        }

        public double? _getOffset()
        {
            return this._offset;
        }

        public void _setOffset(double? value)
        {
            this._offset = value;
            this._updateLabelPoint();
        }

        public IPoint _startpoint()
        {
            return this._labelPoint;
        }

        public bool visible { get { return this._visible; } set { this._visible = value; } }

        public void _layoutLabel(IRender render, IRenderContext context)
        {
            this._layout(render, null, context);
        }

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._layoutContent(render, rectangle, context);
        }

        /// <summary>
        /// Width is the widest line and height is the sum of all line heights. The box starts at
        /// the anchor x, is centered on the anchor y and is 35 wider than the text for the leader
        /// segment. Example: anchor (200,100) and text 60×30 give the box (200,85,95,30). For angle
        /// π the box moves to left 105 and the segment spans 165..200.
        /// </summary>
        protected void _layoutContent(IRender render, IRectangle rect, IRenderContext context)
        {
            var textSize = new _Size(0, 0);
            this._lineRect = new _Rectangle(0, 0, 0, 0);
            // The label styles are applied inside a transform pair only so that measuring uses the
            // label font; the transform is restored at the end.
            render.beginTransform();
            this._applyStyle(render, this._plotView);
            foreach (var line in this._lines)
            {
                var lineSize = render.measureSingleLineString(line);
                if (lineSize.width > textSize.width)
                {
                    textSize.width = lineSize.width;
                }
                textSize.height += lineSize.height;
            }
            this._lineRect.width = 35;
            this._lineRect.height = textSize.height;
            var dr = new _Rectangle(this._startpoint().x, this._startpoint().y - textSize.height / 2, textSize.width + this._lineRect.width, textSize.height);
            var ang = Math.PI / 2;
            // Angles strictly between π/2 and 3π/2 are on the left half of the circle, so the box
            // and segment are flipped to end at the anchor.
            if (this._angle.HasValue && this._angle > ang && this._angle < ang * 3)
            {
                dr.left -= dr.width;
                this._lineRect.left = this._labelPoint.x - this._lineRect.width;
            }
            else
            {
                this._lineRect.left = this._labelPoint.x;
            }
            this._lineRect.top = dr.top;
            this._updateRectangle(dr);
            render.restoreTransform();

        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            var rect = this._rectangle();
            render.beginTransform();
            this._applyStyle(render, this._plotView);
            // Connecting lines are drawn only when the option has a connecting line style. One
            // line runs from the anchor to the end point, the other is horizontal through the
            // middle of the segment box.
            if (this._connectingLineStyle(this._plotView) != null)
            {
                render.beginTransform();
                this._applyConnectingLineStyle(render, this._plotView);
                render.drawLine(this._labelPoint.x, this._labelPoint.y, this._endPoint.x, this._endPoint.y);
                render.drawLine(this._lineRect.left, this._lineRect.top + this._lineRect.height / 2, this._lineRect.right, this._lineRect.top + this._lineRect.height / 2);

                render.restoreTransform();
            }

            render.beginTransform();
            this._applyBorderStyle(render);
            this._applyBackgroundStyle(render);
            // The background box leaves out the segment width. For right positions it starts at
            // the segment's right edge, otherwise at the box's left edge.
            var dr = new _Rectangle(rect.left, rect.top, rect.width - this._lineRect.width, rect.height);
            if (this._position == _RightBottom || this._position == _RightTop)
            {
                dr = new _Rectangle(this._lineRect.right, rect.top, rect.width - this._lineRect.width, rect.height);
            }
            // The box is drawn only when there is a visible fill or a positive stroke width.
            if (!_ColorUtility._isTransparent(render.fill)
                || (render.strokeWidth.HasValue && render.strokeWidth > 0)) { render.drawRect(dr.left, dr.top, dr.width, dr.height); }
            render.restoreTransform();
            // The running offset grows by each line's height before that line is drawn, so each
            // line gets the bottom of its own row as y.
            var offset = rect.top;
            foreach (var text in this._lines)
            {
                var ctsize=render.measureSingleLineString(text);
                offset += ctsize.height;
                // The text side follows _position, while the segment's side was picked from the
                // angle in _layoutContent.
                if (this._position == _LeftTop || this._position == _LeftBottom)
                {
                    render.drawSingleLineString(text, rect.left, offset);
                }
                else
                {
                    render.drawSingleLineString(text, rect.left + this._lineRect.width, offset);
                }
            }

            render.restoreTransform();
        }

        protected void _applyStyle(IRender render, IPlotView plotView)
        {
            // The plot's text style goes first, then the data label's style, then its text style.
            _OptionUtility._applyTextStyleOption(render, plotView._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyStyleOption(render, plotView._dataPointDataLabelOption().style);
            _OptionUtility._applyTextStyleOption(render, plotView._dataPointDataLabelOption().textStyle);
        }

        /// <summary>
        /// Starts from the default border style and the label stroke, then applies line styles from
        /// the chart option, the plot area option and the data label option, in that order.
        /// </summary>
        protected void _applyBorderStyle(IRender render)
        {
            _StyleUtility._applyStyle(render, _ViewUtility._defaultBorderStyle());
            _StyleUtility._applyStroke(render, this._stroke);
            var configOption = this._plotView._getDefinition();
            _OptionUtility._applyLineStyleFromStyleOption(render, configOption._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(render, configOption._plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._plotView._dataPointDataLabelOption().style);

        }

        protected void _applyBackgroundStyle(IRender render)
        {
            // Fill starts as none, so with no fill in any option _drawView skips the box unless a
            // stroke width is set.
            _StyleUtility._applyFill(render, _CssColor._none());
            var configOption = this._plotView._getDefinition();
            _OptionUtility._applyFillStyleFromStyleOption(render, configOption._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(render, configOption._plotAreaOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(render, this._plotView._dataPointDataLabelOption().style);

        }

        private GrapeCity.DataVisualization.Options.IStyleOption _connectingLineStyle(IPlotView plotView)
        {
            return this._option.connectingLineStyle;
        }

        /// <summary>
        /// Builds a fresh style from the connecting line option and uses the label stroke when that
        /// option gives no stroke color.
        /// </summary>
        protected void _applyConnectingLineStyle(IRender render, IPlotView plotView)
        {
           GrapeCity.DataVisualization.Options.IStyleOption style=this._connectingLineStyle(plotView) ;
            if (style != null)
            {
                IStyle styleObj=default;
                styleObj = _StyleUtility._buildStyle();
                _OptionUtility._applyLineStyleFromStyleOption(styleObj, style);
                if (styleObj.stroke == null)
                {
                    styleObj.stroke = this._stroke;
                }
                _StyleUtility._applyStyle(render, styleObj);
            }
        }
        /// <summary>
        /// Overlap is never reported, and the setter below ignores its value.
        /// </summary>
        public bool _getOverlap()
        {
            return false;
        }

        public void _setOverlap(bool value)
        {
            return;
        }

        /// <summary>
        /// Shifts only the label box; the anchor and the segment stay where they are.
        /// </summary>
        public void _translate(double dx, double dy)
        {
            var rect = this._rectangle();
            rect.left = rect.left + dx;
            rect.top = rect.top + dy;
        }

        /// <summary>
        /// Passes the box center, size and angle to _RectangleShape, using 0 when no angle is set.
        /// </summary>
        public IShape _shape()
        {
            var rect = this._rectangle();
            var cx = rect.center.x;
            var cy = rect.center.y;
            var width = rect.width;
            var height = rect.height;
            return new _RectangleShape(cx, cy, width, height, !this._angle.HasValue? 0 : (double)this._angle.Value);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Only this exact name returns the view itself; any other name goes to the base class.
            if (name == "IRadialSmartDataLabelView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
