namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The data table of a chart (implemented by DataTableImpl). The library calls none of its members itself.
    /// </summary>
    public interface IDataTable
    {
    }
}
