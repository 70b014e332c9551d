namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A cell value wrapped for export: SpreadWinCellConverter writes its NewValue in place of it.
    /// </summary>
    internal sealed class WrappedValue
    {
        public WrappedValue(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }
}
