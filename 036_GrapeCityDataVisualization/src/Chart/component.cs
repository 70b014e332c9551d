/*
 * Provides shape prototypes and an annotation wrapper used to lay out and draw chart labels. A
 * label shape measures its text with a shared default style plus options, caches the size behind a
 * dirty flag, and draws a stroked background box with the text inside. A point data-label frame
 * ties a shape to its point view for id, color, visibility and text. A path prototype hit-tests
 * its paths by fill and by stroke. A template annotation holds one shape, sizes itself from the
 * shape's box, and draws the shape through its matrix once a connection point exists.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using String = System.String;
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    #region chart/main/component/shape

    /// <summary>
    /// Text label with a stroked background box; _size covers the text plus one stroke width on
    /// each side, _textSize covers the text alone, and both are set by _refresh.
    /// </summary>
    public class _LabelShape : ILabelShapePrototype
    {
        public ITextStyleOption textStyle { get; set; }
        public IStyleOption backgroundStyle { get; set; }
        public IJunctionLayouter junctionLayouter { get; set; }

        /// <summary>
        /// New shapes start dirty so that the first _renderRefresh measures them.
        /// </summary>
        public _LabelShape(string text)
        {
            _text = text;
            _isDirty = true;
        }

        #region protected impl

        // public
        public string _getText()
        {
            return _text;
        }

        public void _setText(string value)
        {
            // Setting the same text keeps the cached size and avoids a re-measure.
            if (_text != value)
            {
                _text = value;
                this._dirty();
            }
        }

        // protected
        protected void _dirty()
        {
            this._isDirty = true;
        }

        /// <summary>
        /// Synchronized so that concurrent first calls build a single shared default; the shown
        /// callers clone it before applying any options.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static IStyle _getDefaultBackgroundStyle()
        {
            if (_LabelShape._defaultBackgroundStyle == null)
            {
                _LabelShape._defaultBackgroundStyle = _StyleUtility._buildStyle(null, "none", null, "#CCC", 0, null, null);
            }
            return _LabelShape._defaultBackgroundStyle;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static IStyle _getDefaultTextStyle()
        {
            if (_LabelShape._defaultTextStyle == null)
            {
                _LabelShape._defaultTextStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                _LabelShape._defaultTextStyle.textFill = "#000";
                _LabelShape._defaultTextStyle.fontSize = _OptionConst._defaultDataLabelTextStyle.fontSize;
            }

            return _LabelShape._defaultTextStyle;
        }

        protected IStyle _textStyle()
        {
            // Cloning keeps per-label options out of the shared default.
            var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_LabelShape._getDefaultTextStyle());
            _OptionUtility._applyTextStyleOption(style, this.textStyle);
            return style;
        }

        protected IStyle _backgroundStyle()
        {
            var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_LabelShape._getDefaultBackgroundStyle());
            _OptionUtility._applyDataLabelStyleFromStyleOption(style, this.backgroundStyle);
            return style;
        }

        public virtual void _refresh(IRender render)
        {
            // Empty text gives a zero size and returns before _isDirty is cleared; _renderRefresh
            // clears it afterward.
            if (_text.Length <= 0)
            {
                _textSize = new _Size(0, 0);
                _size = new _Size(0, 0);
                return;
            }

            // The styles applied for measuring are scoped between beginTransform and
            // restoreTransform.
            render.beginTransform();
            {
                _StyleUtility._applyAllStyle(render, this._textStyle());

                var textMetrics = _measureMultiLineString(render, _text, _DefaultConst.defaultValue, TextOverflow.Overflow);

                // Example: text measured at 40×12 with a background stroke of 1 gives a _size of
                // 42×14, one stroke width on each side.
                var strokeWidth = (double)this._backgroundStyle().strokeWidth;

                _textSize = textMetrics.size.clone();
                _size = textMetrics.size.clone();

                _size.width += strokeWidth * 2;
                _size.height += strokeWidth * 2;
            }
            render.restoreTransform();

            this._isDirty = false;
        }

        protected IMultiLineStringMetricsResult _measureMultiLineString(IRender render, string s, double width, TextOverflow overflow)
        {
            // The measurer is created on first use and reused for later refreshes of this shape.
            if (this._sizeDetector == null)
            {
                this._sizeDetector = new _TextMetricsResult();
            }
            return this._sizeDetector.measureMultiLineString(render, s, width, overflow, null);
        }

        // impl
        public void _renderRefresh(IRender render)
        {
            // Measures only when the text has changed or the shape has not yet been refreshed.
            if (this._isDirty)
            {
                this._refresh(render);
            }
            this._isDirty = false;
        }

        public virtual IRectangle _box()
        {
            return new _Rectangle(0, 0, this._size.width, this._size.height);
        }

        public virtual void _draw(IRender render)
        {
            // Empty text draws nothing, which matches the zero size set by _refresh.
            if (_text == "") { return; }

            render.beginTransform();

            _StyleUtility._applyAllStyle(render, this._backgroundStyle());
            var strokeWidth = (double)render.strokeWidth;

            // The rectangle is inset by half the stroke so that the stroke stays inside _size;
            // with a stroke of 1 and a size of 42×14 it is (0.5, 0.5, 41, 13).
            var margin = strokeWidth / 2d;
            var rect = new _Rectangle(margin, margin, this._size.width - strokeWidth, this._size.height - strokeWidth);
            render.drawRect(rect.left, rect.top, rect.width, rect.height, null, null);

            render.restoreTransform();

            // Text is placed one full stroke width in, at (1, 1, 40, 12) in the same example,
            // using the stroke width read back from the render after the background style was
            // applied.
            rect = new _Rectangle(strokeWidth, strokeWidth, this._textSize.width, this._textSize.height);

            render.beginTransform();
            {
                _StyleUtility._applyAllStyle(render, this._textStyle());

                render.drawMultiLineString(this._text, rect, TextOverflow.OverflowWrap, HAlign.Center, null, null, null);
            }
            render.restoreTransform();
        }

        /// <summary>
        /// Hit test in the shape's own coordinates: the left and top edges count as inside, the
        /// right and bottom edges do not.
        /// </summary>
        public virtual bool _contain(IPoint pt)
        {
            var size = this._size;
            return (pt.x >= 0) && (pt.x < size.width) && (pt.y >= 0) && (pt.y < size.height);
        }

        public bool _containStroke(IPoint p)
        {
            // Labels never report a stroke hit, so only _contain selects them.
            return false;
        }

        public IPoint _junction(IMatrix matrix, PointAttachInfo info)
        {
            // Without a layouter, the junction is the box centre mapped through the matrix.
            if (this.junctionLayouter == null)
            {
                return _MatrixUtility._transformPoint(matrix, this._box().center, null);
            }
            return this.junctionLayouter._getJunction(matrix, info);
        }

        #endregion

        #region private impl

        private static IStyle _defaultBackgroundStyle;
        private static IStyle _defaultTextStyle;

        private _TextMetricsResult _sizeDetector = null;

        protected string _text;
        protected ISize _size;
        protected ISize _textSize;
        protected bool _isDirty;

        #endregion
    }

    /// <summary>
    /// Data label bound to one point view; its parent, default stroke color and visibility all come
    /// from that point.
    /// </summary>
    public abstract class _PointDataLabelFrame<TShape> : _BaseDataLabelFrame<TShape>, IPointDataLabelFrame
        where TShape : ILabelShapePrototype
    {
        /// <summary>
        /// The data label of a point, with the style of its connecting line; its text is the text
        /// of its label shape.
        /// </summary>
        protected _PointDataLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IStyleOption lineOption)
            : this(pointView, lineOption, new _LabelFrameBox())
        {
        }

        /// <summary>
        /// The base constructor needs a text source before this frame exists. So the box's _text
        /// method is passed in, and the box is pointed at the frame afterward. Until then _text
        /// returns null; after that it returns the content shape's text, or null when there is no
        /// content.
        /// </summary>
        private _PointDataLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IStyleOption lineOption, _LabelFrameBox box)
            : base(pointView, box._text, lineOption)
        {
            box._frame = this;
            ___pointView = pointView;
        }

        private sealed class _LabelFrameBox
        {
            public _PointDataLabelFrame<TShape> _frame;

            public string _text()
            {
                var shape = _frame != null ? _frame._getContent() : default(TShape);
                return shape != null ? shape._getText() : null;
            }
        }

        private String _cachedId;

        public String _id()
        {
            // The id is built once and cached, so a later change to the point's id is not
            // reflected. Example: a point id "p1" gives "p1__DataLabelView__defaultDataLabel".
            if (this._cachedId == null)
            {
                this._cachedId = this._pointView()._id() + "__DataLabelView__" + this._createIdentityContent();
            }
            return this._cachedId;
        }

        protected String _createIdentityContent()
        {
            return "defaultDataLabel";
        }

        protected IPointView ___pointView;
        public IPointView _pointView()
        {
            return ___pointView;
        }

        public override IViewModel parent => ___pointView;

        protected override IColor _defaultStrokeColor()
        {
            return this.___pointView._getPointColor();
        }

        public override bool _isVisible()
        {
            // A hidden point hides its label regardless of the label's own _visible flag.
            if (!(this._pointView()._isVisible()))
            {
                return false;
            }
            return this._visible;
        }
    }

    public abstract class _PathPrototype : IShapePrototype
    {
        public abstract IRectangle _box();

        public abstract IPoint _junction(IMatrix matrix, PointAttachInfo info);

        public double strokeWidth
        {
            get
            {
                return this._strokeWidth;
            }
            set
            {
                // Zero and NaN are stored as 0; any other value, negatives included, is stored as
                // given.
                if (value != 0 && !TypeScript.Functions.isNaN(value))
                {
                    this._strokeWidth = value;
                }
                else
                {
                    this._strokeWidth = 0;
                }
            }
        }

        public _PathPrototype()
        {
            this._strokeWidth = 0;
        }

        public virtual void _refresh(IRender render) { }

        public virtual void _renderRefresh(IRender render) { }

        public virtual void _draw(IRender render) { }

        /// <summary>
        /// Returns true at the first path whose fill contains p or, when strokeWidth is positive,
        /// whose stroke band of that width contains p.
        /// </summary>
        public virtual bool _contain(IPoint p)
        {
            var pathUtil = new _PathUtil();
            var strokeWidth = this.strokeWidth;

            var _a = this._paths();
            for (var _i = 0; _i < _a.Count; _i++)
            {
                var path = _a[_i];
                if (pathUtil.contain(path, p.x, p.y))
                {
                    return true;
                }

                if (strokeWidth > 0)
                {
                    if (pathUtil.containStroke(path, strokeWidth, p.x, p.y))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool _containStroke(IPoint p)
        {
            var strokeWidth = this.strokeWidth;
            // A zero or negative stroke width never hits; otherwise the band width is the padding
            // _ShapeUtil derives from the stroke width, not the raw value.
            if (strokeWidth > 0)
            {
                var pathUtil = new _PathUtil();
                var _a = this._paths();
                for (var _i = 0; _i < _a.Count; _i++)
                {
                    var path = _a[_i];
                    if (pathUtil.containStroke(path, _ShapeUtil._getAppropriateHitestPaddingBy(strokeWidth), p.x, p.y))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        protected abstract List<IPath> _paths();

        private double _strokeWidth;
    }

    /// <summary>
    /// Annotation wrapping one shape prototype: it takes its width and height from the shape's box
    /// and draws the shape through its own matrix.
    /// </summary>
    public class _TemplateAnnotation<T> : _AnchoredPointAnnotation where T : IShapePrototype
    {
        public _TemplateAnnotation(
            double? width = null,
            double? height = null,
            double? rotateAngle = null
        ) : base(width, height, rotateAngle)
        {
        }

        public T _getContent()
        {
            return this._content;
        }

        public void _setContent(T value)
        {
            this._content = value;
        }

        public void _init()
        {
            // Resets only the matrix; the content and size are kept.
            this._matrix = null;
        }

        public void _refreshSize(IRender render)
        {
            // With no content, the previous width and height are kept.
            if (this._getContent() != null)
            {
                this._getContent()._refresh(render);
                var box = this._getContent()._box();

                this.width = box.width;
                this.height = box.height;
            }
        }

        protected override IPoint _junction(PointAttachInfo info, IMatrix matrix)
        {
            return this._getContent()._junction(matrix, info);
        }

        protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
        {
            // Only a point attachment agent that returns attachment info leads to sizing and
            // layout; for any other agent this method does nothing.
            if (this._getContent() != null && agent is _PointAttachmentAgent)
            {
                var info = (agent as _PointAttachmentAgent).pointAttachmentInfo(this);
                if (info != null)
                {
                    this._refreshSizeAndTransformInfo(render);

                    // anchorsを使って、textAnchor位置を算出する
                    this._layoutWithPointAttachInfo(info);
                }
            }
        }

        private void _refreshSizeAndTransformInfo(IRender render)
        {
            // Size is refreshed first so that the box copied into the transform info is current.
            this._refreshSize(render);

            var content = this._content;
            if (content != null)
            {
                var box = content._box();
                var _transformInfo = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
                _transformInfo._setLeft(box.left);
                _transformInfo._setTop(box.top);
                _transformInfo._setWidth(box.width);
                _transformInfo._setHeight(box.height);
            }
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            // Drawing is skipped while the transform info has no connection point.
            if (((IAnchoredTransformInfo)this._getMatrixTransformInfo())._getConnectionPoint() != null)
            {
                // Dirty content is re-measured before it is drawn inside the group transformed by
                // _matrix.
                this._getContent()._renderRefresh(render);
                render.drawGroup(null, null, this._matrix, (r) =>
                {
                    this._getContent()._draw(r);
                });
            }
        }

        public void _updateTransformInfo(ITransformInfo info)
        {
            this._transformInfo = info;
        }

        #region private impl

        private T _content;     //封入する Rendererableなコンテンツ

        #endregion
    }

    #endregion
}
