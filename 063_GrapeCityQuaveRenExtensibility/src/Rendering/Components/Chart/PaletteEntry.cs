using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// This structure determines entry in ChartModel palette.
    /// RenderingEngine should support color and all hatch fill styles mentioned
    /// in comments for particular entry.
    /// </summary>
    public struct PaletteEntry
    {
        public readonly ColorEx Color;

        /// <summary>
        /// 255 means a plain color fill and 254 marks the Empty entry; any other value is a hatch
        /// style.
        /// </summary>
        public readonly byte HatchStyle;

        private const byte NonHatchStyle = 255;
        private const byte EmptyHatchStyle = 254;

        public PaletteEntry(ColorEx color)
        {
            Color = color;
            HatchStyle = NonHatchStyle;
        }

        public PaletteEntry(byte style)
        {
            // A hatch entry gets opaque red by default. Empty uses this too, so a hatch-254 entry
            // with any other color is not empty.
            Color = ColorEx.FromArgb(255, 255, 0, 0);
            HatchStyle = style;
        }

        public bool IsHatch
        {
            get { return HatchStyle != NonHatchStyle && HatchStyle!= EmptyHatchStyle; }
        }

        public bool IsEmpty()
        {
            return Color==Empty.Color && HatchStyle==Empty.HatchStyle;
        }

        public static readonly PaletteEntry Empty = new PaletteEntry(EmptyHatchStyle);
    };
}
