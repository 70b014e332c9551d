/*
 * Places the soft keyboard's drop-down form beside an owner control or at a fixed spot on a
 * screen, and turns the opening and closing animation settings into AnimationMode values. It also
 * holds the keyboard colour palette, which returns fixed high-contrast colours whenever the system
 * is in high-contrast mode. The DropDownFromControl methods read the owner's window rectangle in
 * screen coordinates and pick the monitor that holds an anchor corner. They place the form, flip
 * it to the opposite side or clamp it to the monitor when it does not fit, and record the side
 * finally used in FinallyDropDownDirection. PopupFormScreen records popup mode, calls
 * ConvertPopupPosition, and then dispatches on PopupPosition to a method that places the form
 * against the bounds of the screen KeyboardHelper returns. The animation converters read
 * _finallySoftKeyboardDropDownDirection and _dropDownAlignment as they stand at the time of the
 * call, and return AnimationMode.None for any combination they do not list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // inside the namespace: GrapeCity.Win.Views, an enclosing namespace's member, hid the compile-unit alias
    using Views = GrapeCity.Framework.Spread.InputMan.CellType.Views;
    /// <summary>
    /// Represents a software keyboard to be used to emulate key input.
    /// </summary>
    internal partial class GcSoftKeyboard : Component, IExtenderProvider
    {
        internal partial class SupportAnimationDropDown
        {
            /// <summary>
            /// Anchors the form below the owner with the two right edges lined up: the form's right
            /// edge sits on the owner's right edge and its top on the owner's bottom. For example,
            /// with an owner window at (100,200)-(300,230), a 250x400 form and a screen 1080 high,
            /// x = 300 - 250 = 50 and y = 230, and the form fits. If the screen bottom were 500
            /// instead, 230 + 400 &gt; 500, and the space above is 230 - 30 - 400 = -200, which is
            /// not above the screen top, so y is pinned to 500 - 400 = 100.
            /// </summary>
            private void DropDownFromControlBelowRight(Control ownerControl)
            {
                // Set before any fitting, so the method keeps BelowRight unless the form is moved
                // above the owner.
                FinallyDropDownDirection = DropDownDirection.BelowRight;
                Rectangle controlBounds = Rectangle.Empty;
                // GetWindowRect fills controlBounds with the owner's outer rectangle in screen
                // coordinates, so every later comparison is against screen bounds rather than
                // client coordinates. Reading ownerControl.Handle forces the window handle to
                // exist.
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref controlBounds);

                Point controlPoint = new Point(controlBounds.Right, controlBounds.Bottom);

                // The monitor is chosen by the owner's bottom-right corner. With several monitors,
                // that is the one the form is measured against.
                Rectangle screenBounds = GetScreenContainsPoint(controlPoint).Bounds;
                Size size = this.DropDownForm.Size;
                int x = controlPoint.X - size.Width;
                int y = controlPoint.Y;
                // Takes effect only when the bottom of the form would pass the bottom of the
                // monitor. A form that ends exactly on the bottom edge stays below the owner.
                if ((y + size.Height) > screenBounds.Bottom)
                {
                    // Tests whether the form fits above the owner, with its bottom on the owner's
                    // top edge. The strict comparison means a form whose top would land exactly on
                    // the screen top is not flipped but clamped.
                    if ((controlPoint.Y - ownerControl.Height - size.Height) > screenBounds.Top)
                    {
                        FinallyDropDownDirection = DropDownDirection.AboveRight;
                        y = (controlPoint.Y - ownerControl.Height) - size.Height;
                    }
                    else
                    {
                        // The form fits on neither side, so its bottom is pinned to the screen
                        // bottom, which can make it cover part of the owner.
                        y = screenBounds.Bottom - size.Height;
                    }
                }
                // The horizontal clamp runs for both the below and the above placement, and it
                // does not change the direction already recorded.
                AdjustLocationX(ref x, screenBounds, size);

                this.DropDownForm.Location = new Point(x, y);
            }

            /// <summary>
            /// Anchors the form to the left of the owner, with their tops aligned and the form's
            /// right edge on the owner's left edge. If there is no room on the left, it tries the
            /// owner's right side, and failing that it pins the form to the screen's left edge.
            /// Example: owner left edge at x = 120 on a screen starting at 0, form 300 wide. Then x
            /// = -180 is off-screen; if 120 + ownerWidth + 300 &lt; screen right, the form moves to
            /// the owner's right edge and the direction becomes Right.
            /// </summary>
            private void DropDownFromControlLeft(Control ownerControl)
            {
                FinallyDropDownDirection = DropDownDirection.Left;

                Rectangle controlBounds = Rectangle.Empty;
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref controlBounds);

                // The top-left corner picks the monitor, so both the left and the right placement
                // are checked against the monitor holding the owner's left edge.
                Point controlPoint = controlBounds.Location;

                Rectangle screenBounds = GetScreenContainsPoint(controlPoint).Bounds;
                Size size = this.DropDownForm.Size;
                int x = controlPoint.X - size.Width;
                int y = controlPoint.Y;
                if (x < screenBounds.Left)
                {
                    // controlPoint.X + ownerControl.Width is the owner's right edge, so this tests
                    // whether the whole form fits to its right. The strict < means a form ending
                    // exactly on the screen's right edge does not flip.
                    if ((controlPoint.X + ownerControl.Width + size.Width) < screenBounds.Right)
                    {
                        FinallyDropDownDirection = DropDownDirection.Right;
                        x = controlPoint.X + ownerControl.Width;
                    }
                    else
                    {
                        // Neither side fits, so the form is pinned to the left edge of the screen.
                        // The direction stays Left even though the form may then overlap the
                        // owner.
                        x = screenBounds.Left;
                    }
                }

                // Only overflow at the bottom is corrected, by moving the form up until its bottom
                // meets the screen bottom. When the form is taller than the screen, this puts its
                // top above screenBounds.Top.
                if ((y + size.Height) > screenBounds.Bottom)
                {
                    y = screenBounds.Bottom - size.Height;
                }

                this.DropDownForm.Location = new Point(x, y);
            }

            /// <summary>
            /// Mirrors DropDownFromControlLeft: the form's left edge goes on the owner's right edge
            /// with their tops aligned, and it flips to the owner's left side when it would pass
            /// the right edge of the screen. Example: owner right edge at 1800 on a screen ending
            /// at 1920, form 300 wide. Then 1800 + 300 &gt; 1920, and if ownerLeft - 300 is still
            /// right of that screen's left edge, x = ownerLeft - 300 and the direction becomes
            /// Left.
            /// </summary>
            private void DropDownFromControlRight(Control ownerControl)
            {
                FinallyDropDownDirection = DropDownDirection.Right;

                Rectangle controlBounds = Rectangle.Empty;
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref controlBounds);

                // The anchor is the owner's top-right corner in screen coordinates, and the
                // monitor that holds this point decides the right-hand limit.
                Point controlPoint = new Point(controlBounds.Right, controlBounds.Top);

                Rectangle screenBounds = GetScreenContainsPoint(controlPoint).Bounds;
                Size size = this.DropDownForm.Size;
                int x = controlPoint.X;
                int y = controlPoint.Y;

                // The form is flipped or clamped only when its right edge would pass the right
                // edge of the monitor.
                if ((x + size.Width) > screenBounds.Right)
                {
                    // This fallback measures from the owner's top-left corner in screen
                    // coordinates, against the screen that point lies on, which can differ from
                    // screenBounds.
                    Point ownerPoint = controlBounds.Location;
                    Rectangle ownerScreenBounds = GetScreenContainsPoint(ownerPoint).Bounds;
                    // The strict > keeps a form whose left edge would land exactly on the screen's
                    // left edge from flipping, so it is clamped instead.
                    if ((ownerPoint.X - size.Width) > ownerScreenBounds.Left)
                    {
                        FinallyDropDownDirection = DropDownDirection.Left;
                        x = ownerPoint.X - size.Width;
                    }
                    else
                    {
                        // The clamp uses screenBounds, from the right-hand corner, and not
                        // ownerScreenBounds, so the form is pushed left until its right edge meets
                        // that monitor's right edge.
                        x = screenBounds.Right - size.Width;
                    }
                }

                // As in the Left case, only overflow at the bottom is corrected, by moving the
                // form up by the amount it overhangs.
                if ((y + size.Height) > screenBounds.Bottom)
                {
                    y = screenBounds.Bottom - size.Height;
                }

                this.DropDownForm.Location = new Point(x, y);
            }

            /// <summary>
            /// Returns the first monitor in Screen.AllScreens whose bounds contain the point, and
            /// the primary screen when none does. Rectangle.Contains leaves out the right and
            /// bottom edges. So on a 1920-wide monitor with nothing to its right, x = 1920 matches
            /// no screen, and the result falls back to the primary screen. This matters for the
            /// anchors built from controlBounds.Right and Bottom.
            /// </summary>
            private Screen GetScreenContainsPoint(Point point)
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    if (screen.Bounds.Contains(point))
                    {
                        return screen;
                    }
                }
                return Screen.PrimaryScreen;
            }

            /// <summary>
            /// Clamps x so the form lies within the screen horizontally: first against the left
            /// edge, then against the right. Because the right check runs last, it wins when the
            /// form is wider than the screen. For example, with a screen from 0 to 1000, width 1200
            /// and x = -50, x becomes 0, then 0 + 1200 &gt; 1000 gives x = -200.
            /// </summary>
            private void AdjustLocationX(ref int x, Rectangle screenBounds, Size size)
            {
                if (x < screenBounds.Left)
                {
                    x = screenBounds.Left;
                }

                if ((x + size.Width) > screenBounds.Right)
                {
                    x = screenBounds.Right - size.Width;
                }
            }

            /// <summary>
            /// Places the form at one of eight fixed spots on a screen rather than next to a
            /// control.
            /// </summary>
            private void PopupFormScreen()
            {
                // Records popup mode before the form is placed. This holds even when PopupPosition
                // is None and the form is not moved.
                this._lastPositioningMode = SoftKeyboardPositioningMode.Popup;
                // Runs before the switch, so the switch sees PopupPosition as it stands after this
                // call.
                ConvertPopupPosition();

                switch (this.PopupPosition)
                {
                    // None, like the default branch, leaves the form's Location as it was.
                    case SoftKeyboardPopupPosition.None:
                        break;

                    case SoftKeyboardPopupPosition.BottomCenter:
                        PopupFormBottomCenterOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.BottomLeft:
                        PopupFormBottomLeftOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.BottomRight:
                        PopupFormBottomRightOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.MiddleLeft:
                        PopupFormMiddleLeftOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.MiddleRight:
                        PopupFormMiddleRightOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.TopCenter:
                        PopupFormTopCenterOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.TopLeft:
                        PopupFormTopLeftOfScreen();
                        break;

                    case SoftKeyboardPopupPosition.TopRight:
                        PopupFormTopRightOfScreen();
                        break;

                    default:
                        break;
                }
            }

            /// <summary>
            /// Bounds is the whole monitor rectangle, taskbar area included, so a form placed
            /// against the bottom edge can lie under the taskbar.
            /// </summary>
            private void PopupFormBottomCenterOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                // The centring offset is relative to the screen's left edge. For example, a
                // 1920-wide screen and an 800-wide form give (1920 - 800) / 2 = 560. A form wider
                // than the screen gets offset 0, so it starts at the screen's left edge instead of
                // a negative offset.
                var x = size.Width > bounds.Width ? 0 : (bounds.Width - size.Width) / 2;
                // Aligns the form's bottom with the screen's bottom. Nothing checks the case where
                // the form is taller than the screen.
                var y = bounds.Bottom - size.Height;

                this.DropDownForm.Location = new Point(bounds.Left + x, y);
            }

            /// <summary>
            /// Pins the form to the bottom-left corner of the screen. There is no width check, so a
            /// form wider than the screen runs past its right edge.
            /// </summary>
            private void PopupFormBottomLeftOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                var y = bounds.Bottom - size.Height;

                this.DropDownForm.Location = new Point(bounds.Left, y);
            }

            /// <summary>
            /// Pins the form to the bottom-right corner by subtracting its size from the screen's
            /// right and bottom edges. An oversized form therefore starts left of or above the
            /// screen.
            /// </summary>
            private void PopupFormBottomRightOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                var x = bounds.Right - size.Width;
                var y = bounds.Bottom - size.Height;

                this.DropDownForm.Location = new Point(x, y);
            }

            /// <summary>
            /// Places the form against the screen's left edge, centred vertically.
            /// </summary>
            private void PopupFormMiddleLeftOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                // This works the same way as the horizontal centring, on the vertical axis. For
                // example, a 1080-high screen and a 300-high form give (1080 - 300) / 2 = 390,
                // added to bounds.Y. A form taller than the screen gets offset 0, so its top meets
                // the screen's top.
                var y = size.Height > bounds.Height ? 0 : (bounds.Height - size.Height) / 2;

                this.DropDownForm.Location = new Point(bounds.Left, bounds.Y + y);
            }

            /// <summary>
            /// Places the form against the screen's right edge, centred vertically with the same
            /// rule for oversized forms as MiddleLeft.
            /// </summary>
            private void PopupFormMiddleRightOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                var x = bounds.Right - size.Width;
                var y = size.Height > bounds.Height ? 0 : (bounds.Height - size.Height) / 2;

                this.DropDownForm.Location = new Point(x, bounds.Y + y);
            }

            /// <summary>
            /// Places the form against the screen's top edge, centred horizontally. A form wider
            /// than the screen gets offset 0.
            /// </summary>
            private void PopupFormTopCenterOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                var x = size.Width > bounds.Width ? 0 : (bounds.Width - size.Width) / 2;

                this.DropDownForm.Location = new Point(bounds.Left + x, bounds.Top);
            }

            /// <summary>
            /// Puts the form's top-left corner on the screen's top-left corner. The form's size is
            /// not needed.
            /// </summary>
            private void PopupFormTopLeftOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;

                this.DropDownForm.Location = new Point(bounds.Left, bounds.Top);
            }

            /// <summary>
            /// Places the form against the screen's top-right corner, so a form wider than the
            /// screen starts left of it.
            /// </summary>
            private void PopupFormTopRightOfScreen()
            {
                Rectangle bounds = KeyboardHelper.GetScreenKeyboardFoucsControlIn().Bounds;
                var size = this.DropDownForm.Size;

                var x = bounds.Right - size.Width;
                this.DropDownForm.Location = new Point(x, bounds.Top);
            }

            /// <summary>
            /// Maps the opening animation setting to an AnimationMode. Fade and Center do not
            /// depend on direction. Scroll and Slide depend on the final drop-down direction, and
            /// Extend and Drag also depend on the alignment. A setting not listed gives None.
            /// </summary>
            private AnimationMode ConvertDropDownOpenAnimation()
            {
                switch (this.OpeningAnimation)
                {
                    case DropDownAnimation.None:
                        return AnimationMode.None;
                    case DropDownAnimation.Scroll:
                        return ConvertScrollDropDownOpenAnimation();
                    case DropDownAnimation.Slide:
                        return ConvertSlideDropDownOpenAnimation();
                    case DropDownAnimation.Fade:
                        return AnimationMode.Blend;
                    case DropDownAnimation.Center:
                        return AnimationMode.ExpandCollapse;
                    case DropDownAnimation.Extend:
                        return ConvertExtendDropDownOpenAnimation();
                    case DropDownAnimation.Drag:
                        return ConvertDragDropDownOpenAnimation();
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Rolls the form out from the edge that faces the owner. For example, a form dropped
            /// Down rolls top to bottom, and one dropped Left rolls right to left. Any direction
            /// other than the four listed gives None.
            /// </summary>
            private AnimationMode ConvertScrollDropDownOpenAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        return AnimationMode.RollTopToBottom;
                    case SoftKeyboardDropDownDirection.Up:
                        return AnimationMode.RollBottomToTop;
                    case SoftKeyboardDropDownDirection.Left:
                        return AnimationMode.RollRightToLeft;
                    case SoftKeyboardDropDownDirection.Right:
                        return AnimationMode.RollLeftToRight;
                    default:
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Same direction mapping as the Scroll case, but using the slide modes.
            /// </summary>
            private AnimationMode ConvertSlideDropDownOpenAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        return AnimationMode.SlideTopToBottom;
                    case SoftKeyboardDropDownDirection.Up:
                        return AnimationMode.SlideBottomToTop;
                    case SoftKeyboardDropDownDirection.Left:
                        return AnimationMode.SlideRightToLeft;
                    case SoftKeyboardDropDownDirection.Right:
                        return AnimationMode.SlideLeftToRight;
                    default:
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Picks a diagonal roll whose start corner comes from the direction and the alignment.
            /// For Down and Up, Near starts from the left corner and Far from the right. For Left,
            /// the start is on the right side, and for Right it is on the left side, with Near
            /// starting at the top and Far at the bottom. Any alignment other than Near or Far
            /// breaks out of the switch and gives None.
            /// </summary>
            private AnimationMode ConvertExtendDropDownOpenAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollTopLeftToBottomRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollTopRightToBottomLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Up:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollBottomLeftToTopRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollBottomRightToTopLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Left:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollTopRightToBottomLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollBottomRightToTopLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Right:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollTopLeftToBottomRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollBottomLeftToTopRight;
                        }
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Uses the same corner table as the Extend case, but with the diagonal slide modes.
            /// </summary>
            private AnimationMode ConvertDragDropDownOpenAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideTopLeftToBottomRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideTopRightToBottomLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Up:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideBottomLeftToTopRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideBottomRightToTopLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Left:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideTopRightToBottomLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideBottomRightToTopLeft;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Right:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideTopLeftToBottomRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideBottomLeftToTopRight;
                        }
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Mirrors ConvertDropDownOpenAnimation for the closing animation, with the same
            /// mapping for Fade and Center and the same fallback to None.
            /// </summary>
            private AnimationMode ConvertDropDownCloseAnimation()
            {
                switch (this.ClosingAnimation)
                {
                    case DropDownAnimation.None:
                        return AnimationMode.None;
                    case DropDownAnimation.Scroll:
                        return ConvertScrollDropDownCloseAnimation();
                    case DropDownAnimation.Slide:
                        return ConvertSlideDropDownCloseAnimation();
                    case DropDownAnimation.Fade:
                        return AnimationMode.Blend;
                    case DropDownAnimation.Center:
                        return AnimationMode.ExpandCollapse;
                    case DropDownAnimation.Extend:
                        return ConvertExtendDropDownCloseAnimation();
                    case DropDownAnimation.Drag:
                        return ConvertDragDropDownCloseAnimation();
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Reverses the opening roll, so the form retracts toward the owner. For example, a
            /// form dropped Down closes bottom to top, and one dropped Right closes right to left.
            /// </summary>
            private AnimationMode ConvertScrollDropDownCloseAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        return AnimationMode.RollBottomToTop;
                    case SoftKeyboardDropDownDirection.Up:
                        return AnimationMode.RollTopToBottom;
                    case SoftKeyboardDropDownDirection.Left:
                        return AnimationMode.RollLeftToRight;
                    case SoftKeyboardDropDownDirection.Right:
                        return AnimationMode.RollRightToLeft;
                    default:
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Reverses the opening slide, so a form dropped Up slides away top to bottom and one
            /// dropped Left slides away left to right.
            /// </summary>
            private AnimationMode ConvertSlideDropDownCloseAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        return AnimationMode.SlideBottomToTop;
                    case SoftKeyboardDropDownDirection.Up:
                        return AnimationMode.SlideTopToBottom;
                    case SoftKeyboardDropDownDirection.Left:
                        return AnimationMode.SlideLeftToRight;
                    case SoftKeyboardDropDownDirection.Right:
                        return AnimationMode.SlideRightToLeft;
                    default:
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Each entry runs the opening diagonal backwards. For example, Down with Near opens
            /// top-left to bottom-right and closes bottom-right to top-left. Left with Far opens
            /// bottom-right to top-left and closes top-left to bottom-right. Alignments other than
            /// Near or Far give None.
            /// </summary>
            private AnimationMode ConvertExtendDropDownCloseAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollBottomRightToTopLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollBottomLeftToTopRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Up:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollTopRightToBottomLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollTopLeftToBottomRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Left:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollBottomLeftToTopRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollTopLeftToBottomRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Right:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.RollBottomRightToTopLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.RollTopRightToBottomLeft;
                        }
                        break;
                }
                return AnimationMode.None;
            }

            /// <summary>
            /// Reverses the Drag opening diagonals in the same way. For example, Up with Far opens
            /// bottom-right to top-left and closes top-left to bottom-right.
            /// </summary>
            private AnimationMode ConvertDragDropDownCloseAnimation()
            {
                switch (this._finallySoftKeyboardDropDownDirection)
                {
                    case SoftKeyboardDropDownDirection.Down:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideBottomRightToTopLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideBottomLeftToTopRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Up:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideTopRightToBottomLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideTopLeftToBottomRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Left:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideBottomLeftToTopRight;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideTopLeftToBottomRight;
                        }
                        break;
                    case SoftKeyboardDropDownDirection.Right:
                        switch (this._dropDownAlignment)
                        {
                            case Views.DropDownAlignment.Near:
                                return AnimationMode.SlideBottomRightToTopLeft;
                            case Views.DropDownAlignment.Far:
                                return AnimationMode.SlideTopRightToBottomLeft;
                        }
                        break;
                }
                return AnimationMode.None;
            }
        }

        internal partial class SoftKeyboardColors
        {
            private const float BackgroundIntensityThreshold = 0.5f;

            /// <summary>
            /// Assigning the current value again does nothing and raises no event. A new value is
            /// stored, the derived colours are regenerated, and only then is ColorChanged raised,
            /// so handlers see the regenerated palette.
            /// </summary>
            public Color BaseColor
            {
                get
                {
                    return this._baseColor;
                }
                set
                {
                    if (this._baseColor != value)
                    {
                        this._baseColor = value;

                        GenreateColors();

                        OnColorChanged(EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Every getter in this class checks SystemInformation.HighContrast on each read.
            /// Turning high contrast on or off takes effect at once, and the stored field is kept
            /// for when it turns off.
            /// </summary>
            public Color KeyboardBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_KEYBOARDBACKCOLOR;
                    }

                    return this._keyboardBackColor;
                }
                // This private setter only stores the value and raises no ColorChanged event of
                // its own.
                private set
                {
                    if (this._keyboardBackColor != value)
                    {
                        this._keyboardBackColor = value;
                    }
                }
            }

            /// <summary>
            /// Follows the same pattern: the high-contrast constant while the mode is on, otherwise
            /// the stored field, with a private setter that raises no event.
            /// </summary>
            public Color FilckFormBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_FILCKFORMDBACKCOLOR;
                    }

                    return this._filckFormBackColor;
                }
                private set
                {
                    if (this._filckFormBackColor != value)
                    {
                        this._filckFormBackColor = value;
                    }
                }
            }

            public Color ButtonNormalBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_BUTTONNORMALBACKCOLOR;
                    }

                    return this._buttonNormalBackColor;
                }
                private set
                {
                    if (this._buttonNormalBackColor != value)
                    {
                        this._buttonNormalBackColor = value;
                    }
                }
            }

            /// <summary>
            /// This is the one background colour in this class with a public setter. Changing it
            /// also updates the toggled text colour and raises ColorChanged.
            /// </summary>
            public Color ButtonToggledBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_BUTTONTOGGLEDBACKCOLOR;
                    }

                    return this._buttonToggledBackColor;
                }
                set
                {
                    if (this._buttonToggledBackColor != value)
                    {
                        this._buttonToggledBackColor = value;
                        // Reads the property rather than value. While high contrast is on, the
                        // text colour is therefore derived from
                        // HIGHCONTRAST_BUTTONTOGGLEDBACKCOLOR and not from the colour just
                        // assigned.
                        this.ButtonToggledTextColor = GetAutoForeColor(this.ButtonToggledBackColor);

                        OnColorChanged(EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// The pushed background has a private setter, so unlike the toggled background it is
            /// not set from outside this class and raises no event.
            /// </summary>
            public Color ButtonPushedBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_BUTTONPUSHEDBACKCOLOR;
                    }

                    return this._buttonPushedBackColor;
                }
                private set
                {
                    if (this._buttonPushedBackColor != value)
                    {
                        this._buttonPushedBackColor = value;
                    }
                }
            }

            public Color ButtonDisableBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_BUTTONDISABLEBACKCOLOR;
                    }

                    return this._buttonDisableBackColor;
                }
                private set
                {
                    if (this._buttonDisableBackColor != value)
                    {
                        this._buttonDisableBackColor = value;
                    }
                }
            }

            public Color SpecialButtonNormalBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_SPECIALBUTTONNORMALBACKCOLOR;
                    }

                    return this._specialButtonNormalBackColor;
                }
                private set
                {
                    if (this._specialButtonNormalBackColor != value)
                    {
                        this._specialButtonNormalBackColor = value;
                    }
                }
            }

            public Color HiraganaButtonNormalBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_HIRAGANABUTTONNORMALBACKCOLOR;
                    }

                    return this._hiraganaButtonNormalBackColor;
                }
                private set
                {
                    if (this._hiraganaButtonNormalBackColor != value)
                    {
                        this._hiraganaButtonNormalBackColor = value;
                    }
                }
            }

            public Color HiraganaButtonBufferBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_HIRAGANABUTTONBUFFERBACKCOLOR;
                    }

                    return this._hiraganaButtonBufferBackColor;
                }
                private set
                {
                    if (this._hiraganaButtonBufferBackColor != value)
                    {
                        this._hiraganaButtonBufferBackColor = value;
                    }
                }
            }

            public Color CloseButtonHoverBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_CLOSEBUTTONHOVERBACKCOLOR;
                    }

                    return this._closeButtonHoverBackColor;
                }
                private set
                {
                    if (this._closeButtonHoverBackColor != value)
                    {
                        this._closeButtonHoverBackColor = value;
                    }
                }
            }

            public Color CloseButtonNormalBackColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_CLOSEBUTTONNORMALBACKCOLOR;
                    }

                    return this._closeButtonNormalBackColor;
                }
                private set
                {
                    if (this._closeButtonNormalBackColor != value)
                    {
                        this._closeButtonNormalBackColor = value;
                    }
                }
            }

            /// <summary>
            /// Normal button text and special button text both return HIGHCONTRAST_TEXTCOLOR in
            /// high contrast, so the two cannot be told apart by colour in that mode.
            /// </summary>
            public Color ButtonNormalTextColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_TEXTCOLOR;
                    }

                    return this._normalTextColor;
                }
                private set
                {
                    if (this._normalTextColor != value)
                    {
                        this._normalTextColor = value;
                    }
                }
            }

            /// <summary>
            /// Toggled and pushed text both return HIGHCONTRAST_HIGHLIGHTTEXTCOLOR in high
            /// contrast. Outside it, the toggled value is the one ButtonToggledBackColor sets
            /// through GetAutoForeColor.
            /// </summary>
            public Color ButtonToggledTextColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_HIGHLIGHTTEXTCOLOR;
                    }

                    return this._toggledTextColor;
                }
                private set
                {
                    if (this._toggledTextColor != value)
                    {
                        this._toggledTextColor = value;
                    }
                }
            }

            public Color ButtonPushedTextColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_HIGHLIGHTTEXTCOLOR;
                    }

                    return this._pushedTextColor;
                }
                private set
                {
                    if (this._pushedTextColor != value)
                    {
                        this._pushedTextColor = value;
                    }
                }
            }

            /// <summary>
            /// Disabled text has its own high-contrast constant, separate from the normal and
            /// highlight text colours.
            /// </summary>
            public Color ButtonDisableTextColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_DISABLETEXTCOLOR;
                    }

                    return this._disableTextColor;
                }
                private set
                {
                    if (this._disableTextColor != value)
                    {
                        this._disableTextColor = value;
                    }
                }
            }

            /// <summary>
            /// Follows the same read-time high-contrast switch as the other text colours. Its
            /// private setter changes only the stored field.
            /// </summary>
            public Color SpecialButtonNormalTextColor
            {
                get
                {
                    if (SystemInformation.HighContrast)
                    {
                        return HIGHCONTRAST_TEXTCOLOR;
                    }

                    return this._specialButtonNormalTextColor;
                }
                private set
                {
                    if (this._specialButtonNormalTextColor != value)
                    {
                        this._specialButtonNormalTextColor = value;
                    }
                }
            }
        }
    }
}
