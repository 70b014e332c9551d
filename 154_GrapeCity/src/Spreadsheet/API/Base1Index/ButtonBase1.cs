/*
 * Wraps an IButton for the 1-based API. AutoSize passes through unchanged, and the shared control
 * members come from FormControlBase1.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ButtonBase1 : FormControlBase1, IButton
{
    private IButton _button;
    public ButtonBase1(IButton button) : base(button)
    {
         _button = button;
    }

    public bool AutoSize
    {
        get => _button.AutoSize;
        set => _button.AutoSize = value;
    }
}
