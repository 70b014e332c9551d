/*
 * Holds optional display settings for a comment shape; each one is nullable, so an unset value
 * stays distinct from a set one.
 */
namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;

internal class ShapeProperties : IShapeProperties
{
    private bool? shadowOn;
    private double? shapeIndicatorSize;
    private string shapeIndicatorColor;
    private bool? ignoreDefaultLocation;
    private int? commentState;

    public bool? ShadowOn
    {
        get => shadowOn;
        set => shadowOn = value;
    }

    public double? ShapeIndicatorSize
    {
        get => shapeIndicatorSize;
        set => shapeIndicatorSize = value;
    }

    public string ShapeIndicatorColor
    {
        get => shapeIndicatorColor;
        set => shapeIndicatorColor = value;
    }

    public bool? IgnoreDefaultLocation
    {
        get => ignoreDefaultLocation;
        set => ignoreDefaultLocation = value;
    }

    public int? CommentState { get => commentState; set => commentState = value; }

    /// <summary>
    /// Returns a new ShapeProperties holding the same five values, so later changes to the copy do
    /// not reach this object.
    /// </summary>
    public IShapeProperties by()
    {
        return new ShapeProperties()
        {
            ShadowOn = this.ShadowOn,
            ShapeIndicatorSize = this.ShapeIndicatorSize,
            ShapeIndicatorColor = this.ShapeIndicatorColor,
            IgnoreDefaultLocation = this.IgnoreDefaultLocation,
            CommentState = this.CommentState
        };
    }
}
