/*
 * Stores a Color, a Text string, a FontSettings Style and a FormatOptions Options as plain
 * references. ShapeRun exposes all four by forwarding to one TextRun it creates on demand. Used on
 * its own, a new TextRun has every member null.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextRun
{
    private IntegerValue color;

    private string text;

    private FontSettings style;

    private FormatOptions options;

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

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public FontSettings Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    public FormatOptions Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }
}
