/*
 * Artistic texturizer picture effect that reuses GlassEffect under the artisticTexturizer element
 * name.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class TexturizerEffect : GlassEffect
{
    private protected override string XmlName => "artisticTexturizer";

    internal override PictureEffectType EffectType => PictureEffectType.Texturizer;
}
