/*
 * Base for chart data-label views. It wraps a lazily built text view that holds the label text. It
 * gives the label a shape: a rectangle turned about its center. It also lets other code read and
 * set an overlap flag, a text angle and a text location. Measuring and layout go to the text view,
 * each inside a beginTransform/restoreTransform pair with the text style cleared. Drawing rotates
 * the text about the stored location when an angle is set, then renders the text view. Subclasses
 * supply overflow, alignment and style through the abstract members.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseDataLabelView<TOwnerView, TOption> : _BaseView<TOwnerView>, IDataLabelView, IOverlapLabelView where TOwnerView : IView, IViewModel where TOption : IDataLabelOption
    {
        /// <summary>
        /// Built once by _textView(). The subclass hooks it reads are called only at that first
        /// build, so later changes they would report are not picked up.
        /// </summary>
        private ITextView _textViewValue;
        /// <summary>
        /// Rotation in radians. Null means no rotation when drawn, and angle 0 for the shape.
        /// </summary>
        private double? _textAngle;
        /// <summary>
        /// Pivot for the rotation in _drawView. Without a location, no rotation is applied even if
        /// an angle is set.
        /// </summary>
        private IPoint _textLocation;
        private IStyle _styleValue;
        private IStyle _textStyle;
        private bool _isOverlap;
        private IPoint _startPointValue;
        private IPoint _endPointValue;
        private TOption _option;
        private string _text;

        protected abstract TextOverflow _textOverflow();
        protected abstract HAlign? _textAlignment();
        protected abstract IStyle _createStyle();
        protected abstract IColor _defaultStrokeColor();
        public _BaseDataLabelView(TOwnerView ownerView, IDataLabelContent content, TOption option) 
            : base(ownerView)
        {
            // The text is read from content once, so later changes to content are not reflected in
            // the label.
            this.__text = content.text;
            this.__option = option;
        }

        public IPoint _startPoint
        {
            get => this._startPointValue;
            set => this._startPointValue = value;
        }

        public IPoint _endPoint
        {
            get => this._endPointValue;
            set => this._endPointValue = value;
        }

        public TOption __option
        {
            get => this._option;
            private set => this._option = value;
        }

        public string __text
        {
            get => this._text;
            private set => this._text = value;
        }

        public void _layoutLabel(IRender render, IRenderContext context)
        {
        }
        public _RectangleShape _rectangleShape()
        {
            return this._rotatedRectangle();
        }

        public double? _getTextAngle()
        {
            return this._textAngle;
        }

        public void _setTextAngle(double? value)
        {
            this._textAngle = value;
        }

        public IPoint _getTextLocation()
        {
            return this._textLocation;
        }

        public void _setTextLocation(IPoint value)
        {
            this._textLocation = value;
        }

        /// <summary>
        /// Center, width and height come from the text view's rectangle. Example: a 40×20 rectangle
        /// centred at (100, 50) with angle π/2 gives a shape centred at (100, 50), 40 by 20, turned
        /// a quarter turn. A null angle gives an unturned shape.
        /// </summary>
        public _RectangleShape _rotatedRectangle()
        {
            var rect = this._textView()._getRectangle();
            var x0 = rect.center.x;
            var y0 = rect.center.y;
            var width = rect.width;
            var height = rect.height;
            var angle = _getTextAngle() ?? 0;
            return new _RectangleShape(x0, y0, width, height, angle);
        }

        public IShape _shape()
        {
            return this._rotatedRectangle();
        }

        protected virtual HAlign _hAlign()
        {
            return HAlign.left;
        }

        /// <summary>
        /// Created by the subclass on first use and cached, so _createStyle runs at most once per
        /// label.
        /// </summary>
        protected IStyle _style()
        {
            if (this._styleValue == null)
            {
                this._styleValue = this._createStyle();
            }

            return this._styleValue;
        }

        /// <summary>
        /// The text view gets a style produced by _cloneOf from _style() rather than _style()
        /// itself. It is cached like the base style.
        /// </summary>
        private IStyle __textStyle()
        {
            if (this._textStyle == null)
            {
                var _style = _StyleCloneMaker._styleCloneMaker._cloneOf(this._style());
                this._textStyle = _style;
            }
            return _textStyle;
        }

        /// <summary>
        /// Fixed padding of 16 on every side for the text view, independent of the option.
        /// </summary>
        protected IPaddingOption _paddings()
        {
            var paddingValue = 16.0;
            return _PaddingUtility._buildPadding(
                paddingValue, paddingValue, paddingValue, paddingValue);
        }

        public ITextView _textView()
        {
            if (_textViewValue == null)
            {
                // Vertical alignment is always middle, and the last argument is passed as null.
                _textViewValue =
                    new _TextView(this, this.__text,
                        this._textOverflow(),
                        this._paddings(),
                        this._hAlign(),
                        VAlign.middle,
                        this._style(),
                        this.__textStyle(),
                        this._textAlignment(),
                        null
                    );
            }

            return this._textViewValue;
        }

        /// <summary>
        /// Measurement clears the text style first, as layout and drawing also do, so all three
        /// start from the same text-style state.
        /// </summary>
        public virtual IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            render.beginTransform();
            _StyleUtility._clearTextStyle(render);

            var result = this._textView()._measure(render, suggestedSize);
            render.restoreTransform();

            return result;
        }

        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _textView()._layout(render, rectangle, context);
        }

        public virtual void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();

            _StyleUtility._clearTextStyle(render);

            _layoutContent(render, rectangle, context);

            render.restoreTransform();
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();

            _StyleUtility._clearTextStyle(render);

            var angle = _getTextAngle();
            var location = _getTextLocation();
            // bottomRotate is true when the angle points leftward (cosine below zero), for example
            // 3π/4.
            var bottomRotate = false;

            if (angle != null)
            {
                bottomRotate = GrapeCity.DataVisualization.TypeScript.Math.cos(angle.Value) < 0;
            }

            IMatrix transform = null;
            if (angle != null)
            {
                if (location != null)
                {
                    // A leftward angle is rotated by angle − π instead, along the same line but
                    // not upside down: 3π/4 becomes −π/4. Angle 0 or a missing location leaves
                    // transform null.
                    if (bottomRotate)
                    {
                        transform = _MatrixUtility._buildRotateMatrix(angle.Value - Math.PI, location);
                    }
                    else if (angle != 0.0)
                    {
                        transform = _MatrixUtility._buildRotateMatrix(angle.Value, location);
                    }
                }
            }
            // Assigned on every draw, null included, so a rotation from an earlier draw does not
            // stay on the cached text view.
            this._textView()._transform = transform;

            this._textView()._render(render, context);

            render.restoreTransform();
        }

        /// <summary>
        /// Only labels on the current z level can be hit. A point inside the rotated rectangle
        /// gives a dataLabel result. If the prediction rejects that result, null is returned
        /// without trying the base test.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            var shape = this._rotatedRectangle();
            if (shape != null)
            {
                if (_ShapeUtil._shapeContainsPoint(shape, point))
                {
                    var result = new HitTestResult(point, this, this, ElementType.dataLabel, null);
                    if (prediction != null && !prediction.predicate(result))
                    {
                        return null;
                    }
                    return result;
                }
            }
            return base._hitTest(point, currentZLevel, prediction);
        }

        public bool _getOverlap()
        {
            return this._isOverlap;
        }

        public void _setOverlap(bool value)
        {
            this._isOverlap = value;
        }

        public void _translate(double dx, double dy)
        {
            var rect = _textView()._getRectangle();
            rect.left += dx;
            rect.top += dy;
        }

        /// <summary>
        /// A label is hidden whenever its owner view is hidden, whatever its own visibility says.
        /// </summary>
        public override bool _isVisible()
        {
            var visibleToRenderLabelView = this._ownerView;
            if (!visibleToRenderLabelView._isVisible())
            {
                return false;
            }
            return base._isVisible();
        }

        public string text { get => this.__text; }
        public bool visible { get => this._visible; set => this._visible = value; }
        public IViewModel parent
        {
            get => (IViewModel)this._ownerView;
        }
        public ElementType type { get => ElementType.dataLabel; }

        /// <summary>
        /// A new one-element list is built on each access.
        /// </summary>
        public List<IShape> shapes
        {
            get => new List<IShape>() { this._shape() };
        }

        /// <summary>
        /// Both names return this view, which implements IDataLabelView and IOverlapLabelView.
        /// Other names go to the base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if ((name == "dataLabel") || (name == "overlapLabel"))
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
