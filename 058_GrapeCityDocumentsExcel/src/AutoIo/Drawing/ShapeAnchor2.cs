/*
 * Groups a Color, an Id, a Label, a GradientStops Fill and a ColorRange Outline as plain
 * references. Fill and Outline each hold a pair of IntegerValue bounds, Start and End or Low and
 * High. None of these pairs is compared or ordered here, and Id is not checked for uniqueness.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeAnchor2
{
    private IntegerValue color;

    private string id;

    private string label;

    private GradientStops fill;

    private ColorRange outline;

    public IntegerValue Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
        }
    }

    public string Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }

    public GradientStops Fill
    {
        get
        {
            return this.fill;
        }
        set
        {
            this.fill = value;
        }
    }

    public ColorRange Outline
    {
        get
        {
            return outline;
        }
        set
        {
            outline = value;
        }
    }
}
