/*
 * A DockPanel whose first child is a header RowPanel docked at the top holding TabButton elements,
 * and whose second child is a content RowPanel. The selected tab is whichever header button is
 * checked. UpdateVisibility adds each button's content to the content row if it is missing, then
 * shows only the selected tab's content. HeaderRow and ContentRow read children by index, so the
 * constructor's order of adding children must be kept.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Framework;

internal class TabPanel : DockPanel
{
    // constructor
    public TabPanel(Style style)
        : base(style)
    {
        // create the tabs button area
        RowPanel tabsArea = new RowPanel();
        // Added first, so it becomes Children[0], which HeaderRow reads.
        this.AddChild(tabsArea, DockStyle.Top);

        // create the content area
        RowPanel contentArea = new RowPanel();
        this.Children.Add(contentArea);
    }
    public TabPanel()
        : this(null)
    {
    }
    public RowPanel HeaderRow
    {
        get { return this.Children[0] as RowPanel; }
    }
    public RowPanel ContentRow
    {
        get { return this.Children[1] as RowPanel; }
    }
    public TabButton SelectedTab
    {
        get
        {
            // Returns the first checked button in header order, or null if no button is checked.
            foreach (Element tab in this.HeaderRow.Children)
            {
                TabButton et = tab as TabButton;
                if (et != null && et.Checked)
                {
                    return et;
                }
            }
            return null;
        }
        set
        {
            // Setting null does nothing, so it does not clear the current selection.
            if (value != null)
            {
                if (!this.HeaderRow.Children.Contains(value))
                {
                    throw new ArgumentException("Element is not a member of the TabArea.Children collection");
                }
                // TabButton reacts to this by calling UpdateVisibility on its parent TabPanel.
                value.Checked = true;
            }
        }
    }

    // Gets a collection of buttons.
    public ElementList Tabs
    {
        get { return this.HeaderRow.Children; }
    }
    public void ClearTabs()
    {
        this.HeaderRow.Children.Clear();
        this.Tabs.Clear();
    }

    public TabButton FindTabFor(Element element)
    {
        foreach (Element tab in this.HeaderRow.Children)
        {
            TabButton et = tab as TabButton;
            // Finds the tab whose TabContent contains the element.
            if (et != null && element.IsChildOf(et.TabContent))
            {
                return et;
            }
        }
        return null;
    }

    /// <summary>
    /// Update the content provider children to show current selected group.
    /// </summary>
    internal void UpdateVisibility()
    {
        ElementList children = this.ContentRow.Children;
        foreach (Element button in this.HeaderRow.Children)
        {
            TabButton tab = button as TabButton;
            // The Contains check stops the same content from being added twice on repeated
            // updates.
            if (tab != null && !children.Contains(tab.TabContent))
            {
                children.Add(tab.TabContent);
            }
        }
        TabButton tabElement = this.SelectedTab;
        foreach (Element child in children)
        {
            // When no tab is selected, every content element is hidden.
            child.Visible = tabElement != null && child == tabElement.TabContent;
        }
    }

    protected virtual void OnTabsChanged()
    {
    }
}
