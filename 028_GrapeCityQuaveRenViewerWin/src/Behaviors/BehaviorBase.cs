/*
 * Provides empty virtual handlers for every IBehavior event, so a subclass overrides only the
 * events it needs. It also has a helper that maps a view point to page coordinates.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    /// <summary>
    /// Abstract base class for ViewerControl behaviors
    /// </summary>
	internal abstract class BehaviorBase : IBehavior
    {
		public virtual void OnMouseMove(BehaviorMouseEventArgs e)	{}
		public virtual void OnMouseUp(BehaviorMouseEventArgs e)		{}
		public virtual void OnMouseDown(BehaviorMouseEventArgs e)	{}
		public virtual void OnMouseWheel(BehaviorMouseEventArgs e)	{}
		public virtual void OnDoubleClick(BehaviorMouseEventArgs e)	{}
		public virtual void ProcessCmdKey(BehaviorKeyboardEventArgs e) {}
		public virtual void OnGesture(GestureEventArgs e) {}
        public virtual void OnGestureNotify(EventArgs e) {}

		
		protected static PointF PagePointFromView(Point ptView)	
		{
			var resolution = GraphicsPageView.ScreenResolution;
			// Each axis is divided by the screen resolution; with a resolution of 96 on both axes,
			// view point (192, 48) becomes (2, 0.5).
			return new PointF((float)(ptView.X / resolution.X),(float)(ptView.Y / resolution.Y));
		}
    }
}
