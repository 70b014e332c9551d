/*
 * Carries out element display requests on the owning WinForms Control. Invalidate marks the area
 * and its children for repaint, Update forces pending paints, and Validate does nothing. Scroll
 * moves pixels with ScrollWindowEx and then invalidates the strip the move uncovered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal class WindowsDisplayDevice : ElementDisplayDevice
    {
        public WindowsDisplayDevice(IElementContainer owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Passing true also invalidates child controls inside the rectangle.
        /// </summary>
        public override void Invalidate(Rectangle rectangle)
        {
            (Owner as Control).Invalidate(rectangle,true);
        }

        public override void Validate(Rectangle rectangle)
        {
        }

        public override void Update()
        {
            (Owner as Control).Update();
        }

        public override void Scroll(int xOffset, int yOffset, Rectangle scrollRectangle, Rectangle clipRectangle)
        {
            // The default scroll invalidates and erases the uncovered area and moves child windows
            // along with the pixels.
            ScrollOption option = ScrollOption.SW_INVALIDATE | ScrollOption.SW_SCROLLCHILDREN | ScrollOption.SW_ERASE;
            Scroll(xOffset, yOffset, scrollRectangle, clipRectangle, option);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void Scroll(int xOffset, int yOffset, Rectangle scrollRectangle, Rectangle clipRectangle, ScrollOption option)
        {
            // Nothing happens until the owner has a window handle.
            if (Owner is IWin32Window && ((IWin32Window)Owner).Handle != IntPtr.Zero)
            {
                NativeMethods.RECT rc = new NativeMethods.RECT(scrollRectangle);
                NativeMethods.RECT clip = new NativeMethods.RECT(clipRectangle);
                UInt32 dwFlags = (uint)option;

                UnsafeNativeMethods.ScrollWindowEx(((IWin32Window)Owner).Handle, xOffset, yOffset, ref rc, ref clip, IntPtr.Zero, IntPtr.Zero, dwFlags);

                // The uncovered strip lies on the side the content moved away from, clipped to
                // clipRectangle. With a scroll rectangle of (0,0,100,50), xOffset 10 invalidates
                // (0,0,10,50), and xOffset -10 invalidates (90,0,10,50).
                if (xOffset > 0)
                {
                    Invalidate(Rectangle.Intersect(clipRectangle, new Rectangle(scrollRectangle.Left, scrollRectangle.Top, xOffset, scrollRectangle.Height)));
                }
                else if (xOffset < 0)
                {
                    Invalidate(Rectangle.Intersect(clipRectangle, new Rectangle(scrollRectangle.Right + xOffset, scrollRectangle.Top, -xOffset, scrollRectangle.Height)));
                }
                // Vertical offsets are handled the same way, so a diagonal scroll invalidates both
                // a column strip and a row strip.
                if (yOffset > 0)
                {
                    Invalidate(Rectangle.Intersect(clipRectangle, new Rectangle(scrollRectangle.Left, scrollRectangle.Top, scrollRectangle.Width, yOffset)));
                }
                else if (yOffset < 0)
                {
                    Invalidate(Rectangle.Intersect(clipRectangle, new Rectangle(scrollRectangle.Left, scrollRectangle.Bottom + yOffset, scrollRectangle.Width, -yOffset)));
                }
            }
        }
    }
}
