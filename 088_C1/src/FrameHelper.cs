/// <summary>
/// Row panel forming the ribbon's tab area. Its first child is the TabStripMouseHandler holding the
/// regular tabs, and any further children are contextual group panels; ApplyStyle relies on that
/// order. A right-button press arms a flag, and the matching release shows the QAT context menu at
/// the release point.
/// </summary>
internal class FrameHelper : C1.Framework.RowPanel
{
    private RibbonControl2 ribbon;
    private TabStripMouseHandler tabPanel;

    // true if a right click was started on top of this element.
    private bool rightClickStarted;

    internal FrameHelper(RibbonControl2 ribbon)
    {
        this.ribbon = ribbon;
        HitTestable = true;
        tabPanel = new TabStripMouseHandler();
        Children.Add(tabPanel);
    }

    internal TabStripMouseHandler TabPanel
    {
        get
        {
            return tabPanel;
        }
    }

    internal void ApplyStyle(C1.Win.Ribbon.XStyleSet styleSet)
    {
        Style = styleSet[C1.Win.Ribbon.XRibbonStyles.TabArea];
        tabPanel.Style = styleSet[C1.Win.Ribbon.XCommonStyles.SpreadContents];
        foreach (object child in tabPanel.Children)
        {
            ((C1.Win.Ribbon.XRibbonTab)child).ApplyStyleSet(styleSet, null);
        }

        // Index 0 is the tab panel added in the constructor, so contextual panels are styled from
        // index 1 onward; each of those children must be a ContextualTabGroupPanel.
        for (int index = 1; index < Children.Count; index++)
        {
            ((ContextualTabGroupPanel)Children[index]).ApplyStyle(styleSet);
        }
    }

    public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        // Presses are ignored while the element is not hot.
        if (IsHot)
        {
            base.OnMouseDown(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.ArmContextMenu(e);
            }
        }
    }

    public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        // A release on a non-hot element only marks it hot, skipping both the base handler and the
        // menu.
        if (!IsHot)
        {
            IsHot = true;
            return;
        }

        base.OnMouseUp(e);

        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            this.ShowContextMenu(e);
        }
    }

    internal void ArmContextMenu(System.Windows.Forms.MouseEventArgs e)
    {
        rightClickStarted = true;
    }

    internal void ShowContextMenu(System.Windows.Forms.MouseEventArgs e)
    {
        // The flag is cleared on use, so each armed press shows at most one menu.
        if (rightClickStarted)
        {
            rightClickStarted = false;

            if (ribbon.AllowContextMenu)
            {
                // The event location is converted to screen coordinates through the ribbon.
                ribbon.RootElement.FloatingPanel.ShowQatContextMenu(ribbon, false, true, ribbon.PointToScreen(e.Location), ribbon);
            }
        }
    }
}
