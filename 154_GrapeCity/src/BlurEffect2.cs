/*
 * Blur setting kept as one integer radius written on the artisticBlur element; it defaults to 10,
 * and since MaxValue is not overridden, ValueEffect.SetValue clamps it to 0–100.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class BlurEffect2 : ValueEffect
{
    public int Enabled { get => currentValue; set => currentValue = value; }
    private protected override string XmlName => "artisticBlur";
    private protected override string AttributeName => "radius";
    private protected override int DefaultValue => 10;

    internal override PictureEffectType EffectType => PictureEffectType.Blur;

    internal override string GetValueName(int propId)
    {
        return "Radius";
    }

    /// <summary>
    /// Ignores propId: with the inherited ValueCount of 1, the radius is the only value.
    /// </summary>
    internal override object GetValue(int propId)
    {
        return Enabled;
    }
}
