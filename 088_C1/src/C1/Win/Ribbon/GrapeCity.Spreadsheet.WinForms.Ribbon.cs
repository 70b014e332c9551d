/*
 * Holds the per-style tables of a ribbon theme: colors with brushes, colors alone, integer
 * constants, flags, font adjustments and glyph images. Each table except the font deltas is
 * indexed by casting a value of its enum to int. Every set sizes its arrays to the number of names
 * in its enum and shares an owning RibbonThemeStyle, whose RaiseStyleChanged the public setters
 * call after an actual change. Brushes, fonts and tinted glyph images are built lazily on first
 * request and cached. Setters and resets dispose or drop whatever cached objects they made stale,
 * so getters never return something built from an older value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Keeps three parallel arrays per StyleBrush slot: a plain color, a theme brush description
    /// and a cached GDI+ brush. Each setter clears or overwrites the other kinds of source, and
    /// providers resolve them in the order cached brush, color, theme brush.
    /// </summary>
    public class StyleBrushSet
    {
        private static string[] brushNames;
        /// <summary>
        /// Sizes every array; because an enum value cast to int is used as the index, the enum's
        /// values must run from 0 to brushCount - 1.
        /// </summary>
        private static int brushCount;
        private RibbonThemeStyle owner;
        private System.Drawing.Color[] colors;
        private ThemeBrush[] themeBrushes;
        /// <summary>
        /// Brushes here are owned by the set: replacing or resetting a slot disposes the previous
        /// brush.
        /// </summary>
        private System.Drawing.Brush[] brushes;
        static StyleBrushSet()
        {
            brushNames = Enum.GetNames(typeof(StyleBrush));
            brushCount = brushNames.Length;
        }

        internal StyleBrushSet(RibbonThemeStyle owner)
        {
            this.owner = owner;
            colors = new System.Drawing.Color[brushCount];
            themeBrushes = new ThemeBrush[brushCount];
            brushes = new System.Drawing.Brush[brushCount];
        }

        /// <summary>
        /// Each call returns a new lightweight provider that reads the slot at paint time, so later
        /// SetColor or SetBrush calls show through without fetching the provider again.
        /// </summary>
        internal C1.Framework.IBrushProvider GetBrushProvider(StyleBrush styleBrush)
        {
            return new StyleBrushProvider(this, styleBrush);
        }

        /// <summary>
        /// Works like GetBrushProvider, but gradient brushes are laid out over these bounds instead
        /// of the rectangle passed to GetBrush; a zero-width bounds falls back to the caller's
        /// rectangle.
        /// </summary>
        internal C1.Framework.IBrushProvider GetRectBrushProvider(StyleBrush styleBrush, System.Drawing.Rectangle bounds)
        {
            return new StyleBrushProvider(this, styleBrush, bounds);
        }

        /// <summary>
        /// Does nothing when the color is unchanged or the slot is 0. A new color discards any
        /// theme brush and disposes the cached brush, so the next GetBrush builds a SolidBrush from
        /// the new color; Color.Empty leaves the slot without a color source.
        /// </summary>
        public void SetColor(StyleBrush styleBrush, System.Drawing.Color color)
        {
            int index = (int)styleBrush;
            if (colors[index] != color && index > 0)
            {
                colors[index] = color;
                themeBrushes[index] = null;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null)
                {
                    brushes[index] = null;
                    // The slot is nulled before disposal, so the array never points at a disposed
                    // brush.
                    oldBrush.Dispose();
                }

                owner.RaiseStyleChanged();
            }
        }

        public System.Drawing.Color GetColor(StyleBrush styleBrush)
        {
            return colors[(int)styleBrush];
        }

        /// <summary>
        /// Takes ownership of the brush: the stored one is disposed, and this one will be disposed
        /// when replaced or reset. A SolidBrush has its color recorded so GetColor and
        /// GetBrushColor report it; any other brush type records Color.Empty. The comparison is by
        /// reference, so passing the same instance again does nothing.
        /// </summary>
        public void SetBrush(StyleBrush styleBrush, System.Drawing.Brush brush)
        {
            int index = (int)styleBrush;
            System.Drawing.Brush oldBrush = brushes[index];
            if (oldBrush != brush && index > 0)
            {
                System.Drawing.SolidBrush solid = brush as System.Drawing.SolidBrush;
                colors[index] = solid != null ? solid.Color : System.Drawing.Color.Empty;
                themeBrushes[index] = null;
                brushes[index] = brush;
                if (oldBrush != null)
                {
                    oldBrush.Dispose();
                }

                owner.RaiseStyleChanged();
            }
        }

        /// <summary>
        /// Installs a theme brush description, compared with ThemeBrush.AreEqual rather than by
        /// reference. The color is cleared because providers check it before the theme brush, and
        /// the cached brush is disposed so it is rebuilt from the new source.
        /// </summary>
        internal void SetCustomBrush(StyleBrush styleBrush, ThemeBrush themeBrush)
        {
            int index = (int)styleBrush;
            if (!ThemeBrush.AreEqual(themeBrushes[index], themeBrush))
            {
                colors[index] = System.Drawing.Color.Empty;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null)
                {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }

                themeBrushes[index] = themeBrush;
                owner.RaiseStyleChanged();
            }
        }

        internal System.Drawing.Color GetColor(int index)
        {
            return colors[index];
        }

        internal ThemeBrush GetBrushSource(int index)
        {
            return themeBrushes[index];
        }

        internal System.Drawing.Brush GetBrushObject(int index)
        {
            return brushes[index];
        }

        /// <summary>
        /// Stores a lazily created brush without disposing the previous entry; the provider calls
        /// it only after finding the slot empty.
        /// </summary>
        internal void SetBrushObject(int index, System.Drawing.Brush brush)
        {
            brushes[index] = brush;
        }

        /// <summary>
        /// Clears slots 1 onward, disposing cached brushes, without raising a change notification;
        /// slot 0 is left as it is.
        /// </summary>
        internal void ResetBrushes()
        {
            for (int index = 1; index < brushCount; index++)
            {
                colors[index] = System.Drawing.Color.Empty;
                themeBrushes[index] = null;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null)
                {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Resolves one slot of the owning set into a brush at paint time. Solid results are cached
        /// in the set and reused. Gradient theme brushes depend on the paint bounds, so they are
        /// built fresh on each call and DisposeBrushAfterUse tells the caller to dispose them.
        /// </summary>
        private class StyleBrushProvider : C1.Framework.IBrushProvider
        {
            private StyleBrushSet owner;
            /// <summary>
            /// A width greater than zero means the provider was created with fixed bounds, which
            /// override the bounds passed to GetBrush.
            /// </summary>
            private System.Drawing.Rectangle fixedBounds;
            private int index;
            internal StyleBrushProvider(StyleBrushSet owner, StyleBrush styleBrush)
            {
                this.owner = owner;
                index = (int)styleBrush;
            }

            internal StyleBrushProvider(StyleBrushSet owner, StyleBrush styleBrush, System.Drawing.Rectangle bounds)
            {
                this.owner = owner;
                this.index = (int)styleBrush;
                this.fixedBounds = bounds;
            }

            /// <summary>
            /// True only when the slot's source is a gradient theme brush, which is exactly the
            /// case where GetBrush returns a new, uncached brush.
            /// </summary>
            public bool DisposeBrushAfterUse
            {
                get
                {
                    ThemeBrush themeBrush = owner.GetBrushSource(index);
                    return themeBrush != null && themeBrush.IsGradient();
                }
            }

            /// <summary>
            /// Resolution order is the cached brush, then the color (a new SolidBrush cached in the
            /// set), then the theme brush; null when the slot has no source. Non-gradient theme
            /// brushes are created with Rectangle.Empty and cached, since they do not depend on
            /// bounds.
            /// </summary>
            public System.Drawing.Brush GetBrush(System.Drawing.Rectangle bounds)
            {
                System.Drawing.Brush brush = owner.GetBrushObject(index);
                if (brush != null)
                {
                    return brush;
                }

                System.Drawing.Color color = owner.GetColor(index);
                if (!color.IsEmpty)
                {
                    brush = new System.Drawing.SolidBrush(color);
                    owner.SetBrushObject(index, brush);
                    return brush;
                }

                ThemeBrush themeBrush = owner.GetBrushSource(index);
                if (themeBrush != null)
                {
                    if (!themeBrush.IsGradient())
                    {
                        brush = themeBrush.CreateBrush(System.Drawing.Rectangle.Empty);
                        owner.SetBrushObject(index, brush);
                        return brush;
                    }

                    if (fixedBounds.Width > 0)
                    {
                        bounds = fixedBounds;
                    }

                    // Grows the gradient area by one pixel on each side, e.g. bounds (10, 10, 100,
                    // 20) become (9, 9, 102, 22).
                    bounds.Inflate(1, 1);
                    return themeBrush.CreateBrush(bounds);
                }

                return null;
            }

            /// <summary>
            /// Returns the explicit color, else the color of a ThemeSolidBrush2 source, else
            /// Color.Empty, so gradient and other theme brushes report no single color.
            /// </summary>
            public System.Drawing.Color GetBrushColor()
            {
                System.Drawing.Color color = owner.GetColor(index);
                if (!color.IsEmpty)
                {
                    return color;
                }

                ThemeSolidBrush2 solid = owner.GetBrushSource(index) as ThemeSolidBrush2;
                if (solid != null)
                {
                    return solid.Color;
                }

                return System.Drawing.Color.Empty;
            }
        }
    }

    /// <summary>
    /// Maps each StyleColor to a color and a lazily built SolidBrush; the set owns those brushes
    /// and disposes one whenever its color changes or the set is reset.
    /// </summary>
    public class StyleColorSet
    {
        private static string[] colorNames;
        private static int colorCount;
        private RibbonThemeStyle owner;
        private System.Drawing.Color[] colors;
        private System.Drawing.Brush[] brushes;
        static StyleColorSet()
        {
            colorNames = Enum.GetNames(typeof(StyleColor));
            colorCount = colorNames.Length;
        }

        internal StyleColorSet(RibbonThemeStyle owner)
        {
            this.owner = owner;
            colors = new System.Drawing.Color[colorCount];
            brushes = new System.Drawing.Brush[colorCount];
        }

        public System.Drawing.Color this[StyleColor styleColor]
        {
            get
            {
                return colors[(int)styleColor];
            }

            // Setting the same color, or writing slot 0, does nothing; otherwise the cached brush
            // is disposed so GetBrush rebuilds it from the new color.
            set
            {
                int index = (int)styleColor;
                if (colors[index] != value && index > 0)
                {
                    colors[index] = value;
                    System.Drawing.Brush oldBrush = brushes[index];
                    if (oldBrush != null)
                    {
                        brushes[index] = null;
                        oldBrush.Dispose();
                    }

                    owner.RaiseStyleChanged();
                }
            }
        }

        /// <summary>
        /// Creates and caches a SolidBrush on first use and returns null while the color is
        /// Color.Empty. The returned brush belongs to the set, so the caller must not dispose it.
        /// </summary>
        public System.Drawing.Brush GetBrush(StyleColor styleColor)
        {
            int index = (int)styleColor;
            System.Drawing.Brush brush = brushes[index];
            if (brush == null)
            {
                System.Drawing.Color color = colors[index];
                if (!color.IsEmpty)
                {
                    brush = new System.Drawing.SolidBrush(color);
                    brushes[index] = brush;
                }
            }

            return brush;
        }

        internal C1.Framework.IBrushProvider GetBrushProvider(StyleColor styleColor)
        {
            return new StyleColorProvider(this, styleColor);
        }

        /// <summary>
        /// Clears slots 1 onward and disposes their brushes without raising a change notification.
        /// </summary>
        internal void ResetColors()
        {
            for (int index = 1; index < colorCount; index++)
            {
                colors[index] = System.Drawing.Color.Empty;
                System.Drawing.Brush oldBrush = brushes[index];
                if (oldBrush != null)
                {
                    brushes[index] = null;
                    oldBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Thin provider over one StyleColor slot. Brushes come from the set's cache, so
        /// DisposeBrushAfterUse is always false and the bounds passed to GetBrush are ignored.
        /// </summary>
        private class StyleColorProvider : C1.Framework.IBrushProvider
        {
            private StyleColorSet owner;
            private StyleColor styleColor;
            internal StyleColorProvider(StyleColorSet owner, StyleColor styleColor)
            {
                this.owner = owner;
                this.styleColor = styleColor;
            }

            public bool DisposeBrushAfterUse
            {
                get
                {
                    return false;
                }
            }

            public System.Drawing.Brush GetBrush(System.Drawing.Rectangle bounds)
            {
                return owner.GetBrush(styleColor);
            }

            public System.Drawing.Color GetBrushColor()
            {
                return owner[styleColor];
            }
        }
    }

    /// <summary>
    /// Holds one non-negative integer per StyleConst value, each starting at 0.
    /// </summary>
    public class StyleConstSet
    {
        private static string[] constNames;
        private static int constCount;
        private RibbonThemeStyle owner;
        private int[] values;
        static StyleConstSet()
        {
            constNames = Enum.GetNames(typeof(StyleConst));
            constCount = constNames.Length;
        }

        internal StyleConstSet(RibbonThemeStyle owner)
        {
            this.owner = owner;
            values = new int[constCount];
        }

        public int this[StyleConst styleConst]
        {
            get
            {
                return values[(int)styleConst];
            }

            // Negative values are clamped to 0 before the comparison, so setting -5 on a slot
            // holding 0 changes nothing and raises no notification. Slot 0 is never written.
            set
            {
                int index = (int)styleConst;
                if (value < 0)
                {
                    value = 0;
                }

                if (values[index] != value && index > 0)
                {
                    values[index] = value;
                    owner.RaiseStyleChanged();
                }
            }
        }

        /// <summary>
        /// Zeroes every slot, slot 0 included, without raising a change notification.
        /// </summary>
        internal void ResetConsts()
        {
            System.Array.Clear(values, 0, constCount);
        }
    }

    /// <summary>
    /// One boolean per StyleFlag, stored in a BitArray that starts all false.
    /// </summary>
    public class StyleFlagSet
    {
        private static string[] flagNames;
        private static int flagCount;
        private RibbonThemeStyle owner;
        private BitArray flags;
        static StyleFlagSet()
        {
            flagNames = Enum.GetNames(typeof(StyleFlag));
            flagCount = flagNames.Length;
        }

        internal StyleFlagSet(RibbonThemeStyle owner)
        {
            this.owner = owner;
            flags = new BitArray(flagCount, false);
        }

        public bool this[StyleFlag styleFlag]
        {
            get
            {
                return flags[(int)styleFlag];
            }

            // Writes and notifies only when the bit actually changes and the index is above 0.
            set
            {
                int index = (int)styleFlag;
                if (flags[index] != value && index > 0)
                {
                    flags[index] = value;
                    owner.RaiseStyleChanged();
                }
            }
        }

        /// <summary>
        /// Clears every flag without raising a change notification.
        /// </summary>
        internal void ResetFlags()
        {
            flags.SetAll(false);
        }
    }

    /// <summary>
    /// Creates one StyleFontDelta per StyleFont value up front, so the indexer never returns null;
    /// callers change a font by editing the returned delta.
    /// </summary>
    public class StyleFontSet
    {
        private static string[] fontNames;
        private static int fontCount;
        private StyleFontDelta[] fonts;
        static StyleFontSet()
        {
            fontNames = Enum.GetNames(typeof(StyleFont));
            fontCount = fontNames.Length;
        }

        internal StyleFontSet(RibbonThemeStyle owner)
        {
            fonts = new StyleFontDelta[fontCount];
            for (int index = 0; index < fontCount; index++)
            {
                fonts[index] = new StyleFontDelta(owner);
            }
        }

        public StyleFontDelta this[StyleFont styleFont]
        {
            get
            {
                return fonts[(int)styleFont];
            }
        }

        /// <summary>
        /// Resets every delta; each one notifies the owner only if it had any field set.
        /// </summary>
        internal void ResetFonts()
        {
            for (int index = 0; index < fontCount; index++)
            {
                fonts[index].Reset();
            }
        }
    }

    /// <summary>
    /// Describes a font as changes to a base font: a whole replacement font, a family, an absolute
    /// size or a size derived by factor, delta and limits, and single style bits. setFields records
    /// which parts were set explicitly; unset parts come from the base font passed to GetFont.
    /// Results are cached per base font, and every change clears that cache.
    /// </summary>
    public class StyleFontDelta
    {
        /// <summary>
        /// One bit per property; a property takes part in GetFont only when its bit is present in
        /// setFields.
        /// </summary>
        [Flags]
        private enum FontField
        {
            None = 0,
            SpecificFont2 = 1 << 0,
            FamilyName2 = 1 << 1,
            Size2 = 1 << 2,
            SizeFactor2 = 1 << 3,
            SizeDelta2 = 1 << 4,
            MaxSize2 = 1 << 5,
            MinSize2 = 1 << 6,
            Bold2 = 1 << 7,
            Italic2 = 1 << 8,
            Strikeout2 = 1 << 9,
            Underline2 = 1 << 10,
        }

        /// <summary>
        /// Wraps the ratio computed in ApplyScale and passed by reference to ScaleValue.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct FontScale
        {
            public float scaleFactorFont;
        }

        private RibbonThemeStyle owner;
        /// <summary>
        /// Font families installed on the machine, read once by the static constructor; FindFamily
        /// searches only this snapshot, so fonts installed later are not found.
        /// </summary>
        private static FontFamily[] installedFamilies;
        static StyleFontDelta()
        {
            System.Drawing.Text.InstalledFontCollection collection = new System.Drawing.Text.InstalledFontCollection();
            installedFamilies = collection.Families;
            collection.Dispose();
        }

        /// <summary>
        /// Case-insensitive linear search over the installed families by their GetName(0) name;
        /// returns null for an empty name or no match.
        /// </summary>
        private static FontFamily FindFamily(string name)
        {
            if (name.Length > 0)
            {
                for (int index = 0; index < installedFamilies.Length; index++)
                {
                    if (name.Equals(installedFamilies[index].GetName(0), System.StringComparison.OrdinalIgnoreCase))
                    {
                        return installedFamilies[index];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Two-level cache for GetFont: lastBaseFont and lastFont hold the first base font seen
        /// since the last clear, and fontCache, created at the next distinct base font, holds the
        /// rest.
        /// </summary>
        private Dictionary<System.Drawing.Font, System.Drawing.Font> fontCache;
        private System.Drawing.Font lastBaseFont;
        private System.Drawing.Font lastFont;
        private FontField setFields;
        private System.Drawing.Font specificFont;
        private string familyName = string.Empty;
        /// <summary>
        /// These defaults apply until a field is set; NaN marks min and max size as unset, and
        /// Reset restores these same values.
        /// </summary>
        private float size = 9;
        private float minSize = float.NaN;
        private float maxSize = float.NaN;
        private float sizeFactor = 1;
        private System.Drawing.FontStyle fontStyle;
        private float sizeDelta;
        internal StyleFontDelta(RibbonThemeStyle owner)
        {
            this.owner = owner;
        }

        internal bool IsEmpty()
        {
            return setFields == FontField.None;
        }

        /// <summary>
        /// When set, GetFont returns this font as it is and ignores every other field and the base
        /// font. Setting null clears the field; this class never disposes the font.
        /// </summary>
        public System.Drawing.Font SpecificFont
        {
            get
            {
                return specificFont;
            }

            set
            {
                Font current = specificFont;
                // A null value counts as a change only when a font was set, and two fonts are
                // compared with Font.Equals rather than by reference.
                if ((current == null && value != null) || (current != null && !current.Equals(value)))
                {
                    specificFont = value;
                    SetField(FontField.SpecificFont2, value != null);
                    OnChanged();
                }
            }
        }

        public string FamilyName
        {
            get
            {
                return familyName;
            }

            // Null becomes an empty string. The field bit is set only when the name matches an
            // installed family, so an unknown name is stored and returned by the getter while
            // GetFont keeps the base font's family. The comparison ignores case, so changing only
            // the case is not a change.
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                if (!familyName.Equals(value, System.StringComparison.OrdinalIgnoreCase))
                {
                    familyName = value;
                    SetField(FontField.FamilyName2, FindFamily(value) != null);
                    OnChanged();
                }
            }
        }

        public bool Bold
        {
            get
            {
                return (fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            }

            // Notifies the first time it is set even when the bit already has that value, because
            // setting false must still mark the field and override a bold base font. Italic,
            // Strikeout and Underline follow the same pattern.
            set
            {
                if (!HasField(FontField.Bold2) || Bold != value)
                {
                    if (value)
                    {
                        fontStyle |= System.Drawing.FontStyle.Bold;
                    }
                    else
                    {
                        fontStyle &= ~System.Drawing.FontStyle.Bold;
                    }

                    SetField(FontField.Bold2, true);
                    OnChanged();
                }
            }
        }

        public bool Italic
        {
            get
            {
                return (fontStyle & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            }

            set
            {
                if (!HasField(FontField.Italic2) || Italic != value)
                {
                    if (value)
                    {
                        fontStyle |= System.Drawing.FontStyle.Italic;
                    }
                    else
                    {
                        fontStyle &= ~System.Drawing.FontStyle.Italic;
                    }

                    SetField(FontField.Italic2, true);
                    OnChanged();
                }
            }
        }

        public bool Strikeout
        {
            get
            {
                return (fontStyle & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
            }

            set
            {
                if (!HasField(FontField.Strikeout2) || Strikeout != value)
                {
                    if (value)
                    {
                        fontStyle |= System.Drawing.FontStyle.Strikeout;
                    }
                    else
                    {
                        fontStyle &= ~System.Drawing.FontStyle.Strikeout;
                    }

                    SetField(FontField.Strikeout2, true);
                    OnChanged();
                }
            }
        }

        public bool Underline
        {
            get
            {
                return (fontStyle & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline;
            }

            set
            {
                if (!HasField(FontField.Underline2) || Underline != value)
                {
                    if (value)
                    {
                        fontStyle |= System.Drawing.FontStyle.Underline;
                    }
                    else
                    {
                        fontStyle &= ~System.Drawing.FontStyle.Underline;
                    }

                    SetField(FontField.Underline2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Absolute point size; once set, GetFont uses it directly and ignores SizeFactor,
        /// SizeDelta, MinSize and MaxSize.
        /// </summary>
        public float Size
        {
            get
            {
                return size;
            }

            set
            {
                // Values outside 0.1 to 1000, infinities and NaN are silently ignored, keeping the
                // old size and field state.
                if (value < 0.1f || value > 1000 || float.IsInfinity(value) || float.IsNaN(value))
                {
                    return;
                }

                if (!HasField(FontField.Size2) || size != value)
                {
                    size = value;
                    SetField(FontField.Size2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Lower limit that applies to derived sizes only, with the same validation as Size.
        /// </summary>
        public float MinSize
        {
            get
            {
                return minSize;
            }

            set
            {
                if (float.IsNaN(value) || value < 0.1f || value > 1000 || float.IsInfinity(value))
                {
                    return;
                }

                if (!HasField(FontField.MinSize2) || minSize != value)
                {
                    minSize = value;
                    SetField(FontField.MinSize2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Upper limit that applies to derived sizes only, with the same validation as Size.
        /// </summary>
        public float MaxSize
        {
            get
            {
                return maxSize;
            }

            set
            {
                if (float.IsNaN(value) || value < 0.1f || value > 1000 || float.IsInfinity(value))
                {
                    return;
                }

                if (!HasField(FontField.MaxSize2) || maxSize != value)
                {
                    maxSize = value;
                    SetField(FontField.MaxSize2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Multiplier on the base font's point size; there is no range check here because GetFont
        /// clamps the result afterwards.
        /// </summary>
        public float SizeFactor
        {
            get
            {
                return sizeFactor;
            }

            set
            {
                if (!HasField(FontField.SizeFactor2) || sizeFactor != value)
                {
                    sizeFactor = value;
                    SetField(FontField.SizeFactor2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Points added after SizeFactor is applied; unchecked for the same reason.
        /// </summary>
        public float SizeDelta
        {
            get
            {
                return sizeDelta;
            }

            set
            {
                if (!HasField(FontField.SizeDelta2) || sizeDelta != value)
                {
                    sizeDelta = value;
                    SetField(FontField.SizeDelta2, true);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Rescales the absolute size parts by newScale / oldScale, e.g. 96 to 144 gives 1.5 and a
        /// Size of 9 becomes 13.5. SizeFactor is a ratio and is not scaled. The size fields are
        /// written directly, without validation or notification, while a specific font is replaced
        /// through its setter, which notifies.
        /// </summary>
        internal void ApplyScale(int oldScale, int newScale)
        {
            ClearCache();
            StyleFontDelta.FontScale scale;
            scale.scaleFactorFont = (float)newScale / (float)oldScale;
            if (HasField(FontField.SpecificFont2))
            {
                SpecificFont = new System.Drawing.Font(SpecificFont.FontFamily, ScaleValue(SpecificFont.Size, ref scale), SpecificFont.Style, SpecificFont.Unit, SpecificFont.GdiCharSet, SpecificFont.GdiVerticalFont);
            }

            if (HasField(FontField.Size2))
            {
                size = ScaleValue(size, ref scale);
            }

            if (HasField(FontField.MaxSize2))
            {
                maxSize = ScaleValue(maxSize, ref scale);
            }

            if (HasField(FontField.MinSize2))
            {
                minSize = ScaleValue(minSize, ref scale);
            }

            if (HasField(FontField.SizeDelta2))
            {
                sizeDelta = ScaleValue(sizeDelta, ref scale);
            }
        }

        /// <summary>
        /// Builds the effective font for a base font. The specific font comes first; the base font
        /// itself is returned when it is null or no field is set; then a cached result is used;
        /// otherwise family, size and style are derived from the fields and the base font. Returned
        /// fonts are cached and reused, so callers must not dispose them.
        /// </summary>
        public System.Drawing.Font GetFont(System.Drawing.Font baseFont)
        {
            if (specificFont != null)
            {
                return specificFont;
            }

            if (baseFont == null || setFields == 0)
            {
                return baseFont;
            }

            // Fast path for repeated calls with the same base font, compared with Font.Equals.
            if (baseFont.Equals(lastBaseFont))
            {
                return lastFont;
            }

            System.Drawing.Font font;
            // The dictionary is used only once the single-entry slot is taken. Trace: base A fills
            // lastBaseFont; base B then creates the dictionary, misses, and is added; a later call
            // with B hits the dictionary.
            if (lastBaseFont != null)
            {
                if (fontCache == null)
                {
                    fontCache = new Dictionary<System.Drawing.Font, System.Drawing.Font>();
                }
                else if (fontCache.TryGetValue(baseFont, out font))
                {
                    return font;
                }
            }

            FontFamily family;
            if (HasField(FontField.FamilyName2))
            {
                family = FindFamily(familyName);
            }
            else
            {
                family = baseFont.FontFamily;
            }

            // Derived size example: a 9 pt base with SizeFactor 1.5 and SizeDelta 1 gives 14.5,
            // which MaxSize 12 lowers to 12. Without explicit limits the result is clamped to
            // 0.1..1000, the same range the size setters accept.
            float emSize;
            if (HasField(FontField.Size2))
            {
                emSize = size;
            }
            else
            {
                emSize = baseFont.SizeInPoints;
                if (HasField(FontField.SizeFactor2))
                {
                    emSize *= sizeFactor;
                }

                if (HasField(FontField.SizeDelta2))
                {
                    emSize += sizeDelta;
                }

                if (HasField(FontField.MinSize2))
                {
                    if (emSize < minSize)
                    {
                        emSize = minSize;
                    }
                }
                else if (emSize < 0.1f)
                {
                    emSize = 0.1f;
                }

                if (HasField(FontField.MaxSize2))
                {
                    if (emSize > maxSize)
                    {
                        emSize = maxSize;
                    }
                }
                else if (emSize > 1000)
                {
                    emSize = 1000;
                }
            }

            // Each explicitly set style bit replaces the matching bit of the base style and unset
            // bits are inherited, e.g. a bold base with only Italic set to true gives Bold |
            // Italic.
            System.Drawing.FontStyle style = baseFont.Style;
            if (HasField(FontField.Bold2))
            {
                style &= ~System.Drawing.FontStyle.Bold;
                style |= fontStyle & System.Drawing.FontStyle.Bold;
            }

            if (HasField(FontField.Italic2))
            {
                style &= ~System.Drawing.FontStyle.Italic;
                style |= fontStyle & System.Drawing.FontStyle.Italic;
            }

            if (HasField(FontField.Strikeout2))
            {
                style &= ~System.Drawing.FontStyle.Strikeout;
                style |= fontStyle & System.Drawing.FontStyle.Strikeout;
            }

            if (HasField(FontField.Underline2))
            {
                style &= ~System.Drawing.FontStyle.Underline;
                style |= fontStyle & System.Drawing.FontStyle.Underline;
            }

            // FindAvailableStyle drops bold and italic first, keeping strikeout and underline,
            // then tries combinations the family supports.
            if (!family.IsStyleAvailable(style))
            {
                style = FindAvailableStyle(family, style);
            }

            // Created in points, with character set value 1 and no vertical layout, so the base
            // font's unit and character set do not carry over.
            font = new System.Drawing.Font(family, emSize, style, System.Drawing.GraphicsUnit.Point, 1, false);
            if (lastBaseFont != null)
            {
                fontCache.Add(baseFont, font);
            }
            else
            {
                lastBaseFont = baseFont;
                lastFont = font;
            }

            return font;
        }

        /// <summary>
        /// Restores every field to its default, drops the cache dictionary and notifies the owner;
        /// does nothing when no field bit is set, so a FamilyName that matched no installed family
        /// survives Reset on its own.
        /// </summary>
        public void Reset()
        {
            if (setFields != 0)
            {
                ClearCache();
                fontCache = null;
                setFields = FontField.None;
                specificFont = null;
                familyName = string.Empty;
                fontStyle = 0;
                size = 9;
                minSize = float.NaN;
                maxSize = float.NaN;
                sizeFactor = 1;
                sizeDelta = 0;
                owner.RaiseStyleChanged();
            }
        }

        private void SetField(FontField field, bool isSet)
        {
            if (isSet)
            {
                setFields |= field;
            }
            else
            {
                setFields &= ~field;
            }
        }

        /// <summary>
        /// True when every bit of field is set; callers pass single bits.
        /// </summary>
        private bool HasField(FontField field)
        {
            return (setFields & field) == field;
        }

        private void ClearCache()
        {
            if (fontCache != null)
            {
                fontCache.Clear();
            }

            lastBaseFont = null;
            lastFont = null;
        }

        /// <summary>
        /// Every property change clears the font cache before notifying, so the next GetFont
        /// recomputes.
        /// </summary>
        private void OnChanged()
        {
            ClearCache();
            owner.RaiseStyleChanged();
        }

        /// <summary>
        /// Tries, in order, the requested decorations with Regular, Italic, Bold and Bold | Italic,
        /// then plain Regular, Italic, Bold and Bold | Italic. If none is available, Bold | Italic
        /// is returned anyway.
        /// </summary>
        private static System.Drawing.FontStyle FindAvailableStyle(FontFamily family, System.Drawing.FontStyle style)
        {
            style &= ~(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            if (!family.IsStyleAvailable(style))
            {
                style |= System.Drawing.FontStyle.Italic;
                if (!family.IsStyleAvailable(style))
                {
                    style &= ~System.Drawing.FontStyle.Italic;
                    style |= System.Drawing.FontStyle.Bold;
                    if (!family.IsStyleAvailable(style))
                    {
                        style |= System.Drawing.FontStyle.Italic;
                        if (!family.IsStyleAvailable(style))
                        {
                            style = System.Drawing.FontStyle.Regular;
                            if (!family.IsStyleAvailable(style))
                            {
                                style = System.Drawing.FontStyle.Italic;
                                if (!family.IsStyleAvailable(style))
                                {
                                    style = System.Drawing.FontStyle.Bold;
                                    if (!family.IsStyleAvailable(style))
                                    {
                                        style |= System.Drawing.FontStyle.Italic;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return style;
        }

        private static float ScaleValue(float value, ref FontScale scale)
        {
            return value * scale.scaleFactorFont;
        }
    }

    /// <summary>
    /// Stores glyph images per StyleGlyph and makes tinted copies of them. images holds the current
    /// image, originals a clone of the last image given to Update for later DPI rescaling, owned
    /// whether the set disposes the image on replacement, and masks the cached alpha masks that
    /// tinted images are built from.
    /// </summary>
    public class StyleGlyphSet
    {
        private static string[] glyphNames;
        private static int glyphCount;
        private RibbonThemeStyle owner;
        private System.Drawing.Image[] images;
        /// <summary>
        /// Tinted images keyed by glyph index, color and mirroring (see GetColored); the set owns
        /// them and disposes all of them whenever any glyph changes.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Drawing.Image> coloredCache = new System.Collections.Generic.Dictionary<int, System.Drawing.Image>();
        private System.Drawing.Image[] originals;
        private BitArray owned;
        private int[][] masks;
        /// <summary>
        /// Records the orientation each cached mask was built for; only one orientation is kept per
        /// glyph.
        /// </summary>
        private System.Collections.BitArray maskFlipped;
        /// <summary>
        /// Pixel size each mask was built at; GetSize prefers it over the current image's size.
        /// </summary>
        private System.Drawing.Size[] maskSizes;
        static StyleGlyphSet()
        {
            glyphNames = Enum.GetNames(typeof(StyleGlyph));
            glyphCount = glyphNames.Length;
        }

        internal StyleGlyphSet(RibbonThemeStyle owner)
        {
            this.owner = owner;
            images = new System.Drawing.Image[glyphCount];
            originals = new System.Drawing.Image[glyphCount];
            owned = new BitArray(glyphCount, false);
            masks = new int[glyphCount][];
            maskFlipped = new BitArray(glyphCount, false);
            maskSizes = new System.Drawing.Size[glyphCount];
        }

        public System.Drawing.Image this[StyleGlyph styleGlyph]
        {
            get
            {
                return images[(int)styleGlyph];
            }
        }

        /// <summary>
        /// Replaces a glyph and can hand over ownership; slot 0 is ignored. The ownership flag is
        /// updated even when the same image is passed again. A different image disposes the
        /// previous original, stores a clone of the new one, clears every tinted image and this
        /// glyph's mask, and disposes the old image if the set owned it.
        /// </summary>
        public void Update(StyleGlyph styleGlyph, System.Drawing.Image img, bool owns)
        {
            int index = (int)styleGlyph;
            if (index > 0)
            {
                System.Drawing.Image oldImage = images[index];
                bool ownedOld = owned[index];
                owned[index] = owns && img != null;
                if (oldImage != img)
                {
                    images[index] = img;
                    originals[index]?.Dispose();
                    originals[index] = ImageExtensions2.CloneImage(img);
                    if (coloredCache.Count > 0)
                    {
                        ClearColoredCache();
                    }

                    masks[index] = null;
                    if (ownedOld)
                    {
                        oldImage.Dispose();
                    }

                    owner.RaiseStyleChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilds the current image from the stored original: the clone goes through
        /// ScaleBitmapLogicalToDevice when dpi exceeds its horizontal resolution and is used
        /// unscaled otherwise. When the result differs from the current image, the glyph's mask and
        /// all tinted images are discarded, and the old image is disposed if it was owned; the
        /// ownership flag carries over.
        /// </summary>
        internal void SetScaledImage(StyleGlyph styleGlyph, System.Drawing.Image image, int dpi, ISupportDpi dpiSupport)
        {
            int index = (int)styleGlyph;
            if (index > 0)
            {
                System.Drawing.Image scaled = ImageExtensions2.CloneImage(originals[index]);
                if (dpi > scaled.HorizontalResolution)
                {
                    System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)scaled;
                    dpiSupport.ScaleBitmapLogicalToDevice(ref bitmap);
                    scaled = bitmap;
                }

                System.Drawing.Image oldImage = images[index];
                bool ownedOld = owned[index];
                owned[index] = owned[index] && scaled != null;
                if (oldImage != scaled)
                {
                    images[index] = scaled;
                    if (coloredCache.Count > 0)
                    {
                        ClearColoredCache();
                    }

                    masks[index] = null;
                    if (ownedOld)
                    {
                        oldImage.Dispose();
                    }

                    owner.RaiseStyleChanged();
                }
            }
        }

        /// <summary>
        /// Builds a vector icon for the caption buttons: close, restore, minimize and maximize at
        /// 10x10 without smoothing, and help at 10x10 with smoothing and a 26x26 view box. Any
        /// other glyph gets a default icon, and each call returns a new instance.
        /// </summary>
        public C1.Framework.C1PathIcon CreateIcon(StyleGlyph styleGlyph)
        {
            switch (styleGlyph)
            {
                case StyleGlyph.CloseButton:
                    return new C1.Framework.C1PathIcon()
                    {
                        Data = C1.Framework.C1IconTemplate.CloseButton,
                        AllowSmoothing = false,
                        Size = new System.Drawing.Size(10, 10)
                    };
                case StyleGlyph.RestoreButton:
                    return new C1.Framework.C1PathIcon()
                    {
                        Data = C1.Framework.C1IconTemplate.RestoreButton,
                        Size = new System.Drawing.Size(10, 10),
                        AllowSmoothing = false
                    };
                case StyleGlyph.MinimizeButton:
                    return new C1.Framework.C1PathIcon()
                    {
                        Data = C1.Framework.C1IconTemplate.MinimizeButton,
                        Size = new System.Drawing.Size(10, 10),
                        AllowSmoothing = false
                    };
                case StyleGlyph.MaximizeButton:
                    return new C1.Framework.C1PathIcon()
                    {
                        Data = C1.Framework.C1IconTemplate.MaximizeButton,
                        Size = new System.Drawing.Size(10, 10),
                        AllowSmoothing = false
                    };
                case StyleGlyph.HelpButton:
                    return new C1.Framework.C1PathIcon()
                    {
                        Data = C1.Framework.C1IconTemplate.HelpButton,
                        AllowSmoothing = true,
                        Size = new System.Drawing.Size(10, 10),
                        ViewBox = new System.Drawing.Rectangle(0, 0, 26, 26)
                    };
            }

            return new C1.Framework.C1PathIcon();
        }

        /// <summary>
        /// Returns the glyph tinted with foreColor, optionally mirrored. The key puts the glyph
        /// index in the top byte above the 24-bit RGB and is negated when mirrored; e.g. glyph 3 in
        /// red (0xFF0000) gives 0x03FF0000. The alpha of foreColor is ignored. Returned images
        /// belong to the cache and are disposed when any glyph changes; when the glyph has no
        /// image, null is returned and nothing is cached.
        /// </summary>
        public System.Drawing.Image GetColored(StyleGlyph styleGlyph, System.Drawing.Color foreColor, bool flipRtl)
        {
            int index = (int)styleGlyph;
            int rgb = foreColor.ToArgb() & 16777215;
            int key = (index << 24) | rgb;
            if (flipRtl)
            {
                key = -key;
            }

            System.Drawing.Image image;
            if (!coloredCache.TryGetValue(key, out image))
            {
                image = images[index];
                if (image != null)
                {
                    int[] mask = masks[index];
                    // The mask is rebuilt when it is missing or was built for the other
                    // orientation, so alternating mirrored and plain requests for uncached colors
                    // rebuild it each time.
                    if (mask == null || maskFlipped[index] != flipRtl)
                    {
                        int width = image.Width;
                        int height = image.Height;
                        maskSizes[index] = new System.Drawing.Size(width, height);
                        mask = CreateMask(image, width, height, flipRtl);
                        masks[index] = mask;
                        maskFlipped[index] = flipRtl;
                    }

                    image = CreateColoredImage(mask, rgb, maskSizes[index]);
                    coloredCache.Add(key, image);
                }
            }

            return image;
        }

        /// <summary>
        /// Uses the mask size when a mask exists, else the current image's size, else Size.Empty.
        /// </summary>
        public System.Drawing.Size GetSize(StyleGlyph styleGlyph)
        {
            int index = (int)styleGlyph;
            if (masks[index] != null)
            {
                return maskSizes[index];
            }
            else
            {
                System.Drawing.Image image = images[index];
                if (image != null)
                {
                    return new System.Drawing.Size(image.Width, image.Height);
                }
            }

            return System.Drawing.Size.Empty;
        }

        /// <summary>
        /// Clears all tinted images, then for slots 1 onward drops masks and disposes owned images
        /// and originals, without raising a change notification.
        /// </summary>
        internal void ResetGlyphs()
        {
            if (coloredCache.Count > 0)
            {
                ClearColoredCache();
            }

            for (int index = 1; index < glyphCount; index++)
            {
                masks[index] = null;
                System.Drawing.Image image = images[index];
                images[index] = null;
                if (owned[index])
                {
                    image.Dispose();
                }

                originals[index]?.Dispose();
                originals[index] = null;
            }

            owned.SetAll(false);
        }

        private void ClearColoredCache()
        {
            foreach (var entry in coloredCache)
            {
                if (entry.Value != null)
                {
                    entry.Value.Dispose();
                }
            }

            coloredCache.Clear();
        }

        /// <summary>
        /// Draws the image into a 32-bit ARGB bitmap of the given size, mirrors it if asked, and
        /// turns each pixel into a mask whose top byte is 255 minus the red channel. E.g. opaque
        /// black 0xFF000000 inverts to 0x00FFFFFF and shifts to 0xFFFFFF00, which is fully opaque,
        /// while opaque white 0xFFFFFFFF becomes 0, which is fully transparent; the source alpha is
        /// shifted out.
        /// </summary>
        private static int[] CreateMask(System.Drawing.Image image, int width, int height, bool flip)
        {
            int count = width * height;
            int[] pixels = new int[count];
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            BitmapData data;
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(image, 0, 0, width, height);
            }

            if (flip)
            {
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            // Locking with the bitmap's own 32-bit format gives rows of width * 4 bytes, so width
            // * height ints can be copied in one call from Scan0.
            data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Marshal.Copy(data.Scan0, pixels, 0, count);
            bitmap.UnlockBits(data);
            bitmap.Dispose();
            for (int pixel = 0; pixel < count; pixel++)
            {
                pixels[pixel] = (~pixels[pixel]) << 8;
            }

            return pixels;
        }

        /// <summary>
        /// Writes the mask's alpha with rgb as the color of every pixel into a new 32-bit ARGB
        /// bitmap. The mask array is overwritten in place, but its alpha bytes stay intact, so it
        /// can be reused for other colors.
        /// </summary>
        private static System.Drawing.Image CreateColoredImage(int[] mask, int rgb, System.Drawing.Size size)
        {
            int count = size.Width * size.Height;
            BitmapData data;
            for (int pixel = 0; pixel < count; pixel++)
            {
                // Keeps only the alpha byte and puts the tint color below it, e.g. 0xFFFFFF00 with
                // rgb 0x0000FF becomes 0xFF0000FF.
                mask[pixel] = (mask[pixel] & unchecked((int)0xFF000000)) | rgb;
            }

            Bitmap bitmap = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, size.Width, size.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Marshal.Copy(mask, 0, data.Scan0, count);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
