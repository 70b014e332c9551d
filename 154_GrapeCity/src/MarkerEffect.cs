/*
 * Marker setting with transparency at index 0 and an integer size at index 1, written as the size
 * attribute of artisticMarker; it defaults to 4 and is clamped to 0–100.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class MarkerEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticMarker";
    private protected override string AttributeName => "size";
    private protected override int DefaultValue => 4;
    private protected override int MaxValue => 100;

    /// <summary>
    /// Integer size, hiding the inherited double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.Marker;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Size";
        return base.GetValueName(propId);
    }

    /// <summary>
    /// Index 1 returns the size boxed as an int; index 0 returns the transparency from the base.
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
