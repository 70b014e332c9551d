/*
 * Glass setting with transparency at index 0 and an integer scaling at index 1, written as the
 * scaling attribute of artisticGlass with default 34 and maximum 100. PastelsSmoothEffect derives
 * from it.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class GlassEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticGlass";

    private protected override string AttributeName => "scaling";
    private protected override int DefaultValue => 34;
    private protected override int MaxValue => 100;

    /// <summary>
    /// Integer scaling, not the transparency double it hides.
    /// </summary>
    public int Enabled { get => currentValue; set => currentValue = value; }

    internal override PictureEffectType EffectType => PictureEffectType.Glass;

    public override int ValueCount => 2;

    internal override string GetValueName(int propId)
    {
        if (propId == 1)
            return "Scaling";
        return base.GetValueName(propId);
    }

    /// <summary>
    /// Index 1 is the scaling; every other index goes to TransparencyEffect, which returns the
    /// transparency for 0 and null otherwise.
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
