namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// A check box's state: the control's Value (kept within 0..2); the ctrlProp "checked" attribute writes
    /// Checked and Mixed (Indeterminate), Unchecked writes none.
    /// </summary>
    public enum CheckState
    {
        Unchecked = 0,
        Checked = 1,
        Indeterminate = 2,
    }
}
