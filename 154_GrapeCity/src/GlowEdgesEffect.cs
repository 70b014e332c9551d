/*
 * Glow edges setting with transparency at index 0 and an integer smoothness at index 1, written as
 * the smoothness attribute of artisticGlowEdges, with default 3 and a clamp of 0–10.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class GlowEdgesEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticGlowEdges";
    private protected override string AttributeName => "smoothness";
    private protected override int DefaultValue => 3;
    private protected override int MaxValue => 10;
    /// <summary>
    /// Transparency starts at 0.15, and Export leaves out trans only while the value still equals
    /// 0.15.
    /// </summary>
    private protected override double InitialTransparency => 0.15;

    /// <summary>
    /// Integer smoothness, hiding the double Enabled.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.GlowEdges;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Smoothness";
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
