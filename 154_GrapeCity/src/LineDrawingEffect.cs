/*
 * Line drawing setting with transparency at index 0 and an integer pencil size at index 1, written
 * as the pencilSize attribute of artisticLineDrawing with default 4 and maximum 100.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class LineDrawingEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticLineDrawing";
    private protected override string AttributeName => "pencilSize";
    private protected override int DefaultValue => 4;
    private protected override int MaxValue => 100;
    /// <summary>
    /// Transparency starts at 0.25, and PencilGrayscaleEffect inherits this. Export writes trans
    /// only when the value differs from 0.25.
    /// </summary>
    private protected override double InitialTransparency => 0.25;

    /// <summary>
    /// Integer pencil size, hiding the inherited double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.LineDrawing;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Pencil Size";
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
