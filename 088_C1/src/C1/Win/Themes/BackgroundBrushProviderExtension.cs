/*
 * Copies all seven background brush settings from one provider onto another by plain assignment. A
 * null target is ignored.
 */
using C1.Framework;
using System.Drawing;

namespace C1.Win.Themes
{
    internal static class BackgroundBrushProviderExtension
    {
        public static void Copy(this BackgroundBrushProvider dst, BackgroundBrushProvider src)
        {
            if (dst == null)
                return;

            // A null source clears every field on the target to its empty value instead of leaving
            // the old settings in place.
            if (src == null)
            {
                dst.Blend = null;
                dst.Center = Point.Empty;
                dst.GammaCorrection = false;
                dst.GradientColor = Color.Empty;
                dst.GradientMode = GradientMode.None;
                dst.InterpolationColors = null;
                dst.BackColor = Color.Empty;
                return;
            }

            dst.Blend = src.Blend;
            dst.Center = src.Center;
            dst.GammaCorrection = src.GammaCorrection;
            dst.GradientColor = src.GradientColor;
            dst.GradientMode = src.GradientMode;
            dst.InterpolationColors = src.InterpolationColors;
            dst.BackColor = src.BackColor;
        }
    }
}
