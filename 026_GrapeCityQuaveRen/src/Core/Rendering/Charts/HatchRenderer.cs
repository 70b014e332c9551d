using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class HatchRenderer
	{
		/// <summary>
		/// Gets a member of the <see cref="HatchStyleEx"/> enumeration corresponding to a specified name if there is one; otherwise, returns the member <see cref="HatchStyleEx.Cross"/>.
		/// </summary>
		/// <param name="name">The name of a member of the <see cref="HatchStyleEx"/> enumeration.</param>
		/// 
		/// <returns>
		/// A value of the <see cref="HatchStyleEx"/> enumeration corresponding to a specified name.
		/// </returns>
		private static HatchStyleEx ParseHatchStyle(string name)
		{
			try
			{
				// Matching ignores case. A null name raises ArgumentNullException, which derives
				// from ArgumentException, so it also falls back to Cross.
				return (HatchStyleEx)System.Enum.Parse(typeof(HatchStyleEx), name, true);
			}
			catch (System.ArgumentException)
			{
				// do nothing.
			}
			return HatchStyleEx.Cross;
		}

		/// <summary>
		/// Converts the <see cref="string"/> value of a color to its <see cref="System.Drawing.Color"/> equivalent; returns a default color if the value is empty or invalid.
		/// </summary>
		/// <param name="color">A value to parse.</param>
		/// <param name="defaultColor">A default <see cref="System.Drawing.Color"/> value for a case of empty/invalid parameter.</param>
		/// <returns>
		/// An instance of the <see cref="System.Drawing.Color"/> structure.
		/// </returns>
		private static System.Drawing.Color ParseColor(object color, System.Drawing.Color defaultColor)
		{
			if (color != null)
			{
				string colorName = color.ToString();
				if (!string.IsNullOrEmpty(colorName))
				{
					try
					{
						return ColorExtension.ToColor(colorName);
					}
					catch (System.ArgumentException)
					{
						// Invalid string value, return default.
					}
				}
			}
			return defaultColor;
		}

		internal static void FillHatchRectangle(System.Drawing.RectangleF area, IDrawingCanvas canvas, params object[] args)
		{
			// Only an argument list of exactly three items (style, background, foreground) draws
			// anything. A null or differently sized list is ignored.
			if (args?.Length == 3)
			{
				var imageSize = GetImageSize(area.Width, area.Height);
				// SizeF.IsEmpty is true only when both dimensions are zero, so a zero-width area
				// with some height still gets filled.
				if (imageSize.IsEmpty) return;
				var style = ParseHatchStyle(args[0]?.ToString());
				var bg = ParseColor(args[1], System.Drawing.Color.White);
				var fg = ParseColor(args[2], System.Drawing.Color.Black);
				// The fill extends one unit past the computed width and height.
				var target = new System.Drawing.RectangleF(area.Left, area.Top, imageSize.Width + 1, imageSize.Height + 1);
				// The brush is disposed as soon as the single fill is done.
				using (var brush = canvas.CreateHatchBrush(style, bg, fg))
				{
					canvas.FillRectangle(brush, target);
				}
			}
		}

		private static System.Drawing.SizeF GetImageSize(float imageWidth, float imageHeight)
		{
			// Dividing by 20 gives points, since one point is 20 twips, and ToTwips converts back.
			// For example, 1440 becomes 72 pt and then 1440 twips again.
			var imageHeightInPoints = new Length(imageHeight / 20f, Length.Unit.Points);
			var imageWidthInPoints = new Length(imageWidth / 20f, Length.Unit.Points);
			return new System.Drawing.SizeF(imageWidthInPoints.ToTwips(), imageHeightInPoints.ToTwips());
		}
	}
}
