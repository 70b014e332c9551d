namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>The part of a scroll bar or spinner a button is.</summary>
    public enum ScrollBarButtonType
    {
        Decrease,
        Increase,
        Thumb,
    }
}
