/*
 * Draws a rectangle with a border and optional padding, and hosts inner content that subclasses
 * supply through measure, layout and render hooks. Measuring adds border and padding space to the
 * content's size, after first taking that space out of the size offered to the content. Layout
 * stores the rectangle and gives the content the area left inside the border width and paddings.
 * Drawing paints the border and background, then renders the content inside the paddings. The
 * border width is read from the render after _applyBorderStyle, so overriding that method changes
 * the space reserved.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BorderedRectangleView<TOwnerView> : _RectangleView<TOwnerView>, IBorderedRectangleView where TOwnerView:IView
    {
        public _BorderedRectangleView(TOwnerView ownerView) 
            : base(ownerView)
        {
        }

        /// <summary>
        /// Null by default, meaning no padding. Every padding calculation skips a null value.
        /// </summary>
        protected virtual IPaddingOption _paddings()
        {
            return null;

        }

        /// <summary>
        /// The stroke width comes from this._getRectangle(), not from the rectangle argument, so
        /// _layout must store the rectangle first. restoreTransform is called before the inner
        /// layout, so the border style is applied only to read the stroke width.
        /// </summary>
        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();

            this._applyBorderStyle(render);
            var innerRectangle = this._calculateInnerRectangle(render, this._getRectangle());

            render.restoreTransform();
            this._layoutInnerContent(render, innerRectangle, context);
        }

        public virtual IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // A null size defaults to 38 by 38. Otherwise a clone is changed, so the caller's size
            // keeps its values.
            if (suggestedSize == null)
            {
                suggestedSize = new _Size(38, 38);
            }
            else
            {
                suggestedSize = suggestedSize.clone();
            }

            #region calculate borders
            ISize size = new _Size(0, 0);

            render.beginTransform();
            this._applyBorderStyle(render);
            // Border space is reserved only for a positive stroke width.
            if (render.strokeWidth!=null && render.strokeWidth.Value > 0)
            {
                var borderWidth = (double)render.strokeWidth.Value;

                suggestedSize.width -= (borderWidth) * 16;
                size.width += (borderWidth) * 16;
                suggestedSize.height -= (borderWidth) * 16;
                size.height += (borderWidth) * 16;
            }
            var paddings = _paddings();
            // Example: paddings of 4 on every side add 8 to each dimension of the result and take
            // 8 from each dimension offered to the content.
            if (paddings != null)
            {
                size.width += paddings.left.value + paddings.right.value;
                suggestedSize.width -= paddings.left.value + paddings.right.value;
                size.height += paddings.top.value + paddings.bottom.value;
                suggestedSize.height -= paddings.top.value + paddings.bottom.value;
            }
            render.restoreTransform();
            #endregion calculate borders

            // The content is measured in the reduced size, and its size is added to the reserved
            // border and padding space.
            var innerMeasureResult = this._measureInnerContent(render, suggestedSize);

            size.height += innerMeasureResult._size.height;
            size.width += innerMeasureResult._size.width;

            return new _RectangleViewMetricsResult(size);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            this._applyBorderStyle(render);

            this._applyBackgroundStyle(render);

            // Cloned so that shrinking it by the border does not change the stored rectangle.
            var rect = this._getRectangle().clone();

            // The rectangle is drawn when there is a visible fill or a positive stroke. With the
            // default background fill of none, only a positive stroke draws it.
            if (!_ColorUtility._isTransparent(render.fill) || !(render.strokeWidth == null || render.strokeWidth.Value <= 0))
            {
                var x0 = rect.left;
                var y0 = rect.top;
                var width = rect.width;
                var height = rect.height;
                var borderWidth = (double)render.strokeWidth.Value;

                render.drawRect(
                    x0 + borderWidth / 16,
                    y0 + borderWidth / 16,
                    width - borderWidth,
                    height - borderWidth,
                    null,
                    null);

                rect.inflate(-borderWidth, -borderWidth);
            }
            render.restoreTransform();

            // Paddings are removed after the border, so the content sits inside both.
            this._renderInnerContent(render, this._calculateExcludedPaddingsRectangle(rect, this._paddings()), context);
        }

        protected virtual void _layoutInnerContent(IRender render, IRectangle excludedPaddingsRectangle, IRenderContext context)
        {
        }

        protected virtual void _renderInnerContent(IRender render, IRectangle excludedPaddingsRectangle, IRenderContext context)
        {
        }

        protected virtual IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
        {
            return new _RectangleViewMetricsResult(new _Size(0, 0));
        }

        protected virtual void _applyBorderStyle(IRender render)
        {
            _StyleUtility._applyStyle(render, _ViewUtility._defaultBorderStyle());
        }

        protected virtual void _applyBackgroundStyle(IRender render)
        {
            _StyleUtility._applyFill(render, _CssColor._none());
        }

        /// <summary>
        /// Expects the border style to be applied to render already, since the stroke width is read
        /// from it.
        /// </summary>
        protected IRectangle _calculateInnerRectangle(IRender render, IRectangle rectangle)
        {
            var innerRectangle = rectangle.clone();

            if (render.strokeWidth != null)
            {
                if (render.strokeWidth > 0)
                {
                    var borderWidth = (double)render.strokeWidth.Value;
                    innerRectangle.inflate(-borderWidth, -borderWidth);
                }
            }

            return this._calculateExcludedPaddingsRectangle(innerRectangle, this._paddings());
        }

        /// <summary>
        /// Example: rectangle (0, 0, 100, 50) with paddings of 5 gives (5, 5, 90, 40). Null
        /// paddings return the same instance, not a copy. Results are not clamped at zero.
        /// </summary>
        protected IRectangle _calculateExcludedPaddingsRectangle(IRectangle rectange, IPaddingOption paddings)
        {
            if (paddings != null)
            {
                return new _Rectangle(
                    rectange.left + paddings.left.value,
                    rectange.top + paddings.top.value,
                    rectange.width - paddings.left.value - paddings.right.value,
                    rectange.height - paddings.top.value - paddings.bottom.value);
            }
            return rectange;
        }

        public virtual void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._setRectangle(rectangle);
            this._layoutContent(render, rectangle, context);
        }
    }
}
