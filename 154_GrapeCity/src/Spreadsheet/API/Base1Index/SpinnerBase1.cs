/*
 * Wraps an ISpinner for the 1-based API. SmallChange, the limits, LinkedCell and Value all pass
 * straight to the wrapped spinner.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class SpinnerBase1 : FormControlBase1, ISpinner
{
    private ISpinner _spinner;
    public SpinnerBase1(ISpinner spinner) : base(spinner)
    {
        _spinner = spinner;
    }

    public int SmallChange
    {
        get => _spinner.SmallChange;
        set => _spinner.SmallChange = value;
    }


    public int Max
    {
        get => _spinner.Max;
        set => _spinner.Max = value;
    }
    
    public int Min
    {
        get => _spinner.Min;
        set => _spinner.Min = value;
    }

    public string? LinkedCell
    {
        get => _spinner.LinkedCell;
        set => _spinner.LinkedCell = value;
    }


    /// <summary>
    /// Value is not an index, so unlike Index it is not shifted; a spinner at 5 reads 5 here and in
    /// the wrapped model.
    /// </summary>
    public int Value
    {
        get => _spinner.Value;
        set => _spinner.Value = value;
    }
}
