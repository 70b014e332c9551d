/*
 * Changes a zoom factor through an injected getter and setter, keeping results between 0.1 and 8.
 * Ctrl plus the mouse wheel changes it in steps of 0.1, and pinch gestures multiply it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class ZoomBehavior : BehaviorBase
    {
        private const float Step = 0.1f;
        private const float MaxZoom = 8f;
        private readonly Func<float> _zoomgetter;
        private readonly Action<float, Point> _zoomsetter;

        public ZoomBehavior(Func<float> zoomgetter, Action<float, Point> zoomsetter)
        {
            _zoomgetter = zoomgetter;
            _zoomsetter = zoomsetter;
        }

        public override void OnMouseWheel(BehaviorMouseEventArgs e)
        {
            if (e.Handled) return;
            var zoom = _zoomgetter();

            if ((e.ModifierKeys & Keys.Control) == Keys.Control)
            {
                // Each wheel event moves by one step whatever the delta's size: at 7.95, zooming
                // in gives min(8, 8.05) = 8. The event is consumed whenever Ctrl is held, even at
                // a limit.
                if (e.Delta > 0 && zoom < MaxZoom)
                {
                    _zoomsetter(Math.Min(MaxZoom, zoom + Step), Point.Empty);
                }
                else if (e.Delta < 0 && zoom > Step)
                {
                    _zoomsetter(Math.Max(Step, zoom - Step), Point.Empty);
                }
                e.Handled = true;
            }
            base.OnMouseWheel(e);
        }

        public override void OnGesture(GestureEventArgs e)
        {
            if (e.Handled) return;
            if (e.GestureType == GestureType.Zoom)
            {
                if (e.ZoomFactor != 1)
                {
                    // The gesture scales the current zoom and is anchored at the gesture center. A
                    // factor of 2 at zoom 5 gives 10, which is clamped to 8.
                    var newZoom = (float)e.ZoomFactor * _zoomgetter();
                    if (newZoom > MaxZoom)
                    {
                        newZoom = MaxZoom;
                    }
                    else if (newZoom < Step)
                    {
                        newZoom = Step;
                    }
                    _zoomsetter(newZoom, e.Center);
                }
                e.Handled = true;
            }
            base.OnGesture(e);
        }
    }
}
