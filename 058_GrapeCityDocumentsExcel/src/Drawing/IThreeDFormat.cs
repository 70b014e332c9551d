namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The 3-D format of a shape (implemented by ShapeThreeDFormat). The library calls none of its members itself.
    /// </summary>
    public interface IThreeDFormat
    {
    }
}
