using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// One-based view of a group shape: a ShapeBase1 whose member range is wrapped as well.
/// </summary>
internal sealed class GroupShapeBase1 : ShapeBase1, IGroupShape
{
    public GroupShapeBase1(IGroupShape groupShape) : base(groupShape)
    {
    }

    public IShapeRange ShapeRange => new ShapeRangeBase1(((IGroupShape)_shape).ShapeRange);
}
