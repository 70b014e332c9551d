using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// One-based view of the shapes in a group; the shapes it gives are wrapped too.
/// </summary>
internal sealed class GroupShapesBase1 : IGroupShapes
{
    private IGroupShapes _groupShapes;

    public GroupShapesBase1(IGroupShapes groupShapes)
    {
        _groupShapes = groupShapes;
    }

    public int Count => _groupShapes.Count;

    public IShape this[int index] => new ShapeBase1(_groupShapes[index - 1]);
}
