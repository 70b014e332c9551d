using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// Wraps a label control; all of its members come from FormControlBase1 unchanged.
/// </summary>
internal sealed class LabelBase1 : FormControlBase1, ILabel
{
    public LabelBase1(IFormControl formControl) : base(formControl)
    {
    }
}
