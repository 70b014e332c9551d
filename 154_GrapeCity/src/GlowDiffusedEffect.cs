/*
 * Diffused glow setting with transparency at index 0 and an integer intensity at index 1, written
 * as the intensity attribute of artisticGlowDiffused. It defaults to 5 and is clamped to 0–10.
 * PaintStrokesEffect reuses all of this under its own element name.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class GlowDiffusedEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticGlowDiffused";
    private protected override string AttributeName => "intensity";
    private protected override int DefaultValue => 5;
    private protected override int MaxValue => 10;

    /// <summary>
    /// Integer intensity, hiding the inherited double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.GlowDiffused;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Intensity";
        return base.GetValueName(propId);
    }

    /// <summary>
    /// Index 1 returns the intensity boxed as an int; index 0 returns a double from the base.
    /// </summary>
    internal override object GetValue(int propId)
    {
        if (propId == 1)
        {
            return Enabled;
        }
        return base.GetValue(propId);
    }
}
