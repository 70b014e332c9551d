namespace GrapeCity.Documents.Excel;

using GrapeCity.Documents.Excel.Drawing;

/// <summary>
/// Every property is nullable or a reference, so null means "not set" rather than a default value.
/// </summary>
internal class ShapeProperties : IShapeProperties
{
    private bool? isVisible;
    private double? opacity;
    private string label;
    private bool? isEnabled;
    private int? zOrder;

    public bool? IsVisible
    {
        get => isVisible;
        set => isVisible = value;
    }

    public double? Opacity
    {
        get => opacity;
        set => opacity = value;
    }

    public string Label
    {
        get => label;
        set => label = value;
    }

    public bool? IsEnabled
    {
        get => isEnabled;
        set => isEnabled = value;
    }

    public int? ZOrder { get => zOrder; set => zOrder = value; }

    /// <summary>
    /// Returns a new instance with the same values, so changing the copy does not alter the
    /// original.
    /// </summary>
    public IShapeProperties by()
    {
        return new ShapeProperties()
        {
            IsVisible = this.IsVisible,
            Opacity = this.Opacity,
            Label = this.Label,
            IsEnabled = this.IsEnabled,
            ZOrder = this.ZOrder
        };
    }
}
