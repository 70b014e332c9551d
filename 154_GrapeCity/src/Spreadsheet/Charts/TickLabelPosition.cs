namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>Where an axis draws its tick labels (c:tickLblPos): next to the axis (the default), at the high or low end of the crossing axis, or not at all.</summary>
    public enum TickLabelPosition
    {
        NextTo,
        High,
        Low,
        None,
    }
}
