namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The provider of shape ranges of a sheet's shapes (implemented by ShapeCollection3.ShapeRangeProvider). The library calls none of its members itself.
    /// </summary>
    public interface IShapeRangeProvider
    {
    }
}
