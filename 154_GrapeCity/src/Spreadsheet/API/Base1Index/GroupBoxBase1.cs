/*
 * Wraps an IGroupBox with a 1-based indexer. For example, group[1] reads the wrapped group's item
 * 0 and returns it as a new OptionButtonBase1.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class GroupBoxBase1 : FormControlBase1, IGroupBox
{
    private IGroupBox _groupBox;
    
    public GroupBoxBase1(IGroupBox groupBox) : base(groupBox)
    {
        _groupBox = groupBox;
    }

    public int Length => _groupBox.Length;

    public IOptionButton this[int index] => new OptionButtonBase1(_groupBox[index - 1]);
}
