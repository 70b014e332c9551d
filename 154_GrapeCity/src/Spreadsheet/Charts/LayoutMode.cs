namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>How a manual layout value is read (c:xMode/yMode/wMode/hMode): factor (the default, relative to the default position or size) or edge (an absolute edge).</summary>
    internal enum LayoutMode : byte
    {
        Factor,
        Edge,
    }
}
