/*
 * Pairs a ShapeProperties2 with a LayoutOptions; ShapeRun creates one lazily and forwards its
 * Shape and Layout properties here.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeLayout
{
    private ShapeProperties2 shape;

    private LayoutOptions layout;

    public ShapeProperties2 Shape
    {
        get
        {
            return this.shape;
        }
        set
        {
            this.shape = value;
        }
    }

    public LayoutOptions Layout
    {
        get
        {
            return this.layout;
        }
        set
        {
            this.layout = value;
        }
    }
}
