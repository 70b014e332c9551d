/*
 * Stores Title, Formula, Values and Format as four independent plain references. SeriesHolder2
 * forwards to one instance it creates on demand. Used directly, this class creates neither Values
 * nor Format, so they stay null until assigned.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SeriesInfo2
{
    private string title;

    private string formula;

    private ValueCollection2 values;

    private FormatOptions format;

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

    public string Formula
    {
        get
        {
            return this.formula;
        }
        set
        {
            this.formula = value;
        }
    }

    public ValueCollection2 Values
    {
        get
        {
            return this.values;
        }
        set
        {
            this.values = value;
        }
    }

    public FormatOptions Format
    {
        get
        {
            return this.format;
        }
        set
        {
            this.format = value;
        }
    }
}
