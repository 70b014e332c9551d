namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// The fill directions GetFillDirection finds, as the bytes DataIncrementAnalyzer takes
    /// (FILL_DOWN, FILL_UP, FILL_LEFT, FILL_RIGHT); unknow is a target that extends no edge.
    /// </summary>
    internal static class FillType
    {
        internal const byte fillDown = DataIncrementAnalyzer.FILL_DOWN;
        internal const byte fillUp = DataIncrementAnalyzer.FILL_UP;
        internal const byte fillLeft = DataIncrementAnalyzer.FILL_LEFT;
        internal const byte fillRight = DataIncrementAnalyzer.FILL_RIGHT;
        internal const byte unknow = 4;
    }
}
