using System.Collections.Generic;

namespace C1.Win.Input
{
    // Interfaces that the input controls implement explicitly and that no part declares; the members are the ones their
    // implementers (C1ComboBox, C1SplitButton) provide.

    /// <summary>
    /// The owner of a combo box's item list: its direction, the format its items are shown with, and the items.
    /// </summary>
    internal interface IComboBoxItemsOwner
    {
        bool IsRightToLeft { get; }
        string GetItemFormat();
        List<ComboBoxItem> GetItems();
    }

    /// <summary>
    /// An item collection that its owner can lock against changes (ComboBoxItemCollection.IsLocked); nothing calls
    /// through the interface.
    /// </summary>
    internal interface IItemCollection
    {
    }

    /// <summary>
    /// A control that owns drop-down items: the tooltip its items share, the click of an item, and its DPI.
    /// </summary>
    internal interface IDropDownItemsOwner
    {
        InputToolTip Tooltip { get; }
        void HandleItemClicked(ItemClickedEventArgs e);
        int DeviceDpi { get; }
    }

    /// <summary>
    /// An element of a drop-down item tree: its owner and parent, and whether it has items of its own.
    /// </summary>
    internal interface IInputElement
    {
        bool ActInAutoFilter { get; }
        IDropDownItemsOwner DropDownOwner { get; set; }
        IInputElement Parent { get; set; }
        bool IsItemsEmpty { get; }
    }
}
