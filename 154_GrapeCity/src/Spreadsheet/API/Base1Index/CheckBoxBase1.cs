/*
 * Wraps an ICheckBox for the 1-based API. CheckState and LinkedCell pass straight to the wrapped
 * check box, while the shared members, including the shifted Index, come from FormControlBase1.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class CheckBoxBase1 : FormControlBase1, ICheckBox
{
    private ICheckBox _checkBox;
    public CheckBoxBase1(ICheckBox checkBox) : base(checkBox)
    {
        _checkBox = checkBox;
    }

    public CheckState CheckState
    {
        get => _checkBox.CheckState;
        set => _checkBox.CheckState = value;
    }

    public string? LinkedCell
    {
        get => _checkBox.LinkedCell;
        set => _checkBox.LinkedCell = value;
    }
}
