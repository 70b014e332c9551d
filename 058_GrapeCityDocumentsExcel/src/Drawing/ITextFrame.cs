namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The text frame of a chart title, label or shape. The library calls none of its members itself.
    /// </summary>
    public interface ITextFrame
    {
    }
}
