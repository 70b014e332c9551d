/*
 * Holds seven independent values: a Color, the Title, Subtitle and Caption strings, Header and
 * Footer of type TextStyle3, and an OptionGroup Style. Each is a plain stored reference with no
 * default, so a new instance reads back null for all of them.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TitleBlock
{
    private IntegerValue color;

    private string title;

    private string subtitle;

    private string caption;

    /// <summary>
    /// Header and Footer are separate fields of the same type; assigning one object to both makes
    /// them share every later change.
    /// </summary>
    private TextStyle3 header;

    private TextStyle3 footer;

    private OptionGroup style;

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

    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    public string Subtitle
    {
        get
        {
            return this.subtitle;
        }
        set
        {
            this.subtitle = value;
        }
    }

    public string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    public TextStyle3 Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    public TextStyle3 Footer
    {
        get
        {
            return footer;
        }
        set
        {
            footer = value;
        }
    }

    public OptionGroup Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }
}
