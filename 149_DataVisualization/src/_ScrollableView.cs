/*
 * Base for views whose content scrolls. Hit tests are shifted by the scroll offsets, and the class
 * also keeps a z-index and a logical-size hook.
 */
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    /**
     *可滚动的视图
     */
    internal class _ScrollableView : _RectangleView
    {
        private double ___scrollX;
        private double ___scrollY;
        private double ___zIndex;
        private RectangleF ___dirtyRect;

        public _ScrollableView()
        {
            ___scrollX = 0;
            ___scrollY = 0;
        }
        protected virtual bool enable() {
            return true;
        }
        /**
         * 视图的zindex，zindex设定为适当最小值
         */
        public double _zIndex(params double[] zIndex) {
            // With no argument it reads the z-index; otherwise it stores and returns the first
            // value.
            if (zIndex.Length == 0) {
                return ___zIndex;
            }
            ___zIndex = zIndex.FirstOrDefault();
            return zIndex.FirstOrDefault();
        }
        /**
         * 计算画布中的滚动区域
         */
        protected virtual SizeF _getLogicSize() {
            return new SizeF(0,0);
        }
        /**
         * 测试滚动事件
         */
        public HitTestEventArgs _onHitted(MotionEvent mEvent) {

            // Adds the scroll offsets so a point in view coordinates maps to content coordinates:
            // scrollX 20 and event x 5 are tested at x 25.
            return onHitted(new MotionEvent(mEvent.action,___scrollX + mEvent.x,___scrollY + mEvent.y));
        }
    }
}
