using GrapeCity.Documents.Core;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a color specified either as an RGB color or as a theme color.
	/// </summary>
	public class UserColor
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UserColor"/> class from a <see cref="SolidColor"/>.
        /// </summary>
		public UserColor(SolidColor color)
		{
			// The theme branch copies the theme id, brightness and tint/shade. The other branch
			// keeps only the RGB value, so those two fields stay 0.
			if (color.ThemeColor != ThemeColorId.None)
			{
				ThemeColor = color.ThemeColor;
				Brightness = color.Brightness;
				TintAndShade = color.TintAndShade;
			}
			else
			{
				// Alpha is forced to 255 here. Transparency is carried separately in the line
				// below, which runs for both branches.
				Color = Color.FromArgb(255, color.RGB);
			}
			Transparency = color.Transparency;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="UserColor"/> class.
        /// </summary>
        public UserColor(Color color)
		{
			// An empty Color would be indistinguishable from the default of the Color property,
			// which marks a theme color.
			if (color.IsEmpty)
				throw new ArgumentException(LocalizedMessages.Message164);
			// An opaque color leaves Transparency at 0.
			if (color.A == 255)
				Color = color;
			else
			{
				Color = Color.FromArgb(255, color);
				// Alpha is moved into Transparency, rounded to 3 places. For example, A = 128
				// gives 1 - 128/255 = 0.49804, stored as 0.498; A = 0 gives 1.
				Transparency = (float)Math.Round((1f - color.A / 255f), 3);
			}
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="UserColor"/> class.
        /// </summary>
        public UserColor(ThemeColorId themeColor)
		{
			// None is the default of ThemeColor, so it cannot mark a theme color.
			if (themeColor == ThemeColorId.None)
				throw new ArgumentException(LocalizedMessages.Message164);
			ThemeColor = themeColor;
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="UserColor"/> class with specified theme color and transparency.
        /// </summary>
        /// <param name="transparency">The value of opacity (between 0 and 1) which affects the given theme color.</param> 
        public UserColor(ThemeColorId themeColor, float transparency) : this(themeColor)
		{
			// Both bounds are inclusive, so 0 and 1 are accepted.
			if (transparency < 0f || transparency > 1f)
				throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message027, nameof(transparency), 0, 1));
			Transparency = transparency;
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="UserColor"/> class with specified theme color and some additional properties.
        /// </summary>
        /// <param name="transparency">The value of opacity (between 0 and 1) which affects the given theme color.</param>
        /// <param name="brightness">This value (between -1 and 1) modifies the given theme color's brightness by adding white or black to it.</param>
        /// <param name="tintAndShade">This value (between -1 and 1) modifies the given theme color's tint and shade by giving it only one additional attribute - either a light tint or dark shade.</param>
        public UserColor(ThemeColorId themeColor, float transparency, float brightness, float tintAndShade) : this(themeColor, transparency)
		{
			// The checks run after the chained constructors, so a bad transparency is reported
			// before a bad brightness or tint.
			if (brightness < -1f || brightness > 1f)
				throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, nameof(brightness), -1, 1));
			if (tintAndShade < -1f || tintAndShade > 1f)
				throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, nameof(tintAndShade), -1, 1));

			Brightness = brightness;
			TintAndShade = tintAndShade;
		}

        /// <summary>
        /// Gets the <c>Color</c> object.
        /// </summary>
	    public Color Color { get; } = Color.Empty;

        /// <summary>
        /// Gets the <c>ThemeColorId</c> value.
        /// </summary>
	    public ThemeColorId ThemeColor { get; } = ThemeColorId.None;
        /// <summary>
        /// Gets a value which specifies the opacity of the color modification (from 0 to 1),
        /// where no opacity(0) results in an opaque color when the modification is applied and full opacity (1) results in no color change.
        /// </summary>
	    public float Transparency { get; }
        /// <summary>
        /// This value (between -1 and 1) modifies the given theme color's brightness by adding white or black to it.
        /// </summary>
	    public float Brightness { get; }
        /// <summary>
        /// This value (between -1 and 1) modifies the given theme color's tint and shade by giving it only one additional attribute - either a light tint or dark shade.
        /// </summary>
	    public float TintAndShade { get; }
	}
}
