/*
 * Wraps an IScrollBar for the 1-based API. Each scroll bar property passes straight to the wrapped
 * control, so LinkedCell and the change steps keep the values the wrapped control holds.
 */
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ScrollBarBase1 : FormControlBase1, IScrollBar
{
    private IScrollBar _scrollBar;

    public ScrollBarBase1(IScrollBar scrollBar) : base(scrollBar)
    {
        _scrollBar = scrollBar;
    }

    public int LargeChange
    {
        get => _scrollBar.LargeChange;
        set => _scrollBar.LargeChange = value;
    }
    public int SmallChange
    {
        get => _scrollBar.SmallChange;
        set => _scrollBar.SmallChange = value;
    }


    public string? LinkedCell
    {
        get => _scrollBar.LinkedCell;
        set => _scrollBar.LinkedCell = value;    
    }
    /// <summary>
    /// Limits and value are not indexes, so unlike Index they are not offset by one; for example, a
    /// Min of 0 stays 0 here.
    /// </summary>
    public int Max
    {
        get => _scrollBar.Max;
        set => _scrollBar.Max = value;
    }
    public int Min
    {
        get => _scrollBar.Min;
        set => _scrollBar.Min = value;
    }
    public int Value
    {
        get => _scrollBar.Value;
        set => _scrollBar.Value = value;
    }

}
