/*
 * A color-pair effect that adds nothing to ColorPairEffect's two scheme colors.
 */
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing.PictureEffects;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal sealed class DuotoneEffect : ColorPairEffect
{
}
