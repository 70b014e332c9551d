/*
 * Decides, while a gesture notification is being previewed, whether the container's gesture device
 * should stay on. When the container itself is the source and the gesture point falls outside this
 * border's rectangle or on the container's size grip, the WindowsGestureDevice is turned off.
 * ShouldProcessGesture converts the container point with PointContainerToVisual before any hit
 * test is made.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;



namespace GrapeCity.Win.Views
{
    internal class DateTimePickerBorder : ControlBorder
    {
        protected override void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewGestureNotify(e, context);
            // Only gestures sent by the container are checked; gestures from any other source pass
            // through untouched after the base handling.
            if (context.OriginalSource == this.Container)
            {
                bool shouldProcessGesture = this.ShouldProcessGesture(e.Location);
                if (!shouldProcessGesture)
                {
                    this.DisableGesture();
                }
            }
        }

        private void DisableGesture()
        {
            // A null container, or a gesture device of another type, leaves everything unchanged.
            if (this.Container == null)
            {
                return;
            }
            WindowsGestureDevice windowsGestureDevice = this.Container.Gesture as WindowsGestureDevice;
            if (windowsGestureDevice != null)
            {
                windowsGestureDevice.Enabled = false;
            }
        }

        protected virtual bool ShouldProcessGesture(Point position)
        {
            bool result = false;
            Rectangle rectangle = new Rectangle(this.Location, this.Size);
            if (rectangle.Contains(this.PointContainerToVisual(position)))
            {
                FrameElementContainer frameElementContainer = this.Container as FrameElementContainer;
                if (frameElementContainer != null)
                {
                    // For a FrameElementContainer, a point on the size grip yields false, so a
                    // touch on the grip turns gestures off; any other container accepts every
                    // point inside the rectangle.
                    return !frameElementContainer.GetSizeGripBounds().Contains(this.PointContainerToVisual(position));
                }
                result = true;
            }
            return result;
        }
    }
}
