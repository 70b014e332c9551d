/*
 * Exposes a shape's adjust handles by one-based position over a zero-based inner collection.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ShapeAdjustHandlesBase1 : IShapeAdjustHandles
{
    private IShapeAdjustHandles _shapeAdjustHandles;

    public ShapeAdjustHandlesBase1(IShapeAdjustHandles shapeAdjustHandles)
    {
        _shapeAdjustHandles = shapeAdjustHandles;
    }

    public ShapeAdjustHandle this[int index]
    {
        get
        {
            // Index 1 reads inner handle 0; the handle itself is not wrapped.
            return _shapeAdjustHandles[index - 1];
        }
    }

    public int Count
    {
        get
        {
            return _shapeAdjustHandles.Count;
        }
    }
}
