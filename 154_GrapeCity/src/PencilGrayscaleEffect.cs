/*
 * A line-drawing variant written as artisticPencilGrayscale: the pencil size defaults to 27,
 * transparency starts at 0.25 and the maximum stays 100.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;

internal sealed class PencilGrayscaleEffect : LineDrawingEffect
{
    private protected override string XmlName => "artisticPencilGrayscale";
    private protected override int DefaultValue => 27;

    internal override PictureEffectType EffectType => PictureEffectType.PencilGrayscale;
}
