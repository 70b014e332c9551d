namespace C1.Win.Input
{
    /// <summary>
    /// The source of a combo box's text: whether it matches an item, the text, and the helper that searches the items.
    /// Written from C1ComboBox's explicit implementation; it comes into the build with the combo box and its FindHelper.
    /// </summary>
    internal interface IComboBoxTextSource
    {
        bool IsTextValid { get; }
        string GetText();
        FindHelper FindHelper { get; }
    }

    /// <summary>
    /// The combo box as its drop-down's item providers see it (C1ComboBox); nothing calls through the interface.
    /// </summary>
    internal interface IComboBoxEditor
    {
    }
}
