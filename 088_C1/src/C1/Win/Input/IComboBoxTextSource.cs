namespace C1.Win.Input
{
    /// <summary>
    /// The source of a combo box's text: whether it matches an item, the text, and the helper that suggests items as the text is typed (AutoSuggestController).
    /// Written from C1ComboBox's explicit implementation; it comes into the build with the combo box.
    /// </summary>
    internal interface IComboBoxTextSource
    {
        bool IsTextValid { get; }
        string GetText();
        AutoSuggestController FindHelper { get; }
    }

    /// <summary>
    /// The combo box as its drop-down's item providers see it (C1ComboBox); nothing calls through the interface.
    /// </summary>
    internal interface IComboBoxEditor
    {
    }
}
