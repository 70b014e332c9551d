/*
 * Base view that the other views extend. _layout only stores the rectangle. _render skips
 * invisible views and wraps the content in a named group on the engine when _className returns a
 * name. onHitted reports this view for any point inside its rectangle. Layout must run before
 * render and hit testing, since both read the stored rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.options;
using System.Linq;

namespace DataVisualization
{
    /**
    * 
    * <p>这个类表示一个视图元素, 一个视图元素是最基本的元素，可以渲染到画板（实现IRender接口）上,代表了Element的所有处理流程。</p>
    * 
    * <p>View的处理流程包括： Layout ——>  Render ——> Handle Event（Hit Test）</p>
    * <p>在Layout阶段通过实现“_layout”用以实现布局逻辑位置，大小</p>
    * <p>在Render阶段通过实现“_renderContent”用以实现绘制逻辑</p>
    * <p>在Event 阶段实现“onHitted”用以实现响应逻辑</p>
    */


    internal class _View
    {
        private RectangleF ___rectangle ;
        private bool ___visible  = true;
        private bool ___hover = false;
        public double opacity = double.NaN;
        public bool ___preparingAnimation = false;
        public string id;

        public _View()
        {
            this.___rectangle = new RectangleF(0, 0, 0, 0);
        }

        public virtual IShape Shape
        {
            get{
                // Builds a new shape from the current rectangle on each read.
                return new RectangleShape(_rectangle());
            }
        }
      
        public virtual bool _visible(params bool[] value)
        {
            if (value.Length == 0)
            {
                return ___visible;
            }

            // Setting returns the new value only when it changes. Setting the value it already has
            // returns false, so _visible(true) on a visible view returns false.
            if (___visible != value.FirstOrDefault())
            {
                ___visible = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
            return false;
        }

        public bool _hover(params bool[] value)
        {
            if (value.Length == 0)
            {
                return ___hover;
            }
            // Same rule as _visible: false whenever the value does not change.
            if (___hover != value.FirstOrDefault())
            {
                ___hover = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
            return false;
        }

        //布局视图的绘制区域
        public RectangleF _rectangle(params RectangleF[] value)
        {
            if (value.Length == 0)
            {
                return ___rectangle;
            }

            // Setting stores and returns the first value; any further values are ignored.
            ___rectangle = value.FirstOrDefault();
            return value.FirstOrDefault();
        }

        //判断是否需要DOM元素
        protected virtual String _className()
        {
            return null;
        }
        //视图的裁剪path
        public virtual string _clipId()
        {
            return null;
        }

        //视图布局方法
        public virtual void _layout(IRender engine, RectangleF rectangle)
        {
            _rectangle(rectangle);
        }

        public virtual void _render(_RenderContext context)
        {
            // Invisible views render nothing, inner content included.
            if (!_visible())
            {
                return;
            }

            String className = this._className();
            // A non-null class name wraps the content in a named group; null draws it directly.
            if (className != null)
            {
                context._render();
                context._render().startGroup(className, "", false);
                this._renderContent(context);
                context._render().endGroup();
            }
            else
            {
                this._renderContent(context);
            }
        }

        protected virtual void _renderContent(_RenderContext context) {
        }

        //事件处理方法
        internal virtual HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Reports this view as the hit element with an empty element-type list, which
            // containers such as the plot area add to.
            if (mEvent.contains(_rectangle()))
            {
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), null, null, this, new List<ElementType>(), null, null);
            }
            return null;
        }
    }
}
