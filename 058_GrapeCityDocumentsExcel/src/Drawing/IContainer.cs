namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A drawing object's place on the sheet (shapes and their public wrappers implement it):
    /// position and size in points, as the shape collections and slicers read them.
    /// </summary>
    public interface IContainer
    {
        double Left { get; set; }

        double Top { get; set; }

        double Width { get; set; }

        double Height { get; set; }
    }
}
