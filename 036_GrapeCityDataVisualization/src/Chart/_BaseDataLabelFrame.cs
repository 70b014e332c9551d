/*
 * A base for data label annotations that draw text for a view, with an optional connecting line.
 * The label text comes from a getter delegate, and the line style is built from an optional style
 * option during `_layoutLabel`. That call has to come before rendering for the connecting line to
 * be shown. The rectangle shape is cached and rebuilt only when the transform matrix changes. It
 * is used for the label's position, its hit testing and `_shape`. `_translate` moves the label by
 * shifting its connection point and laying it out again.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    /// <skip/> <internal/>
    public abstract class _BaseDataLabelFrame<TShape> : _TemplateAnnotation<TShape>, IDataLabelFrame
       where TShape : ILabelShapePrototype
    {
        /// <summary>
        /// Overlap flag that is only stored and returned through `_setOverlap` and `_getOverlap`;
        /// nothing in this class acts on it.
        /// </summary>
        bool _overlap = false;
        IStyle _lineStyle;

        readonly GrapeCity.DataVisualization.Options.IStyleOption _lineOpion;
        /// <summary>
        /// Called on every read of `text`, so the label reflects current data; it must be non-null
        /// before `text` is read, or the delegate call throws.
        /// </summary>
        readonly LabelGetter _labelGetter;
        protected readonly IView _ownerView;

        public _BaseDataLabelFrame(
           IView ownerView = default,
           LabelGetter labelGetter = default,
           GrapeCity.DataVisualization.Options.IStyleOption lineOpion = default) :
            base()
        {
            this._ownerView = ownerView;
            this._labelGetter = labelGetter;

            this._lineOpion = lineOpion;
        }



        public ILabelShapePrototype _labelShape() {
            return this._getContent();
        }

        public IPoint _lineStart()
        {
            return this._start;
        }

        /// <summary>
        /// Returns the centre of the cached rectangle, or null while no matrix is set.
        /// </summary>
        public GrapeCity.DataVisualization.Chart.IPoint position {
            get {
                if (this._rectangleShape() != null) {
                    return this._rectangleShape().center;
                }

                return null;
            }
        }

        public string text {
            get {
                return this._labelGetter();
            }
        }

        public virtual IViewModel parent {
            get {
                return null;
            }
        }   

        public GrapeCity.DataVisualization.Options.ElementType type {
            get {
                return GrapeCity.DataVisualization.Options.ElementType.DataLabel;
            }
        }

        /// <summary>
        /// Cache key for `_rectangle`: the identity string of the matrix the rectangle was last
        /// built from.
        /// </summary>
        string rectangleMatrixIdentify = null;
        _RectangleShape _rectangle = null;
        /// <summary>
        /// Returns null without a matrix. Otherwise it rebuilds through `_toShape` only when the
        /// matrix's identity string differs from the cached key. For example, values 1, 0, 0, 1,
        /// 10, 20 give "1001020", and the same values on the next call reuse the cached rectangle.
        /// </summary>
        public _RectangleShape _rectangleShape() {
            if (this._matrix != null) {
                var rectangleMatrixIdentify = this._matrixIdentify(this._matrix);
                if (rectangleMatrixIdentify != this.rectangleMatrixIdentify) {
                    this.rectangleMatrixIdentify = rectangleMatrixIdentify;
                    this._rectangle = this._toShape();
                }
                return this._rectangle;
            }

            return null;             
        }

        protected virtual GrapeCity.DataVisualization.Chart.IColor _defaultStrokeColor() {
            return null;
        }

        /// <summary>
        /// Builds a style from blank values and seeds its stroke with `_defaultStrokeColor`. The
        /// line option is applied afterwards, so its settings can replace that default. Without a
        /// line option, `_lineStyle` stays unset and no connecting line is enabled.
        /// </summary>
        void buildConnectingLineStyle() {
            if (this._lineOpion != null) {
                var s = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                var opt = this._lineOpion;
                // Base returns null here; subclasses can override `_defaultStrokeColor` to give
                // the line a colour when the option sets none.
                s.stroke = this._defaultStrokeColor();

                _OptionUtility._applyLineStyleFromStyleOption(s, opt);

                this._lineStyle = s;
            }
        }

        protected override GrapeCity.DataVisualization.Chart.IStyle _getConnectLineStyle() {
            return this._lineStyle;
        }

        public virtual void _layoutLabel(GrapeCity.DataVisualization.Chart.IRender render, GrapeCity.DataVisualization.Chart.IRenderContext context) {
            this._layout(render, context);

            this.buildConnectingLineStyle();

            // Clears the cache key so the next `_rectangleShape` call rebuilds the rectangle from
            // the newly laid-out matrix.
            this.rectangleMatrixIdentify = null;

            if (this._lineStyle != null) {
                this.showConnectingLine = true;
            }
        }

        public override void _render(GrapeCity.DataVisualization.Chart.IRender render, GrapeCity.DataVisualization.Chart.IRenderContext context)
        {
            // Rendering is skipped in three cases: while the label is attached to an agent, when
            // the render context turns labels off, or when the label is hidden.
            if (this._attachmentAgent() != null) return;

            if (!context._renderLabel) return;

            if (!this._isVisible()) return;

            this._beforeRender(render, context);

            // Drops any inherited transform before starting a fresh one, so the label is drawn in
            // unscaled global coordinates.
            render.restoreTransform();

            // global
            render.beginTransform();
            this._applyStyle(render);

            _StyleUtility._applyAllStyle(render, this._annotationStyle());

            this._renderAnnotation(render, context);

            this._afterRender(render, context);
        }


        public HitTestResult _hitTest(
           GrapeCity.DataVisualization.Chart.IPoint point,
           int currentZLevel,
           IPrediction<GrapeCity.DataVisualization.Chart.HitTestResult> prediction)
        {
            // Only labels on the z level being tested can be hit.
            if (this._zLevel != currentZLevel) {
                return null;
            }

            if (this._contain(point)) {
                var info = new HitTestResult(
                   point,
                   this,
                   this,
                   GrapeCity.DataVisualization.Options.ElementType.DataLabel);

                // A supplied prediction can veto the hit, in which case null is returned as if the
                // point missed.
                if (prediction != null) {
                    if (prediction != null && !prediction.predicate(info)) {
                        return null;
                    }
                }

                return info;
            }

            return null;
        }

        public bool visible {
            get {
                return this._visible;
            }
            set {
                this._visible = value;
            }
        }

        /// <summary>
        /// Joins the matrix values with no separator to form the string compared by the rectangle
        /// cache.
        /// </summary>
        public string _matrixIdentify(GrapeCity.DataVisualization.Chart.IMatrix matrix) {
            return matrix.values.join("");
        }

        public bool _getOverlap() {
            return this._overlap;
        }

        public void _setOverlap(bool value) {
            this._overlap = value;
        }

        /// <summary>
        /// Does nothing without a matrix. Otherwise it shifts the anchored connection point by
        /// `dx`, `dy` and re-lays out from that transform info.
        /// </summary>
        public void _translate(double dx, double dy) {
            if (this._matrix != null) {
                var transInfo = this._getMatrixTransformInfo() as IAnchoredTransformInfo;

                var start = transInfo._getConnectionPoint();
                transInfo._setConnectionPoint(start.x + dx, start.y + dy);

                this._layoutWithTransfromInfo(transInfo);
            }
        }

        public IShape _shape() {

            var rect = this._rectangleShape();
            if (rect != null) {
                return rect;
            }

            // Falls back to a zero-size rectangle, so callers always receive a shape even before
            // layout.
            return new _RectangleShape(0, 0, 0, 0, 0);
        }

        public IMatrix _transform { get; set; }
        public bool _visible { get; set; } = true;
        public int _zLevel { get; set; } = 0;
        public int _zIndex { get; set; } = 0;
        public IView _getOwnerView() {
            return this._ownerView;
        }

        public virtual bool _isVisible() {
            return this._visible;
        }

        public override IQueryInterface queryInterface(string name) {
            // Answers the "IDataLabelView" query with this frame itself and passes every other
            // name to the base.
            if (name == "IDataLabelView") {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
