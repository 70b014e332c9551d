/*
 * Wraps an IDropDown for the 1-based API. DropDownLines passes through unchanged, and the
 * remaining members come from ListControlBase1.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class DropDownBase1 : ListControlBase1, IDropDown
{
    private IDropDown _dropDown;
    public DropDownBase1(IDropDown dropDown) : base(dropDown)
    {
        _dropDown = dropDown;
    }

    public int DropDownLines
    {
        get => _dropDown.DropDownLines;
        set => _dropDown.DropDownLines = value;
    }
}
