namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The styles of a control with a drop-down part (split button, drop-down controls): the style of that drop-down.
    /// </summary>
    internal interface IDropDown<T> where T : DropDownStyle
    {
        T DropDown { get; set; }
    }
}
