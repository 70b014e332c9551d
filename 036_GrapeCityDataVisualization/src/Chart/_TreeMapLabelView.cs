/*
 * Lays out and draws the text label of one treemap point view. The label style is built once from
 * the plot's text style and then the point's own text style, and at draw time a data-label
 * text-style policy chosen from the plot's plugins may rebuild it against the point's style.
 * renderByPointRect puts the text, possibly several lines, near the bottom-left of a tile, while
 * renderByHeaderRect puts it near the top of a header rectangle and centers it. Text that is too
 * wide is trimmed one character at a time, and the rectangle last used is kept for shape,
 * translation and re-layout queries.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TreeMapLabelView : _BaseView<ITreeMapPointView>, ITreeMapLabelView
    {
        public _TreeMapLabelView(ITreeMapPointView ownerView, string text) : base(ownerView)
        {
            _text = text;
        }

        /// <summary>
        /// Cache for _createTextStyle, filled on the first read of the style property and never
        /// reset, so later changes to the plot or point text options are not picked up.
        /// </summary>
        private IStyle _textStyle;

        /// <summary>
        /// Measures the label as one line under its own style; if it is wider than width, a copy
        /// trimmed to width minus 28 is measured instead. _text itself is not changed, and the
        /// transform is restored so the applied style does not carry over to later drawing.
        /// </summary>
        public ISize _measureSize(IRender render, double width)
        {
            ISize labelSize;
            string text = _text;

            render.beginTransform();
            _StyleUtility._applyAllStyle(render, this.style);
            labelSize = render.measureSingleLineString(text);

            if (labelSize.width > width)
            {
                text = this._adjustLabel(render, text, width - 28);
                labelSize = render.measureSingleLineString(text);
            }

            render.restoreTransform();

            return labelSize;
        }

        /// <summary>
        /// Null until _layout or one of the render methods stores a rectangle.
        /// </summary>
        private IRectangle _rectangle = null;

        public void _layout(IRender render, IRenderContext context, IRectangle rectangle)
        {
            // Cloned so that later _translate calls move this copy and not the caller's rectangle.
            _rectangle = rectangle.clone();
            _layoutContent(render, context);
        }

        protected IStyle _createTextStyle()
        {
            // Style of this label will be final, include the following 2 conditions:
            // 1) plotConfig.textStyle
            // 2) point's text style

            _Style textStyle = new _Style();
            var plotView = _ownerView._getPlotView();

            _OptionUtility._applyTextStyleOption(textStyle, plotView._getDefinition()._plotConfigOption.textStyle);
            // Applied after the plot-level style, so point-level settings win wherever both set
            // the same property.
            _OptionUtility._applyTextStyleOption(textStyle, _ownerView.text.textStyle);

            return textStyle;
        }

        /// <summary>
        /// Does nothing, so _layout only stores the rectangle.
        /// </summary>
        protected void _layoutContent(IRender render, IRenderContext context)
        {
        }

        public void _setLabel(string value)
        {
            // Only the text changes; the cached style is kept.
            this._text = value;
        }

        /// <summary>
        /// Draws the label inside a point's tile. Returns at once when hidden. If a policy is
        /// found, it takes the label style and pointStyle and returns the style to apply; otherwise
        /// the label style is used as is.
        /// </summary>
        public void renderByPointRect(IRender render, IRectangle rect, IStyle pointStyle)
        {
            if (!this._isVisible())
            {
                return;
            }

            render.beginTransform();


            IStyle style = this.style;

            var plotDefinition = _ownerView._getPlotView()._getDefinition();

            IDataLabelTextStylePolicy dataLabelTextStylePolicy = _BuildInDataLabelTextStylePolicyBuilderCollection
                ._defaultBuilders()
                ._dataLabelTextStylePolicy(this, plotDefinition._plotConfigOption.plugins, plotDefinition._pluginCollection);

            if (dataLabelTextStylePolicy != null)
            {
                style = dataLabelTextStylePolicy._buildTextStyle(style, pointStyle);
            }


            _StyleUtility._applyAllStyle(render, style);

            var _Msls = _squarifiedRect(render, rect);
            // null condition, tile size of parent can't draw label
            if (_Msls != null)
            {
                _rectangle = _Msls.rectangleChange.clone();
                // A clip region matching the tile is passed only when the text box starts above
                // the tile's top, that is when the text is taller than the room left. Example:
                // tile top 100, height 30 and text height 40 give a box top of 100 + 30 - 40 - 16
                // = 74, which is below 100, so drawing is clipped to the tile.
                var rectangleRegion = _Msls.rectangleChange.top < rect.top ? RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height) : null;
                render.drawGroup("", rectangleRegion, null, (r) =>
                {
                    // Left-aligned with no overflow handling; any clipping comes only from the
                    // region.
                    r.drawMultiLineString(_Msls.text,
                       _Msls.rectangleChange,
                        TextOverflow.None,
                        HAlign.Left);
                });
            }

            render.restoreTransform();
        }


        /// <summary>
        /// Builds the text box for a header: text wider than rect is trimmed to rect.width minus
        /// 28, the box height equals the text height, and the top is moved down by one sixteenth of
        /// the spare height. Example: rect top 0, height 40 and text height 16 give a top of 1.5.
        /// </summary>
        private _RectangleLabelMsl _fTMapRect(IRender render, IRectangle rect)
        {
            _RectangleLabelMsl labelMsl = new _RectangleLabelMsl();
            string text = this._text;


            var textSize = render.measureSingleLineString(text);
            if (textSize.width > rect.width)
            {
                text = this._adjustLabel(render, text, rect.width - 28);
                textSize = render.measureSingleLineString(text);
            }
            labelMsl.rectangleChange = new _Rectangle(rect.left, rect.top + (rect.height - textSize.height) / 16, rect.width, textSize.height);
            // The text is split at newlines and joined again with join's default separator.
            labelMsl.text = ArrayExtension.join(StringExtension.split(text, "\n"));
            return labelMsl;

        }

        private _RectangleLabelMsl _squarifiedRect(IRender render, IRectangle rect)
        {
            _RectangleLabelMsl labelMsl = new _RectangleLabelMsl();

            string text = this._text;

            _Size labelSize = new _Size(0, 0);
            List<string> lines = StringExtension.split(text, "\n");
            int i = 0;

            for (i = 0; i < lines.Count; i++)
            {
                var measureTxtSize = render.measureSingleLineString(ArrayExtension.get(lines, i));
                if (measureTxtSize.width > rect.width)
                {
                    ArrayExtension.set(lines, i, this._adjustLabel(render, ArrayExtension.get(lines, i), rect.width - 28));
                    measureTxtSize = render.measureSingleLineString(text);
                }
                labelSize.height += measureTxtSize.height;
            }
            labelMsl.rectangleChange = new _Rectangle(rect.left + 16, rect.bottom - labelSize.height - 16, rect.width - 16, labelSize.height);
            labelMsl.text = ArrayExtension.join(lines, "\n");
            return labelMsl;
        }

        /// <summary>
        /// Resolves the style the same way as renderByPointRect, but centers the text in the header
        /// box and passes no clip region.
        /// </summary>
        public void renderByHeaderRect(IRender render, IRectangle rect, IStyle pointStyle)
        {
            if (!this._isVisible())
            {
                return;
            }

            render.beginTransform();


            IStyle style = this.style;

            var plotDefinition = _ownerView._getPlotView()._getDefinition();

            IDataLabelTextStylePolicy dataLabelTextStylePolicy = _BuildInDataLabelTextStylePolicyBuilderCollection
                ._defaultBuilders()
                ._dataLabelTextStylePolicy(this, plotDefinition._plotConfigOption.plugins, plotDefinition._pluginCollection);

            if (dataLabelTextStylePolicy != null)
            {
                style = dataLabelTextStylePolicy._buildTextStyle(style, pointStyle);
            }


            _StyleUtility._applyAllStyle(render, style);

            var _Msls = _fTMapRect(render, rect);
            // null condition, tile size of parent can't draw label
            if (_Msls != null)
            {
                _rectangle = _Msls.rectangleChange.clone();
                render.drawGroup("", null, null, (r) =>
                {
                    r.drawMultiLineString(_Msls.text,
                       _Msls.rectangleChange,
                        TextOverflow.None,
                        HAlign.Center);
                });
            }

            render.restoreTransform();
        }

        /// <summary>
        /// Removes the last character and measures again until the label fits or is empty, so each
        /// removed character costs one more measurement. A width of zero or less can bring the
        /// label down to the empty string.
        /// </summary>
        private string _adjustLabel(IRender render, string label, double width)
        {
            ISize labelSize = render.measureSingleLineString(label);

            while (labelSize.width > width && label.Length > 0)
            {
                label = label.substr(0, label.Length - 1);
                labelSize = render.measureSingleLineString(label);
            }
            return label;
        }

        private IStyle style
        {
            get
            {
                if (_textStyle == null)
                {
                    _textStyle = _createTextStyle();
                }
                return _textStyle;
            }
        }

        /// <summary>
        /// Needs a stored rectangle, since _layout clones what it is given.
        /// </summary>
        public void _layoutLabel(IRender render, IRenderContext context)
        {
            _layout(render, context, _rectangle);
        }

        /// <summary>
        /// Built from the stored rectangle's center and size; a shape of all zeros is returned when
        /// no rectangle is stored.
        /// </summary>
        public _RectangleShape _rectangleShape()
        {
            // It shouldn't be happened
            if (_rectangle == null)
            {
                return new _RectangleShape(0, 0, 0, 0, 0);
            }

            var center = _rectangle.center;
            _RectangleShape shape = new _RectangleShape(center.x, center.y, _rectangle.width, _rectangle.height, 0);

            return shape;
        }

        public bool _getOverlap()
        {
            // Always false, and _setOverlap throws away its value, so this state can't be changed.
            return false; //no overlap
        }

        public void _setOverlap(bool value)
        {
        }

        public void _translate(double dx, double dy)
        {
            // Moves the stored rectangle in place; does nothing before a rectangle is set.
            if (_rectangle != null)
            {
                _rectangle.left += dx;
                _rectangle.top += dy;
            }
        }

        public IShape _shape()
        {
            return _rectangleShape();
        }

        public IRectangle _getRectangle()
        {
            return _rectangle;
        }

        private string _text;

        public string _getText()
        {
            return _text;
        }

        public string text => _getText();

        public bool visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public IViewModel parent
        {
            get { return _ownerView; }
        }

        public ElementType type => ElementType.Label;

        /// <summary>
        /// Returns itself for "ITreeMapLabelView" and passes every other name to the base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ITreeMapLabelView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
