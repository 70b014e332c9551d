/*
 * Holds eleven named colors for drawing themed controls and builds them from a background and
 * foreground pair. The nested factories, reached through the static Systems and Standards
 * properties, fill a new scheme in a fixed order. Background, foreground and frame come from the
 * arguments, and the shade and light tones are derived from the background. The dimmed, contrast
 * and disabled-foreground tones are then derived from those earlier results. System and Standard
 * feed the current system control colors to these factories, Invert and Merge combine colors
 * bitwise, and Clone gives an independent copy.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Represents a set of related colors used to draw the theme.
    /// </summary>
    [Serializable]
    internal sealed class ColorScheme : ICloneable
    {
        #region Fields
        /// <summary>
        /// Every field is a Color struct, so a memberwise copy duplicates all values and a clone
        /// shares no state with its source.
        /// </summary>
        private Color _background;
        private Color _foreground;
        private Color _dimBackground;
        private Color _shade;
        private Color _darkShade;
        private Color _light;
        private Color _dimLight;
        private Color _frame;
        private Color _disabledForeground;
        private Color _disabledBackground;
        private Color _contrast;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the background color of the scheme.
        /// </summary>
        public Color Background
        {
            get
            {
                return this._background;
            }
            set
            {
                this._background = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the scheme.
        /// </summary>
        public Color Foreground
        {
            get
            {
                return this._foreground;
            }
            set
            {
                this._foreground = value;
                return;
            }
        }
        
        /// <summary>
        /// Gets or sets the dim background color of the scheme.
        /// </summary>
        public Color DimBackground
        {
            get
            {
                return this._dimBackground;
            }
            set
            {
                this._dimBackground = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the shade color of the scheme.
        /// </summary>
        public Color Shade
        {
            get
            {
                return this._shade;
            }
            set
            {
                this._shade = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the dark shade color of the scheme.
        /// </summary>
        public Color DarkShade
        {
            get
            {
                return this._darkShade;
            }
            set
            {
                this._darkShade = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the light color of the scheme.
        /// </summary>
        public Color Light
        {
            get
            {
                return this._light;
            }
            set
            {
                this._light = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the dim light color of the scheme.
        /// </summary>
        public Color DimLight
        {
            get
            {
                return this._dimLight;
            }
            set
            {
                this._dimLight = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the frame color of the scheme.
        /// </summary>
        public Color Frame
        {
            get
            {
                return this._frame;
            }
            set
            {
                this._frame = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the disabled foreground color of the scheme.
        /// </summary>
        public Color DisabledForeground
        {
            get
            {
                return this._disabledForeground;
            }
            set
            {
                this._disabledForeground = value;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the disabled background color of the scheme.
        /// </summary>
        public Color DisabledBackground
        {
            get
            {
                return this._disabledBackground;
            }
            set
            {
                this._disabledBackground = value;
                return;
            }
        }

        /// <summary>
        /// Both factories set this to DimLight when the background brightness is below their
        /// threshold and to Shade otherwise.
        /// </summary>
        public Color Contrast
        {
            get
            {
                return _contrast;
            }
            set
            {
                _contrast = value;
                return;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// ToWin32 packs the color as 0x00BBGGRR, the complement flips every bit, and the mask
        /// drops the top byte so only the three channels are inverted. Alpha is discarded and
        /// FromWin32 returns an opaque color; white 0x00FFFFFF becomes 0x00000000, black.
        /// </summary>
        public static Color Invert(Color color)
        {
            return global::System.Drawing.ColorTranslator.FromWin32(~global::System.Drawing.ColorTranslator.ToWin32(color) & 0x00FFFFFF);
        }

        /// <summary>
        /// ANDs the packed 0x00BBGGRR values, so each channel keeps only the bits set in both
        /// colors and alpha is ignored; red 0x000000FF merged with yellow 0x0000FFFF gives red.
        /// </summary>
        public static Color Merge(Color color1, Color color2)
        {
            return ColorTranslator.FromWin32(ColorTranslator.ToWin32(color1) & ColorTranslator.ToWin32(color2));
        }
        #endregion

        #region ICloneable Members
        object ICloneable.Clone()
        {
            return MemberwiseClone();
        }
        #endregion

        #region Interface
        /// <summary>
        /// Typed entry point that goes through the explicit ICloneable implementation and casts the
        /// shallow copy back to ColorScheme.
        /// </summary>
        public ColorScheme Clone()
        {
            return (ColorScheme)((ICloneable)this).Clone();
        }
        #endregion

        #region Schemes
        /// <summary>
        /// Builds a new scheme on every read from the current SystemColors.Control and ControlText,
        /// so changing the returned object never affects later reads.
        /// </summary>
        public static ColorScheme System
        {
            get
            {
                return ColorScheme.Systems[global::System.Drawing.SystemColors.Control, global::System.Drawing.SystemColors.ControlText];
            }
        }

        /// <summary>
        /// Returns a new factory on each read; it holds no data, so instances are interchangeable.
        /// </summary>
        public static SystemColorSchemes Systems
        {
            get
            {
                return new SystemColorSchemes();
            }
        }

        internal sealed class SystemColorSchemes
        {
            internal SystemColorSchemes()
            {
            }

            /// <summary>
            /// Uses a brightness threshold of 0.5 and reads SystemInformation.HighContrast at the
            /// moment of the call.
            /// </summary>
            public ColorScheme this[Color background, Color foreground]
            {
                get
                {
                    return this[background, foreground, 0.5F, global::System.Windows.Forms.SystemInformation.HighContrast];
                }
            }

            /// <summary>
            /// Follows the system 3D control colors when the background is the Control system color
            /// and derives them with ControlPaint otherwise; brightnessFactor is compared with
            /// Color.GetBrightness, which lies between 0 and 1.
            /// </summary>
            public ColorScheme this[Color background, Color foreground, float brightnessFactor, bool highcontrast]
            {
                get
                {
                    ColorScheme scheme = new ColorScheme();
                    scheme.Background = background;
                    scheme.Foreground = foreground;
                    scheme.Frame = foreground;

                    // Color equality also compares known-color identity and name, so only
                    // SystemColors.Control itself takes this branch, and a custom color with the
                    // same ARGB value falls through to the ControlPaint branches.
                    if (scheme.Background == global::System.Drawing.SystemColors.Control)
                    {
                        scheme.Shade = global::System.Drawing.SystemColors.ControlDark;
                        scheme.DarkShade = global::System.Drawing.SystemColors.ControlDarkDark;
                        scheme.Light = global::System.Drawing.SystemColors.ControlLightLight;
                    }
                    else if (!highcontrast)
                    {
                        scheme.Shade = global::System.Windows.Forms.ControlPaint.Dark(scheme.Background);
                        scheme.DarkShade = global::System.Windows.Forms.ControlPaint.DarkDark(scheme.Background);
                        scheme.Light = global::System.Windows.Forms.ControlPaint.LightLight(scheme.Background);
                    }
                    else
                    {
                        // In high contrast, DarkShade and Light both take the LightLight tone of
                        // the background, while Shade still uses Dark.
                        scheme.Shade = global::System.Windows.Forms.ControlPaint.Dark(scheme.Background);
                        scheme.DarkShade = global::System.Windows.Forms.ControlPaint.LightLight(scheme.Background);
                        scheme.Light = global::System.Windows.Forms.ControlPaint.LightLight(scheme.Background);
                    }

                    // A background darker than the threshold is brightened by 1.2, otherwise
                    // darkened by 0.9. Gray (40,40,40) has brightness about 0.16 and dims to
                    // (48,48,48), while (205,205,205) has about 0.80 and dims to (184,184,184);
                    // channels at 0 stay 0 under either factor.
                    float factor = 0.9F;
                    if (scheme.Background.GetBrightness() < brightnessFactor)
                    {
                        factor = 1.2F;
                    }
                    scheme.DimBackground = Color.FromArgb
                    (
                        this.Adjust255(factor, scheme.Background.R),
                        this.Adjust255(factor, scheme.Background.G),
                        this.Adjust255(factor, scheme.Background.B)
                    );

                    // Same rule applied to the Light chosen above, so Light must be set before
                    // this step.
                    factor = 0.9F;
                    if (scheme.Light.GetBrightness() < brightnessFactor)
                    {
                        factor = 1.2F;
                    }

                    scheme.DimLight = Color.FromArgb
                    (
                        this.Adjust255(factor, scheme.Light.R),
                        this.Adjust255(factor, scheme.Light.G),
                        this.Adjust255(factor, scheme.Light.B)
                    );
                    // Runs after DimLight has been computed from the original Light, so Light
                    // becomes its own dimmed tone; placed above the DimLight step it would copy a
                    // DimLight that has not been set yet.
                    if (highcontrast && scheme.Background == global::System.Drawing.SystemColors.Control)
                    {
                        scheme.Light = scheme.DimLight;
                    }

                    if (scheme.Background.GetBrightness() < brightnessFactor)
                    {
                        scheme.Contrast = scheme.DimLight;
                    }
                    else
                    {
                        scheme.Contrast = scheme.Shade;
                    }

                    // Disabled text reuses the Shade tone computed above.
                    scheme.DisabledForeground = scheme.Shade;
                    scheme.DisabledBackground = scheme.DisabledBackground;
                    return scheme;
                }
            }

            /// <summary>
            /// Multiplies a channel by the factor, truncates toward zero and clamps to 0..255: 1.2
            /// × 230 = 276 becomes 255, 0.9 × 205 = 184.5 becomes 184, and a negative factor gives
            /// 0.
            /// </summary>
            private int Adjust255(float percentage, int value)
            {
                int adjusted = (int)(percentage * value);
                return Math.Max(0, adjusted > 255 ? 255 : adjusted);
            }
        }

        /// <summary>
        /// Builds a new scheme on every read from the current system control colors, through the
        /// Standards factory and its default percentages.
        /// </summary>
        public static ColorScheme Standard
        {
            get
            {
                return ColorScheme.Standards[global::System.Drawing.SystemColors.Control, global::System.Drawing.SystemColors.ControlText];
            }
        }

        public static StandardColorSchemes Standards
        {
            get
            {
                return new StandardColorSchemes();
            }
        }

        internal sealed class StandardColorSchemes
        {
            internal StandardColorSchemes()
            {
            }

            public ColorScheme this[Color background, Color foreground]
            {
                get
                {
                    return this[background, foreground, 0.25F, -0.25F, 0.5F];
                }
            }

            /// <summary>
            /// Derives Light, Shade and DarkShade only by scaling the background's RGB channels,
            /// with no system-color branch and no high-contrast handling; the three-argument
            /// Color.FromArgb makes every derived color opaque.
            /// </summary>
            public ColorScheme this[Color background, Color foreground, float lightPercentage, float shadePercentage, float brightnessFactor]
            {
                get
                {
                    ColorScheme scheme = new ColorScheme();
                    scheme.Background = background;
                    scheme.Foreground = foreground;
                    scheme.Frame = foreground;

                    // Each percentage passes through
                    // Mathematics.Math.PercentageRelativeToAbsolute, and the converted value is
                    // the multiplier Adjust255 applies to each channel.
                    lightPercentage = (float)Mathematics.Math.PercentageRelativeToAbsolute(lightPercentage);
                    scheme.Light = Color.FromArgb(
                        Adjust255(lightPercentage, scheme.Background.R),
                        Adjust255(lightPercentage, scheme.Background.G),
                        Adjust255(lightPercentage, scheme.Background.B));

                    // DarkShade below is computed from this converted shadePercentage, so the
                    // conversion must come first.
                    shadePercentage = (float)Mathematics.Math.PercentageRelativeToAbsolute(shadePercentage);
                    scheme.Shade = Color.FromArgb(
                        Adjust255(shadePercentage, scheme.Background.R),
                        Adjust255(shadePercentage, scheme.Background.G),
                        Adjust255(shadePercentage, scheme.Background.B));
                    // DarkShade darkens 1.2 times as much as Shade, e.g. 0.75 gives 0.7.
                    float adjustedShadePercentage = 1F - (1F - shadePercentage) * 1.2F;
                    scheme.DarkShade = Color.FromArgb(
                        Adjust255(adjustedShadePercentage, scheme.Background.R),
                        Adjust255(adjustedShadePercentage, scheme.Background.G),
                        Adjust255(adjustedShadePercentage, scheme.Background.B));

                    float factor = 0.9F;
                    if (scheme.Background.GetBrightness() < brightnessFactor)
                    {
                        factor = 1.2F;
                    }
                    scheme.DimBackground = Color.FromArgb
                    (
                        Adjust255(factor, scheme.Background.R),
                        Adjust255(factor, scheme.Background.G),
                        Adjust255(factor, scheme.Background.B)
                    );

                    // DimLight depends on the Light computed above from lightPercentage.
                    factor = 0.9F;
                    if (scheme.Light.GetBrightness() < brightnessFactor)
                    {
                        factor = 1.2F;
                    }

                    scheme.DimLight = Color.FromArgb
                    (
                        Adjust255(factor, scheme.Light.R),
                        Adjust255(factor, scheme.Light.G),
                        Adjust255(factor, scheme.Light.B)
                    );

                    if (scheme.Background.GetBrightness() < brightnessFactor)
                    {
                        scheme.Contrast = scheme.DimLight;
                    }
                    else
                    {
                        scheme.Contrast = scheme.Shade;
                    }

                    // Disabled text reuses Shade.
                    scheme.DisabledForeground = scheme.Shade;
                    scheme.DisabledForeground = scheme.DisabledForeground;
                    return scheme;
                }
            }

            /// <summary>
            /// Same truncate-and-clamp helper as in SystemColorSchemes, kept as a separate private
            /// copy.
            /// </summary>
            private int Adjust255(float percentage, int value)
            {
                int adjusted = (int)(percentage * value);
                return Math.Max(0, adjusted > 255 ? 255 : adjusted);
            }
        }
        #endregion
    }
}
