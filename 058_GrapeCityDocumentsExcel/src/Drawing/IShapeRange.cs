/*
 * A read-only list of shapes that can also be indexed by string, and that Group joins into one
 * shape.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IShapeRange: System.Collections.Generic.IReadOnlyList<IShape>
    {
        IShape this[string index] { get; }
        IShape Group();
    }
}
