#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Four fill slots that share one type, so the code cannot catch a mix-up between them; any of them
/// may be null.
/// </summary>
internal class FormatOptions
{
    private FillFormat body;

    private FillFormat outline;

    private FillFormat effects;

    private FillFormat background;

    public FillFormat Body
    {
        get
        {
            return this.body;
        }
        set
        {
            this.body = value;
        }
    }

    public FillFormat Outline
    {
        get
        {
            return this.outline;
        }
        set
        {
            this.outline = value;
        }
    }

    public FillFormat Effects
    {
        get
        {
            return this.effects;
        }
        set
        {
            this.effects = value;
        }
    }

    public FillFormat Background
    {
        get
        {
            return this.background;
        }
        set
        {
            this.background = value;
        }
    }
}
