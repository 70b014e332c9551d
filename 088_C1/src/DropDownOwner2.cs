/// <summary>
/// Drop-down owner for a ribbon tab item, whose pane lays out the tab's groups horizontally in a
/// popup. The form is created in the constructor, the drop-down never reports itself as empty, and
/// closing it resets the tab's checked state.
/// </summary>
internal class DropDownOwner2 : C1.Win.Ribbon.XRibbonDropDownBase
{
    internal DropDownOwner2(C1.Win.Ribbon.IRibbonItem item)
        : base(item)
    {
        // The form is created here rather than on first open.
        DropDownForm = CreateForm();
    }

    protected override void Initialize()
    {
        base.Initialize();
        DropDownPane.Orientation = System.Windows.Forms.Orientation.Horizontal;
        Children.Add(CheckButton);
    }

    public override bool IsDraggable
    {
        get
        {
            return false;
        }
    }

    internal override bool Form
    {
        get
        {
            return false;
        }
    }

    public override bool DropDownIsEmpty
    {
        get
        {
            return false;
        }
    }

    internal override C1.Win.Ribbon.XRibbonDropDownPane CreatePane()
    {
        return new TabPopupPane(this);
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new TabPagesPopupLayout(this);
    }

    internal override void SuspendTooltip()
    {
        base.SuspendTooltip();
        C1.Framework.ElementList children = DropDownPane.Children;
        // Only XRibbonGroup children lose their hot state; other children are left as they are.
        for (int index = 0; index < children.Count; index++)
        {
            C1.Framework.Element child = children[index];
            if (child is C1.Win.Ribbon.XRibbonGroup)
            {
                child.IsHot = false;
            }
        }
    }

    internal override void EndClose()
    {
        base.EndClose();
        // RibbonItem is expected to be a RibbonTabItem.
        RibbonTabItem tabItem = (RibbonTabItem)RibbonItem;
        if (!tabItem.IsInitializing)
        {
            // Outside initialization, the tab is first unchecked and then checked again only when
            // the ribbon is not hidden, so with a hidden ribbon no tab stays checked after the
            // popup closes.
            ILicenseStatus ribbonState = tabItem.Ribbon.RootElement;
            ribbonState.UncheckTab(tabItem.XRibbonTab);
            if (!ribbonState.IsHidden)
            {
                tabItem.XRibbonTab.Checked = true;
            }
        }
    }
}
