/*
 * A Sandbox for the combo list whose input handler acts only on mouse down; key and focus messages
 * are dropped. On a mouse down aimed at this sandbox, it hit-tests the point to find the element
 * under it and captures the mouse to that element when no capture is active. It then sends
 * transformed arguments to Controller.MouseDown and calls Update.
 */
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Drawing;


namespace GrapeCity.Win.Views
{
    internal class ComboListSandbox : Sandbox
    {
        protected class ComboListSandboxInputable : Inputable
        {
            public ComboListSandboxInputable(Sandbox sandBox)
                : base(sandBox)
            {

            }

            public override void MouseDown(MouseEventArgs arguments, ElementMessageContext context)
            {
                ComboListSandbox sandbox = _sandBox as ComboListSandbox;
                // Ignores the message unless the sandbox has a controller and is the message's
                // destination.
                if (sandbox != null && sandbox._controller != null && (object)sandbox == (object)context.Destination)
                {
                    // Handled gates only the capture change; the controller call below still runs
                    // for a handled message.
                    if ((object)sandbox == (object)context.Destination && !context.Handled)
                    {
                        MouseDevice mouse = sandbox.Container.Mouse;
                        // The point is converted from container to sandbox coordinates before hit
                        // testing.
                        IElement newCapturedElement = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(sandbox, DisplayDevice.PointContainerToElement(sandbox, new Point(arguments.X, arguments.Y)));
                        // An existing capture on a non-null element is left in place, so the press
                        // does not move capture to another element.
                        if (!mouse.Capture || mouse.CapturedElement == null)
                        {
                            if ((object)mouse.CapturedElement != (object)newCapturedElement)
                            {
                                mouse.CapturedElement = newCapturedElement;
                                if (!mouse.Capture)
                                {
                                    mouse.Capture = true;
                                }
                            }
                        }
                    }
                    sandbox.Controller.MouseDown(sandbox.Module, TransformArgs(arguments));
                    sandbox.Update();
                }
            }
            /// <summary>
            /// The key handlers are empty, so keyboard messages reaching this sandbox do nothing
            /// here.
            /// </summary>
            public override void KeyDown(KeyEventArgs arguments, ElementMessageContext context)
            {
            }

            public override void KeyPress(KeyPressEventArgs arguments, ElementMessageContext context)
            {
            }

            public override void KeyUp(KeyEventArgs arguments, ElementMessageContext context)
            {
            }

            public override void GotFocus(System.EventArgs arguments, ElementMessageContext context)
            {
                return;
            }

            public override void LostFocus(System.EventArgs arguments, ElementMessageContext context)
            {
                return;
            }
        }

        /// <summary>
        /// Supplies the mouse-only handler above as this sandbox's Inputable.
        /// </summary>
        protected override Inputable CreateInputalbeObject()
        {
            return new ComboListSandboxInputable(this);
        }
    }
}
