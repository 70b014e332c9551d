/*
 * Paint brush setting with transparency at index 0 and an integer brush size at index 1, written
 * as the brushSize attribute of artisticPaintBrush; it defaults to 2 and is clamped to 0–10.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class PaintBrushEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticPaintBrush";
    private protected override string AttributeName => "brushSize";
    private protected override int DefaultValue => 2;
    private protected override int MaxValue => 10;

    /// <summary>
    /// Integer brush size, hiding TransparencyEffect's double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Brush Size";
        return base.GetValueName(propId);
    }

    /// <summary>
    /// Only index 1 is handled here; index 0 and any other index go to TransparencyEffect.
    /// </summary>
    internal override object GetValue(int propId)
    {
        if (propId == 1)
        {
            return Enabled;
        }
        return base.GetValue(propId);
    }

    internal override PictureEffectType EffectType => PictureEffectType.PaintBrush;
}
