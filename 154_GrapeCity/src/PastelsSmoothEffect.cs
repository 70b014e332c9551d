/*
 * A glass variant written as artisticPastelsSmooth, keeping scaling with default 34 and range
 * 0–100.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;

internal sealed class PastelsSmoothEffect : GlassEffect
{
    private protected override string XmlName => "artisticPastelsSmooth";

    internal override PictureEffectType EffectType => PictureEffectType.PastelsSmooth;
}
