/*
 * Base for rectangular elements with a border and padding. _layout stores the full rectangle,
 * shrinks it by the stroke width and the padding, and passes the inner rectangle to
 * _layoutInnerContent. _renderContent draws a background/border rectangle when there is a fill or
 * a stroke, then shrinks the same way and calls _renderInnerContent. _measure adds the border and
 * padding to the size the inner content reports. Styles are applied between beginTransform and
 * restoreTransform, and subclasses override the style, padding and inner-content hooks.
 */
using DataVisualization.options;
using System.Drawing;

// Element template, implment _View's virtual functions 
namespace DataVisualization
{
    /**
     *
     * <p>这个类表示一个矩形视图元素, 一个矩形视图元素可以具有样式和背景同时存在填充（paddings）</p>
     * 
     * <p>RectangleView的处理流程包括： Layout ——>  Render </p>
     * <p>在Layout阶段要具体实现“_applyBorderStyle”用以设定当前Element的边框样式（对应_LineStyleOption）；实现“_layoutInnerContent”用以实现该Element的Layout逻辑</p>
     * <p>在Reder阶段具体实现_applyBackgroundStyle用以设定当前Element的背景色填充（对应DataPointStyleOption）；实现“_renderInnerContent”用以绘制Element的内部视图</p>
     */
    internal class _RectangleView : _View
    {
        /// <summary>
        /// Default border: no stroke and zero width, so the base layout adds no border inset.
        /// </summary>
        protected _LineStyleOption _borderStyle() {
            return new _LineStyleOption() {
                opacity = double.NaN,
                stroke = "none",
                strokeWidth = 0,
                strokeDasharray = null
            };
        }

        /// <summary>
        /// Default 'none' background; together with the default border, base rendering draws no
        /// rectangle.
        /// </summary>
        protected string _backgroundColor() {
            return "none";
        }

        //填充
        protected virtual _PaddingOption _paddings() {
            return new _PaddingOption();
        }

        //_RectangleView's Own Functions
        public override void _layout(IRender engine, RectangleF rectangle) {
            //计算视图的真实区域（考虑Border与Padding），传递给InnerContent
            base._layout(engine, rectangle);
            
            //border & padding 
            engine.beginTransform();

            _applyBorderStyle(engine);
            RectangleF pathRect = _rectangle();

            // Inflate with a negative amount shrinks each side by strokeWidth: (0,0,100,50) with
            // stroke 2 becomes (2,2,96,46). Padding of 5 on each side then gives (7,7,86,36) for
            // the inner content.
            if (!double.IsNaN(engine.strokeWidth) && engine.strokeWidth > 0)
            {
                pathRect = RectangleF.Inflate(pathRect, (float)-engine.strokeWidth, (float)-engine.strokeWidth);
            }

            _PaddingOption padding = _paddings();
            pathRect = new RectangleF(pathRect.Left + (float)padding.left, pathRect.Top + (float)padding.top, pathRect.Width - (float)padding.left - (float)padding.right, pathRect.Height - (float)padding.top - (float)padding.bottom);

            engine.restoreTransform();

            //layout 内容
            _layoutInnerContent(engine, pathRect);
        }

        protected override void _renderContent(_RenderContext context)
        {

            RectangleF rectangle = _rectangle();
            // Empty or negative areas draw nothing, inner content included.
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return;
            }

            IRender renderEngine = context._render();

            renderEngine.beginTransform();
            //边框样式
            _applyBorderStyle(renderEngine);

            //样式
            _applyBackgroundStyle(renderEngine);

            //bounds rect
            RectangleF pathRect = rectangle;

            //如果是fill，绘制背景边框样式
            if ((renderEngine.fill != null && renderEngine.fill.ToString() != "transparent" && renderEngine.fill.ToString() != "none") || (!double.IsNaN(renderEngine.strokeWidth) && renderEngine.strokeWidth > 0))
            {
                // The rectangle is inset by half the stroke so the stroke's outer edge meets the
                // bounds: stroke 4 on (0,0,100,50) draws (2,2,96,46). The inner area is then inset
                // by the full stroke.
                renderEngine.drawRect(rectangle.Left + renderEngine.strokeWidth / 2, rectangle.Top + renderEngine.strokeWidth / 2, rectangle.Width - renderEngine.strokeWidth, rectangle.Height - renderEngine.strokeWidth, "", null, "");
                pathRect = RectangleF.Inflate(rectangle, (float)-renderEngine.strokeWidth, (float)-renderEngine.strokeWidth);
            }

            renderEngine.restoreTransform();

            //padding 
            _PaddingOption padding = _paddings();
            // Padding is subtracted after the border inset, as in _layout, so both produce the
            // same inner rectangle.
            pathRect = new RectangleF(pathRect.Left + (float)padding.left, pathRect.Top + (float)padding.top, pathRect.Width - (float)padding.left - (float)padding.right, pathRect.Height - (float)padding.top - (float)padding.bottom);

            _renderInnerContent(context, pathRect);
        }

        //计算功能
        public SizeF _measure(IRender engine, SizeF suggestedSize) {
            SizeF size = new SizeF(0, 0);
            engine.beginTransform();
            //border & padding 
            _applyBorderStyle(engine);
            // The border counts twice per axis, once per side, and is removed from the space
            // offered to the inner content. Example: suggested 200x100, stroke 1, padding 10 all
            // round: the inner content is offered 178x78, and the result is its size plus 22 on
            // each axis.
            if (!double.IsNaN(engine.strokeWidth) && engine.strokeWidth > 0)
            {
                size.Width += (float)engine.strokeWidth * 2;
                size.Height += (float)engine.strokeWidth * 2;
                suggestedSize.Width -= (float)engine.strokeWidth * 2;
                suggestedSize.Height -= (float)engine.strokeWidth * 2;
            }

            _PaddingOption padding = _paddings();

            size.Width += (float)(padding.left + padding.right);
            size.Height += (float)(padding.top + padding.bottom);
            suggestedSize.Width -= (float)(padding.left + padding.right);
            suggestedSize.Height -= (float)(padding.top + padding.bottom);
            engine.restoreTransform();

            //measure innercontent 
            SizeF measureSize = _measureInnerContent(engine, suggestedSize);
            size.Width += measureSize.Width;
            size.Height += measureSize.Height;

            return size;
        }

        //子类需要实现的方法

        //实现内容布局在这个方法
        protected virtual void _layoutInnerContent(IRender engine, RectangleF rectangle) {

        }

        //实现内容绘制在这个方法
        protected virtual void _renderInnerContent(_RenderContext context, RectangleF rectangle) {

        }

        protected virtual SizeF _measureInnerContent(IRender engine, SizeF suggestedSize) {
            // Default inner content takes no space, so the measured size is only border and
            // padding.
            return new SizeF(0,0);
        }

        //实现Border样式在这个方法
        protected virtual void _applyBorderStyle(IRender engine) {

            Utils._applyStyle(engine, _borderStyle());
        }
        //实现背景色样式在这个方法
        protected virtual void _applyBackgroundStyle(IRender engine) {
            Utils._applyStyle(engine, new _DataPointStyleOption()
            {
                fill = _backgroundColor()
            });
        }
    }
}
