using System;
using Color = System.Drawing.Color;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a color of text, an underline, a border or shading: an RGB value, or a theme
    /// color with an optional shade or tint.
    /// </summary>
    public class WordColor : FormattingBag
    {
        private const string RgbKey = "RGB";

        internal WordColor(IFormattingSource2 store, string parentKey)
            : base(store, parentKey)
        {
        }

        internal WordColor(IFormattingSource2 store, string parentKey, string[] syncBaseKeys)
            : base(store, parentKey, syncBaseKeys)
        {
        }

        /// <summary>
        /// Gets or sets the theme color, or <see cref="ThemeColorId.None"/> for an RGB color.
        /// </summary>
        public ThemeColorId ThemeColor
        {
            get => GetPropertyFormatting(ThemeColorId.None);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the shade applied to the theme color; 255 means no shade.
        /// </summary>
        public byte ThemeShade
        {
            get => GetPropertyFormatting((byte)255);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the tint applied to the theme color; 255 means no tint.
        /// </summary>
        public byte ThemeTint
        {
            get => GetPropertyFormatting((byte)255);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Gets or sets the color. A theme color is resolved through the document theme, with its
        /// shade or tint; setting an RGB color clears the theme color.
        /// </summary>
        public Color RGB
        {
            get
            {
                // A solid fill that inherits its colour from this one is not followed (it would
                // read this colour back).
                var fill = ColorSource?.Invoke();
                if (fill != null && fill.Type == FillType.Solid && !fill.SolidFill.IsInherited)
                    return fill.SolidFill.RGB;
                var themeColor = ThemeColor;
                if (themeColor != ThemeColorId.None && Store.Document != null)
                {
                    int argb = Store.Document.Settings.GetThemeColor(themeColor).ResolveRgb();
                    if (ThemeShade != 255)
                        argb = HslColor.Darken(argb, ThemeShade);
                    else if (ThemeTint != 255)
                        argb = HslColor.Lighten(argb, ThemeTint);
                    return Color.FromArgb(255, Color.FromArgb(argb));
                }
                int rgb = RawRgb;
                return rgb == -1 ? Color.Empty : Color.FromArgb(255, Color.FromArgb(rgb));
            }
            set
            {
                ThemeColor = ThemeColorId.None;
                RawRgb = value.IsEmpty ? -1 : Color.FromArgb(0, value).ToArgb();
            }
        }

        /// <summary>
        /// A text color has no transparency of its own.
        /// </summary>
        internal float Transparency => 0f;

        /// <summary>
        /// The stored RGB value; -1 stands for automatic.
        /// </summary>
        internal int RawRgb
        {
            get => GetFormatting(RgbKey, -1);
            set => SetFormatting(RgbKey, value);
        }

        /// <summary>
        /// Gets the fill that the color follows (the fill of the text), if any.
        /// </summary>
        internal Func<FillFormat> ColorSource { get; set; }

        /// <summary>
        /// The theme color in the file format's terms, or null when none is set directly.
        /// </summary>
        internal EnumValue<ThemeColorValues> ThemeColorValue
        {
            get => HasThemeColorValue ? new EnumValue<ThemeColorValues>((ThemeColorValues)ThemeColor) : null;
            set => ThemeColor = value?.Value is ThemeColorValues themeColor ? (ThemeColorId)themeColor : ThemeColorId.None;
        }

        internal bool HasThemeColorValue => HasDirectFormatting(nameof(ThemeColor));

        internal bool HasThemeShade => HasDirectFormatting(nameof(ThemeShade));

        internal bool HasThemeTint => HasDirectFormatting(nameof(ThemeTint));

        internal bool HasRawRgb => HasDirectFormatting(RgbKey);

        /// <summary>
        /// Stores the resolved values directly, so the color no longer depends on inheritance.
        /// </summary>
        protected internal override void FixInheritedValues()
        {
            SetFormatting(nameof(ThemeColor), ThemeColor, false);
            SetFormatting(RgbKey, RawRgb, false);
            SetFormatting(nameof(ThemeShade), ThemeShade, false);
            SetFormatting(nameof(ThemeTint), ThemeTint, false);
        }
    }
}
