/*
 * Reuses the diffused-glow intensity attribute, with default 5 and range 0–10, under the
 * artisticPaintStrokes element.
 */
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class PaintStrokesEffect : GlowDiffusedEffect
{
    private protected override string XmlName => "artisticPaintStrokes";
    internal override PictureEffectType EffectType => PictureEffectType.PaintStrokes;
}
