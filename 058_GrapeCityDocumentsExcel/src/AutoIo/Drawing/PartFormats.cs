/*
 * Gathers six format slots, Border, Shadow, Glow, Reflection, Bevel and ThreeD, each of a
 * different type and each a plain reference with no default. DataPoint forwards its matching
 * properties into one lazily created instance. LayoutContent, SidePair, SpacingInfo and
 * TabStopList hold instances or lists of them directly.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class PartFormats
{
    private ShapeStyle border;

    private TextStyleSet shadow;

    private ChartFormat glow;

    private ChartStyle reflection;

    private ShapeFormat4 bevel;

    private ShapeFormatWithText threeD;

    public ShapeStyle Border
    {
        get
        {
            return this.border;
        }
        set
        {
            this.border = value;
        }
    }

    public TextStyleSet Shadow
    {
        get
        {
            return this.shadow;
        }
        set
        {
            this.shadow = value;
        }
    }

    public ChartFormat Glow
    {
        get
        {
            return this.glow;
        }
        set
        {
            this.glow = value;
        }
    }

    public ChartStyle Reflection
    {
        get
        {
            return this.reflection;
        }
        set
        {
            this.reflection = value;
        }
    }

    /// <summary>
    /// Bevel and ThreeD access their fields without this., which behaves the same as the qualified
    /// form used above.
    /// </summary>
    public ShapeFormat4 Bevel
    {
        get
        {
            return bevel;
        }
        set
        {
            bevel = value;
        }
    }

    public ShapeFormatWithText ThreeD
    {
        get
        {
            return threeD;
        }
        set
        {
            threeD = value;
        }
    }
}
