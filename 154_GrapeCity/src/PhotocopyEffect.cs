/*
 * Artistic photocopy picture effect built on TransparencyEffect, stored as the artisticPhotocopy
 * element with a detail attribute. Detail defaults to 3 with a maximum of 10, and the effect
 * starts at 0.3 transparency.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class PhotocopyEffect : TransparencyEffect
{
    private protected override string XmlName => "artisticPhotocopy";
    private protected override string AttributeName => "detail";
    private protected override int DefaultValue => 3;
    private protected override int MaxValue => 10;
    private protected override double InitialTransparency => 0.3;

    public int Enabled
    {
        get { return currentValue; }
        set { currentValue = value; }
    }

    internal override PictureEffectType EffectType => PictureEffectType.Photocopy;

    /// <summary>
    /// Two values: index 1 is the detail level held in Enabled, and any other index, including 0,
    /// is answered by TransparencyEffect.
    /// </summary>
    public override int ValueCount => 2;

    internal override string GetValueName(int index)
    {
        if (index == 1)
        {
            return "Detail";
        }

        return base.GetValueName(index);
    }

    internal override object GetValue(int index)
    {
        if (index == 1)
        {
            return Enabled;
        }

        return base.GetValue(index);
    }
}
