/*
 * Before base mouse-down handling, a left-button press on a frame element moves focus to the
 * owning control if it lacks focus, unless a hit test reports the press inside the drop-down.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;

namespace GrapeCity.Win.Views
{
    class InputComboView : InputComboContainer
    {
        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left 
                && context.Destination is FrameElementContainer)
            {
                ControlBase c = Container as ControlBase;
                if (c != null && !c.Focused)
                {
                    FrameElementContainer frame = (FrameElementContainer)context.Destination;
                    // The mouse location is relative to the control, so it is converted through
                    // screen coordinates into the frame's client coordinates before the hit test.
                    if (!NonclientHitTestInDropDown(frame,
                        frame.PointToClient(c.PointToScreen(e.Location))))
                    {
                        c.Focus();
                    }
                }
            }
            base.OnPreviewMouseDown(e, context);
        }

        /// <summary>
        /// Returning false by default means every qualifying press takes focus; overrides can
        /// exclude drop-down regions.
        /// </summary>
        public virtual bool NonclientHitTestInDropDown(FrameElementContainer frame, System.Drawing.Point point)
        {
            return false;
        }
    }
}
