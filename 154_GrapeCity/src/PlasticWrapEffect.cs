/*
 * Artistic plastic-wrap picture effect that reuses GlowEdgesEffect, changing only the
 * artisticPlasticWrap element name, a default of 5 and zero initial transparency.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class PlasticWrapEffect : GlowEdgesEffect
{
    private protected override string XmlName => "artisticPlasticWrap";
    private protected override int DefaultValue => 5;
    private protected override double InitialTransparency => 0;
    internal override PictureEffectType EffectType => PictureEffectType.PlasticWrap;
}
