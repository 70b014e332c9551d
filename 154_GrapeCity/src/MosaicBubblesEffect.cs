/*
 * A chalk-sketch variant written as artisticMosiaicBubbles, the name ParseEffectType maps to
 * MosaicBubbles. It keeps the pressure attribute, with default 14 and maximum 100.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class MosaicBubblesEffect : ChalkSketchEffect
{
    private protected override string XmlName => "artisticMosiaicBubbles";
    private protected override int DefaultValue => 14;
    private protected override int MaxValue => 100;

    internal override PictureEffectType EffectType => PictureEffectType.MosaicBubbles;
}
