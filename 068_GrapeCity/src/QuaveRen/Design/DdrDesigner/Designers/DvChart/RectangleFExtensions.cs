/*
 * Rescales rectangle coordinates from an assumed 15 twips per pixel to the twips per pixel of the
 * screen's horizontal DPI, which is measured once when the type is initialized.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class RectangleFExtensions
    {
        private const float DefaultTwipsPerPx = 15f;

        private static readonly float CurrentTwipsPerPx = GetTwipsPerPx();

        private static Func<float, float> Scale = (f) => f*DefaultTwipsPerPx/CurrentTwipsPerPx;

        private static float GetTwipsPerPx()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return 1440 / graphics.DpiX;
            }
        }

        public static RectangleF ScalingWithCurrentTwipsPerPx(this RectangleF rect)
        {
            // Unchanged when the screen matches the default.
            if (DefaultTwipsPerPx == CurrentTwipsPerPx)
                return rect;

            // At 144 DPI the current value is 10, so each coordinate is multiplied by 15/10 = 1.5.
            return new RectangleF(Scale(rect.X), Scale(rect.Y), Scale(rect.Width), Scale(rect.Height));
        }
    }
}
