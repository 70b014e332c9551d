/*
 * A chalk-sketch variant written as artisticCrisscrossEtching that keeps the pressure attribute
 * but starts at 0.75 transparency, with default 30 and maximum 100.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;

internal sealed class CrisscrossEtchingEffect : ChalkSketchEffect
{
    private protected override string XmlName => "artisticCrisscrossEtching";
    private protected override double InitialTransparency => 0.75d;
    private protected override int DefaultValue => 30;
    private protected override int MaxValue => 100;

    internal override PictureEffectType EffectType => PictureEffectType.CrisscrossEtching;
}
