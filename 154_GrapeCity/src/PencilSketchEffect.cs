/*
 * A chalk-sketch variant written as artisticPencilSketch that keeps the pressure attribute and
 * value names, with default 22 and maximum 100.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;

internal sealed class PencilSketchEffect : ChalkSketchEffect
{
    private protected override string XmlName => "artisticPencilSketch";
    private protected override int DefaultValue => 22;
    private protected override int MaxValue => 100;

    internal override PictureEffectType EffectType => PictureEffectType.PencilSketch;
}
