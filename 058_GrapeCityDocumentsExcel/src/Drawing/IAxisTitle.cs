namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The title of a chart axis (implemented by ChartAxisTitle).
    /// </summary>
    public interface IAxisTitle
    {
    }
}
