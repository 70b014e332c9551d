/*
 * Wraps an IOptionButton for the 1-based API. Checked and LinkedCell pass through, and the owning
 * group box is returned as a new GroupBoxBase1, so its indexer is 1-based too.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class OptionButtonBase1 : FormControlBase1, IOptionButton
{
    private IOptionButton _optionButton;
    
    public OptionButtonBase1(IOptionButton optionButton) : base(optionButton)
    {
        _optionButton = optionButton;
    }

    public bool Checked { 
        get => _optionButton.Checked;
        set => _optionButton.Checked = value;
    }

    /// <summary>
    /// A missing group gives null instead of a wrapper.
    /// </summary>
    public IGroupBox? GroupBox => _optionButton.GroupBox != null ? new GroupBoxBase1(_optionButton.GroupBox) : null;

    public string? LinkedCell
    {
        get => _optionButton.LinkedCell;
        set => _optionButton.LinkedCell = value;
    }
}
