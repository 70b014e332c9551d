using Drawing = GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// Converts one-based item indexes to the zero-based control format; counts, limits and values pass
/// through unchanged.
/// </summary>
internal sealed class ControlFormatBase1 : Spreadsheet.Drawing.IControlFormat
{
    private Spreadsheet.Drawing.IControlFormat _controlFormat;
    public ControlFormatBase1(Spreadsheet.Drawing.IControlFormat controlFormat)
    {
        _controlFormat = controlFormat;
    }
    /// <summary>
    /// Returns or sets the number of lines displayed when you click the drop-down arrow in a combo box or drop-down list.
    /// </summary>
    public int DropDownLines { get => _controlFormat.DropDownLines; set => _controlFormat.DropDownLines = value; }
    /// <summary>
    /// Returns or sets the current value of an object's on-screen appearance and user interaction characteristics.
    /// </summary>
    public bool Enabled { get => _controlFormat.Enabled;  set => _controlFormat.Enabled = value; }
    /// <summary>
    /// Returns or sets the number of values by which to increment or decrement when a scroll box changes.
    /// </summary>
    public int LargeChange { get => _controlFormat.LargeChange; set => _controlFormat.LargeChange = value; }
    /// <summary>
    /// Returns or sets the number of values by which to increment or decrement when the up or down scroll arrows are clicked.
    /// </summary>
    public int SmallChange { get => _controlFormat.SmallChange; set => _controlFormat.SmallChange = value; }
    /// <summary>
    /// Returns or sets the range that is linked to a control. For combo boxes, list boxes, option buttons, check boxes, scroll bars, and spinners, this property specifies the range to which the result is written.
    /// </summary>
    public string? LinkedCell { get => _controlFormat.LinkedCell; set => _controlFormat.LinkedCell = value; }
    /// <summary>
    /// Returns the number of items in the drop-down list.
    /// </summary>
    public int ListCount => _controlFormat.ListCount;
    /// <summary>
    /// Returns or sets the range of cells that specifies the object's list of values.
    /// </summary>
    public string? ListFillRange { get => _controlFormat.ListFillRange; set => _controlFormat.ListFillRange = value; }
    /// <summary>
    /// Returns or sets the index of the item that is selected in a drop-down list.
    /// </summary>
    public int ListIndex { get => _controlFormat.ListIndex; set => _controlFormat.ListIndex = value; }

    /// <summary>
    /// Returns or sets whether text is locked within an object.
    /// </summary>
    public bool LockedText { get => _controlFormat.LockedText; set => _controlFormat.LockedText = value; }
    /// <summary>
    /// Returns or sets the upper or right limit for a scroll bar or spinner.
    /// </summary>
    public int Max { get => _controlFormat.Max; set => _controlFormat.Max = value; }
    /// <summary>
    /// Returns or sets the lower or left limit for a scroll bar or spinner.
    /// </summary>
    public int Min { get => _controlFormat.Min; set => _controlFormat.Min = value; }

    /// <summary>
    /// Returns or sets the selection style of a list box.
    /// </summary>
    public Spreadsheet.Drawing.SelectionMode MultiSelect { get => _controlFormat.MultiSelect; set => _controlFormat.MultiSelect = value; }
    /// <summary>
    /// Returns or sets the state of a control that supports multiple states, such as check boxes, option buttons, and scroll bars.
    /// </summary>
    public int Value { get => _controlFormat.Value; set => _controlFormat.Value = value; }
    /// <summary>
    /// Returns or sets whether an object is printed when the sheet is printed.
    /// </summary>
    public bool PrintObject { get => _controlFormat.PrintObject; set => _controlFormat.PrintObject = value; }
    /// <summary>
    /// Adds a text item to a combo box or list box control.
    /// </summary>
    /// <param name="text">The text of the new item.</param>
    /// <param name="index">The index where the new item is added in the list. 1 adds the new item as the first entry in the list. The default value inserts the item at the end of the list.</param>
    public void AddItem(string text, int index = -1)
    {
        // Only positive indexes shift, so the default -1 still reaches the inner call as -1 for
        // append; 1 becomes 0 and inserts first. Zero also passes through as 0.
        if (index > 0) index--;
        _controlFormat.AddItem(text, index);
    }
    /// <summary>
    /// Returns or sets the entire list of a combo box or list box control.
    /// </summary>
    /// <param name="entries">Array of text that specifies the values in the list.</param>
    /// <returns>An array of strings that contains the new value of the list when the method is called to set the value. If the method is called to return the value, the list is returned as an array of strings.</returns>
    public string[] List(string[]? entries = null) => _controlFormat.List(entries);
    /// <summary>
    /// Returns or sets an item in a combo box or list box control.
    /// </summary>
    /// <param name="index">The index of the item in the list. If setting the value, -1 inserts the item at the end of the list. If getting the value, -1 returns the last item in the list.</param>
    /// <param name="entry">The text of the item.</param>
    /// <returns>If the method is called to set the value, the method returns the text of the newly added item. If the method is called to return the value, the text of the item in the list at the specified index is returned. The default value depends on the method's return value.</returns>
    public string List(int index, string? entry = null) => _controlFormat.List(index - 1, entry);
    /// <summary>
    /// Removes all items from a combo box or list box control.
    /// </summary>
    public void RemoveAllItems() => _controlFormat.RemoveAllItems();
    /// <summary>
    /// Removes one or more text items from a combo box or list box control.
    /// </summary>
    /// <param name="index">The index of the first item to be removed (the top item in the list has a value of 1).</param>
    /// <param name="count">The number of items to remove.</param>
    public void RemoveItem(int index, int count) => _controlFormat.RemoveItem(index - 1, count);
}
