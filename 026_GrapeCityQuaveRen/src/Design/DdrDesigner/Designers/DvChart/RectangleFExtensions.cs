/*
 * Rescales rectangles from the 15 twips per pixel of 96 DPI to the screen's actual twips per
 * pixel. The screen's value is measured once, from the desktop's horizontal DPI, when the class is
 * first used. For example, at 144 DPI the current value is 10, so every coordinate is multiplied
 * by 1.5.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class RectangleFExtensions
    {
        private const float DefaultTwipsPerPx = 15f;
        private static readonly float CurrentTwipsPerPx = GetTwipsPerPx();

        private static float GetTwipsPerPx()
        {
            using (var gr = Graphics.FromHwnd(IntPtr.Zero))
            {
                return 1440f / gr.DpiX;
            }
        }

        private static Func<float, float> Scale = (f) => f * DefaultTwipsPerPx / CurrentTwipsPerPx;
        public static RectangleF ScalingWithCurrentTwipsPerPx(this RectangleF rect)
        { 
            // Equality holds only at 96 DPI, where the rectangle is returned unchanged.
            if (DefaultTwipsPerPx == CurrentTwipsPerPx)
            {
                return rect;
            }
            return new RectangleF(Scale(rect.X), Scale(rect.Y), Scale(rect.Width), Scale(rect.Height));
        }
    }
}
