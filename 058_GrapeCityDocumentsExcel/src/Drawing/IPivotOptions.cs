namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The pivot chart options of a chart (implemented by PivotOptionsImpl). The library calls none of its members itself.
    /// </summary>
    public interface IPivotOptions
    {
    }
}
