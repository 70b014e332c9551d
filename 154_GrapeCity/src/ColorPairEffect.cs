/*
 * Holds two scheme colors but exposes no indexed values: EffectType is None, SetValue ignores its
 * input, and the inherited Import and Export neither read nor write attributes.
 */
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;

internal class ColorPairEffect : PictureEffect
{
    public SchemeColor FirstColor;
    public SchemeColor SecondColor;

    internal override PictureEffectType EffectType => PictureEffectType.None;

    public override int ValueCount => 0;

    internal override string GetValueName(int propId)
    {
        return null;
    }

    internal override void SetValue(int propId, object value)
    {
    }

    internal override object GetValue(int propId)
    {
        return null;
    }
}
