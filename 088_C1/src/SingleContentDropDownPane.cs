/*
 * Drop-down pane whose single child is a CalendarGrid built for the calendar host. Styling is
 * delegated to the grid, and GetChildren reports the pane that OwnerDropDown holds, cast to this
 * type, whose ContentPane is the grid.
 */
using System.Collections;
using C1.Framework;
using C1.Win.Ribbon;

class SingleContentDropDownPane : XRibbonDropDownPane
{
    CalendarGrid _fillPanel;

    internal SingleContentDropDownPane(CalendarHost item) : base(item)
    {
        _fillPanel = new CalendarGrid(item);
        Children.Add(_fillPanel);
    }

    internal CalendarGrid ContentPane => _fillPanel;

    internal override ElementList GetItemList(ItemListType type)
    {
        // Only the Items list type is answered, and it returns this pane's own children.
        if (type == ItemListType.Items)
            return Children;
        return null;
    }

    internal override void ApplyStyles(XStyleSet styleSet)
    {
        _fillPanel.ApplyStyles(styleSet);
    }

    internal override ArrayList GetChildren()
    {
        return new ArrayList() { ((SingleContentDropDownPane)this.OwnerDropDown.DropDownPane).ContentPane };
    }
}
