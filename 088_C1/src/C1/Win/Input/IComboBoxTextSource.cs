namespace C1.Win.Input
{
    /// <summary>
    /// The combo box as its drop-down's item providers see it (C1ComboBox); nothing calls through the interface.
    /// </summary>
    internal interface IComboBoxEditor
    {
    }
}
