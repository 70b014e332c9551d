/*
 * Rescales rectangles measured at 15 twips per pixel to the screen's actual twips per pixel, read
 * once from the desktop DPI.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using System;
	using System.Drawing;

	internal static class RectangleFExtensions
	{
		private const float DefaultTwipsPerPx = 15.0f;
		private static readonly float CurrentTwipsPerPx = GetTwipsPerPx();

		private static float GetTwipsPerPx()
		{
			using (var graph = Graphics.FromHwnd(IntPtr.Zero))
			{
				return 1440 / (float)graph.DpiX;
			}
		}

		private static Func<float, float> Scale = (f) => {
			return f * DefaultTwipsPerPx / CurrentTwipsPerPx;
		};

		public static RectangleF ScalingWithCurrentTwipsPerPx(this RectangleF rect)
		{
			// At 96 DPI, 1440/96 gives 15 and the rectangle returns unchanged. At 144 DPI the
			// factor is 15/10 = 1.5, so X=10 becomes 15.
			if (DefaultTwipsPerPx == CurrentTwipsPerPx)
				return rect;

			return new RectangleF(
				Scale(rect.X),
				Scale(rect.Y),
				Scale(rect.Width),
				Scale(rect.Height));
		}
	}
}
