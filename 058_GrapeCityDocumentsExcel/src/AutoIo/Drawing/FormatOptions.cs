/*
 * Carries four independent PercentValue slots named Body, Outline, Effects and Background, each a
 * plain reference with no default. ImageData, LayoutOptions, SeriesInfo2 and TextRun each hold a
 * FormatOptions. Because references are not copied, assigning the same instance to several owners
 * makes them share it.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FormatOptions
{
    private PercentValue body;

    private PercentValue outline;

    private PercentValue effects;

    private PercentValue background;

    public PercentValue Body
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

    public PercentValue Outline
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

    public PercentValue Effects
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

    public PercentValue Background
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
