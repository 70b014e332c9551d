/*
 * Cutout setting with transparency at index 0 and an integer number of shades at index 1, written
 * as the numberOfShades attribute of artisticCutout with default 2.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class CutoutEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticCutout";
    private protected override string AttributeName => "numberOfShades";
    private protected override int DefaultValue => 2;
    /// <summary>
    /// SetValue clamps the shade count to 0–6, so SetValue(1, 9) stores 6.
    /// </summary>
    private protected override int MaxValue => 6;

    /// <summary>
    /// Integer shade count, hiding the inherited double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.Cutout;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Number Of Shades";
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
