using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// One-based view of a shape's nodes: every node index is shifted by one. Delete's default of -1
/// (no index given) passes through unchanged.
/// </summary>
internal sealed class ShapeNodesBase1 : IShapeNodes
{
    private IShapeNodes _shapeNodes;

    public ShapeNodesBase1(IShapeNodes shapeNodes)
    {
        _shapeNodes = shapeNodes;
    }

    public int Count => _shapeNodes.Count;

    public IShapeNode this[int index] => _shapeNodes[index - 1];

    public void Delete(int index = -1) => _shapeNodes.Delete(index == -1 ? -1 : index - 1);

    public IShapeNode Insert(int index, SegmentType segmentType, EditingType editingType, double x1, double y1, double x2, double y2, double x3, double y3)
        => _shapeNodes.Insert(index - 1, segmentType, editingType, x1, y1, x2, y2, x3, y3);

    public void SetEditingType(int index, EditingType editingType) => _shapeNodes.SetEditingType(index - 1, editingType);

    public void SetPosition(int index, double x1, double y1) => _shapeNodes.SetPosition(index - 1, x1, y1);

    public void SetSegmentType(int index, SegmentType segmentType) => _shapeNodes.SetSegmentType(index - 1, segmentType);
}
