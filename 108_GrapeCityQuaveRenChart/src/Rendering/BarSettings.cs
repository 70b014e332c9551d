/*
 * Holds bar-drawing style settings on top of the inherited line and fill. Every setter except
 * Style clamps its input. Segments and Spacing are kept consistent so that Spacing times the
 * segment count stays within −180 to 180.
 */
using System;

using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Стилистические параметры для рисовальщика столбиков
	/// </summary>
	internal sealed class BarSettings : LineStyle3
	{
		/// <summary>
		/// Стиль столбиков
		/// </summary>
		public BarStyle Style
		{
			get { return style; }
			set
			{
				style = value;
				// Choosing Cone forces Opacity to 0, and setting another style afterwards leaves
				// Opacity at 0.
				if(style == BarStyle.Cone)
				{
					Opacity = 0;
				}
			}
		}
		private BarStyle style = BarStyle.Standard;

		public int Segments
		{
			get { return segments; }
			set
			{
				// Out-of-range counts are pulled to the nearest bound, e.g. 25 becomes 20 and 1
				// becomes 3.
				if(value > 20) value = 20;
				else if(value < 3) value = 3;
				segments = value;
				// A higher count can shrink the allowed spacing: spacing 50 with 3 segments gives
				// 150, but after switching to 5 segments 250 exceeds 180, so spacing drops to 36.
				spacing = ClampSpacing(spacing, value);
			}
		}
		private int segments = 3;

		/// <summary>
		/// Прозрачность 0-100
		/// </summary>
		public int Opacity
		{
			get { return opacity; }
			set { if(value > 100) value = 100; else if(value < 0) value = 0; opacity = value; }
		}
		private int opacity = 100;

		public float Spacing
		{
			get { return spacing; }
			set { spacing = ClampSpacing(value, segments); }
		}
		private float spacing;

		private static float ClampSpacing(float value, int sliceCount)
		{
			// Example: value 70 with 3 slices gives 210, over 180, so the result is 60; −70 gives
			// −60.
			sliceCount = sliceCount<3 ? 3 : sliceCount;
			if(value*sliceCount>180f)
				value=180f/sliceCount;
			else if(value*sliceCount<-180f)
				value=-180f/sliceCount;
			return value;
		}

		/// <summary>
		/// Ширина столбиков в процентах
		/// </summary>
		public float Elevation
		{
			get { return elevation; }
			set
			{
				// Keeps elevation in 0..1000, e.g. −5 becomes 0 and 1500 becomes 1000.
				elevation = Math.Min(Math.Max(0, value), 1000);
			}
		}
		private float elevation = 100;
	}
}
