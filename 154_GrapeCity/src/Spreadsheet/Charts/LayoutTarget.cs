namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>Which rectangle a plot area's manual layout places (c:layoutTarget): the inner plot rectangle without the tick labels, or all of the plot area; -1 stands for not set.</summary>
    internal enum LayoutTarget
    {
        Inner,
        All,
    }
}
