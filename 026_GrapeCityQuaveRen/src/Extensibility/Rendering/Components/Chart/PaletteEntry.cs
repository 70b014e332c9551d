/*
 * Describes one palette entry as either a solid color or a hatch style byte, with 255 reserved for
 * solid entries and 254 for the empty entry.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	public struct PaletteEntry
	{
		public readonly System.Drawing.Color Color;
		public readonly byte HatchStyle;
		private const byte NonHatchStyle = 255;
		private const byte EmptyHatchStyle = 254;

		public static readonly PaletteEntry Empty = new PaletteEntry(EmptyHatchStyle);

		public PaletteEntry(System.Drawing.Color color)
		{
			Color = color;
			HatchStyle = NonHatchStyle;
		}

		public PaletteEntry(byte style)
		{
			Color = System.Drawing.Color.FromArgb(0xFF, 0xFF, 0, 0);
			HatchStyle = style;
		}

		public bool IsHatch => HatchStyle != NonHatchStyle && HatchStyle != EmptyHatchStyle;

		/// <summary>
		/// Any entry built from style 254 matches Empty, since the byte constructor always sets the
		/// same color.
		/// </summary>
		public bool IsEmpty() => Color == Empty.Color && HatchStyle == Empty.HatchStyle;
	}
}
