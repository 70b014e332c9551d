/*
 * Cement setting with two values: TransparencyEffect's transparency at index 0 and an integer
 * crack spacing at index 1. The crack spacing is written as the crackSpacing attribute of
 * artisticCement, defaults to 24 and is clamped to 0–100.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class CementEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticCement";
    private protected override string AttributeName => "crackSpacing";
    private protected override int DefaultValue => 24;
    private protected override int MaxValue => 100;

    /// <summary>
    /// Hides the inherited double Enabled, so through this class it reads and writes the integer
    /// crack spacing rather than the transparency.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.Cement;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Crack Spacing";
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
