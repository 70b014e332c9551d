/*
 * Lays out the popup opened from a collapsed ribbon group's group button or quick-access group
 * button. TryLayoutOverride re-measures the group's items at smaller and smaller sizings
 * (Collapsed, Medium, Small, CollapsedGalleries) until the pane fits the screen's working-area
 * width. It then places the window below the parent and keeps it on screen. Tooltips in the popup
 * are moved to line up just under the hovered group label, quick-access item or launcher button.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.SuperTooltip;

internal class GroupPopupBehavior : RibbonDropDownForm
{
    public GroupPopupBehavior(XRibbonDropDownBase element) : base(element)
    {
        CanActivate = true;
        IsEnterBlocked = true;
    }

    protected override bool TryLayoutOverride(
        ref int windowLeft,
        ref int windowTop,
        ref int windowWidth,
        ref int windowHeight,
        Rectangle parentFormBounds)
    {
        // group stays null unless the parent is one of the two group button types handled below,
        // and the code after them dereferences it.
        XRibbonGroup group = null;
        XRibbonDropDownBase parent = RibbonDropDown;
        GroupPopupPane layout = (GroupPopupPane)parent.DropDownPane;

        if (parent is XRibbonGroupButton)
        {
            group = ((XRibbonGroupButton)parent).Group;
        }
        else if (parent is XRibbonQatGroupButton)
        {
            group = ((XRibbonQatGroupButton)parent).Group;
        }

        IRibbonControl ribbon = group.RibbonItem.RibbonControl;
        ElementList itemList = group.RibbonItem.GetElements(ItemListType.Items);
        Rectangle screenBounds = Screen.FromRectangle(parentFormBounds).WorkingArea;

        windowTop = parentFormBounds.Bottom;

        XStyleSet styleSet = ribbon.XStyleSet;

        // The popup height is fixed from the content-area style constant less the tab pages area
        // margins; only the width comes from measuring.
        layout.Height = LogicalToDeviceUnits(parent.ControlStyle.ConstSet[StyleConst.ContentAreaHeight]) - styleSet[XRibbonStyles.TabPagesArea].Margins.Height;
        // A width of 0 means the pane has never been measured. In that case Medium sizing is tried
        // even if Collapsed already fits.
        bool fitOffThePeak = layout.Width == 0;
        layout.SetDirty(true, false);

        foreach (XRibbonElement e in itemList)
        {
            e.ApplySizing(GroupSizing.Collapsed, styleSet);
        }
        // Every attempt does the same steps: mark the layout dirty, apply the sizing to each item
        // and to the group, reset the width to -1, and measure with a Graphics object from the
        // view.
        group.SetSizingSilently(GroupSizing.Collapsed);

        layout.Width = -1; // Reset layout to re-measure
        using (Graphics g = View.CreateGraphics())
        {
            layout.Layout(g);
        }
        windowWidth = layout.Width;
        windowHeight = layout.Height;

        // RestrictedGroupSizing keeps the Collapsed result even when it is too wide. The ribbon
        // must be a RibbonControl2, or the cast throws.
        if ((windowWidth > screenBounds.Width || fitOffThePeak) && !((RibbonControl2)ribbon).RestrictedGroupSizing)
        {
            layout.SetDirty(true, false);
            foreach (XRibbonElement e in itemList)
            {
                e.ApplySizing(GroupSizing.Medium, styleSet);
            }
            group.SetSizingSilently(GroupSizing.Medium);

            layout.Width = -1; // Reset layout to re-measure
            using (Graphics g = View.CreateGraphics())
            {
                layout.Layout(g);
            }
            windowWidth = layout.Width;
            windowHeight = layout.Height;

            if (windowWidth > screenBounds.Width)
            {
                layout.SetDirty(true, false);
                foreach (XRibbonElement e in itemList)
                {
                    e.ApplySizing(GroupSizing.Small, styleSet);
                }
                group.SetSizingSilently(GroupSizing.Small);

                layout.Width = -1; // Reset layout to re-measure
                using (Graphics g = View.CreateGraphics())
                {
                    layout.Layout(g);
                }
                windowWidth = layout.Width;
                windowHeight = layout.Height;

                // CollapsedGalleries is the last step; if the pane is still wider than the screen,
                // that width is used anyway.
                if (windowWidth > screenBounds.Width)
                {
                    layout.SetDirty(true, false);
                    foreach (XRibbonElement e in itemList)
                    {
                        e.ApplySizing(GroupSizing.CollapsedGalleries, styleSet);
                    }
                    group.SetSizingSilently(GroupSizing.CollapsedGalleries);

                    layout.Width = -1; // Reset layout to re-measure
                    using (Graphics g = View.CreateGraphics())
                    {
                        layout.Layout(g);
                    }
                    windowWidth = layout.Width;
                    windowHeight = layout.Height;
                }
            }
        }

        if (parent is XRibbonGroupButton)
        {
            // Popups from a group button start 2 logical pixels higher than the parent's bottom
            // edge.
            windowTop -= LogicalToDeviceUnits(2);
        }

        windowLeft = parent.IsRightToLeft ? parentFormBounds.Right - windowWidth : parentFormBounds.X;
        if (windowLeft + windowWidth > screenBounds.Right)
        {
            windowLeft = screenBounds.Right - windowWidth;
        }

        // Overflowing the screen bottom flips the popup above the parent; the top edge is not
        // clamped afterwards.
        if (windowTop + windowHeight > screenBounds.Bottom)
        {
            windowTop = parentFormBounds.Top - windowHeight;
        }

        if (windowLeft < screenBounds.Left)
        {
            windowLeft = screenBounds.Left;
        }

        // Returns true because all four bounds were computed here.
        return true;
    }

    internal override AccessibleRole AccessibilityRole
    {
        get
        {
            return AccessibleRole.Pane;
        }
    }

    protected override void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
    {
        // Balloon tooltips keep their position.
        if (View.EffectiveTooltip.IsBalloon)
            return;

        Point pt = View.PointToClient(e.Location);
        Element element = View.HitTest(pt);
        // Walks up from the hit element to the nearest ribbon element, since labels and images
        // inside a button are not ribbon elements themselves.
        while (element != null && !(element is IRibbonElement))
        {
            element = element.Parent;
        }
        if (element == null)
            return;
        if ((element as XRibbonGroup) != null)
        {
            pt.X = View.GetBounds(((XRibbonGroup)element).LabelElement).X;
        }
        else
        {
            IRibbonItem item = ((IRibbonElement)element).RibbonItem;
            RibbonItem2 qat = item as RibbonItem2;
            if (qat != null)
            {
                pt.X = View.GetBounds(qat.XRibbonElement).X;
            }
            else
            {
                RibbonGroup2 rbitem = item as RibbonGroup2;
                // The launcher case is shifted 2 pixels left. Any other element leaves the tooltip
                // where it was.
                if ((rbitem != null) && rbitem.HasLauncherButton)
                    pt.X = View.GetBounds(rbitem.XRibbonGroup.LauncherButton).X - 2;
                else
                    return;
            }
        }

        // The tooltip drops to 1 pixel below the view's bottom edge, at the chosen X.
        pt.Y = View.Bottom;
        pt.Y += 1;
        e.Location = View.PointToScreen(pt);
    }
}
