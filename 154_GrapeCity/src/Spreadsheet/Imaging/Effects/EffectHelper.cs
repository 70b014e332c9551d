/*
 * ApplyEffect returns null for every image brush and picture effect it is given.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Imaging.Effects
{
    internal static class EffectHelper
    {
        public static ImageBrush ApplyEffect(ImageBrush imageBrush, PictureEffect effect)
        {
            return null;
        }
    }
}
