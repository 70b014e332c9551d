/*
 * Base for behaviors: every input handler is an empty virtual method, so a subclass overrides only
 * the events it handles, and all subclasses share one view-to-page conversion.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using DrawingRect = System.Drawing.Rectangle;
namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    using System;

    internal abstract class BehaviorBase : IBehavior
    {
        public virtual void OnMouseMove(BehaviorMouseEventArgs e){}
        public virtual void OnMouseUp(BehaviorMouseEventArgs e){}
        public virtual void OnMouseDown(BehaviorMouseEventArgs e){}
        public virtual void OnMouseWheel(BehaviorMouseEventArgs e){}
        public virtual void OnDoubleClick(BehaviorMouseEventArgs e){}
        public virtual void ProcessCmdKey(BehaviorKeyboardEventArgs e){}
        public virtual void OnGesture(GestureEventArgs e) { }
        public virtual void OnGestureNotify(EventArgs e) { }

        /// <summary>
        /// Divides view pixels by the screen DPI on each axis, giving inches; (192, 96) at 96 DPI
        /// becomes (2, 1).
        /// </summary>
        protected static PointF PagePointFromView(Point ptView)
        {
            var dpi = GraphicsPageView.ScreenResolution;
            return new PointF((float) (ptView.X/dpi.X), (float) (ptView.Y/dpi.Y));
        }
    }
}
