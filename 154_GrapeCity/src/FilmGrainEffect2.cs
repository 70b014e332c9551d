/*
 * Film grain setting with transparency at index 0 and an integer grain size at index 1, written as
 * the grainSize attribute of artisticFilmGrain; it defaults to 40 and is clamped to 0–100.
 */
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class FilmGrainEffect2 : TransparencyEffect
{
    private protected override string XmlName => "artisticFilmGrain";
    private protected override string AttributeName => "grainSize";
    private protected override int DefaultValue => 40;
    private protected override int MaxValue => 100;

    /// <summary>
    /// Integer grain size. It hides TransparencyEffect's double Enabled, so code typed as this
    /// class gets the grain size.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.FilmGrain;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Grain Size";
        return base.GetValueName(propId);
    }

    internal override object GetValue(int propId)
    {
        if (propId == 1)
        {
            return Enabled;
        }
        return base.GetValue(propId);
    }
}
