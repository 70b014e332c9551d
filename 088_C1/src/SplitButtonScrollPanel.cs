/*
 * Scroll panel for the split button dropdown that adjusts scrolling and button states after each
 * base layout. It reaches the dropdown form's view through its owner. It shifts the scroll
 * position once for an element handed over by SetPendingElement, and it restores the hot and
 * pressed look of a scroll button still under the mouse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal class SplitButtonScrollPanel : ScrollableStackPanel
{
    #region Declarations

    private IDropDownOwner _owner;
    private Element _element;
    #endregion //Declarations

    #region Ctor
    internal SplitButtonScrollPanel(IDropDownOwner owner)
    {
        _owner = owner;
    }

    #endregion //Ctor

    #region Members
    internal void SetPendingElement(Element element)
    {
        _element = element;
    }
    public override void Layout(Graphics g)
    {
        XView view = null;
        var form = _owner.DropDownForm as ISplitDropDownForm;
        if (form != null)
            view = form.ViewContent;

        // Both values are read before base.Layout, so the code can tell afterwards whether the
        // scroll buttons just appeared and whether the mouse was over one of them.
        var isPreventAutoLoad = this.ButtonPrevious.Visible;
        var isMouseHovering = this.ButtonPrevious.IsHot || this.ButtonNext.IsHot;
        base.Layout(g);

        if (_element != null && view != null)
        {
            // When both buttons first appear in this layout and the pending element fits between
            // them, ScrollPosition.Y drops by one button size. For example, Height 300 and
            // ButtonSize 20 leave 260 visible pixels, so a 24-pixel element lowers Y by 20.
            if (!isPreventAutoLoad && this.ButtonPrevious.Visible && this.ButtonNext.Visible)
            {
                int height = _element.Height;
                int visibleClientHeight = this.Height - this.ButtonSize * 2;

                if (height <= visibleClientHeight)
                {
                    Point scrollPosition = this.ScrollablePanel.ScrollPosition;
                    scrollPosition.Y -= this.ButtonSize;
                    this.ScrollablePanel.ScrollPosition = scrollPosition;
                }
            }

            // The pending element is used for one layout only, and only once a view is available.
            _element = null;
        }

        if (isMouseHovering && view != null)
        {
            var mousePosition = view.PointToClient(Control.MousePosition);

            UpdateButtonState(view, this.ButtonPrevious, mousePosition);
            UpdateButtonState(view, this.ButtonNext, mousePosition);
        }
    }
    /// <summary>
    /// Marks a visible button both hot and pressed when the point, in view client coordinates, lies
    /// within its bounds.
    /// </summary>
    private static void UpdateButtonState(XView view, RepeatButtonElement button, Point mouseDownPoint)
    {
        if (button.Visible)
        {
            Rectangle rectB = view.GetBounds(button);
            if (rectB.Contains(mouseDownPoint))
            {
                button.IsHot = true;
                button.IsPressed = true;
            }
        }
    }

    #endregion //Members
}
