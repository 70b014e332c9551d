/*
 * Exposes character formatting as properties backed by a shared formatting store addressed through
 * RootKey and SyncBaseKeys: font names and theme fonts, bold and italic, text effects, sizes,
 * spacing and locales. Scalar properties read through GetPropertyFormatting with a fixed fallback
 * and write through SetPropertyFormatting. Border, Color, UnderlineColor, Shading and
 * EastAsianLayout are child objects created on first access over the same store. Each font name
 * compares the rank of the explicit name with the rank of the matching theme font: the lower rank
 * wins, a tie goes to the theme, and both at int.MaxValue gives Times New Roman. On a math run
 * that is not normal text, bold, italic and the per-script names come from the run's math format
 * and the document's math font, and several setters clear a competing property, so assignment
 * order matters.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// 表示文本格式的基类。
    /// </summary>
    public class FontBase : FormattingBag, IFormattingSource
    {
        /// <summary>
        /// Fallback that NameAscii, NameOther, NameBi, NameFarEast and Name return when neither the
        /// explicit name nor the theme font is found, which the getters detect as both ranks equal
        /// to int.MaxValue.
        /// </summary>
        internal const string DefaultFontName = "Times New Roman";

        /// <summary>
        /// Binds this font to the store doc under key; every scalar property and every child object
        /// of this font reads and writes that store through the keys held by the base class.
        /// </summary>
        internal FontBase(IFormattingSource2 doc, string key)
            : base(doc, key)
        {
            
        }

        /// <summary>
        /// Same as the two-argument form but also hands syncBaseKeys to the base class; the lazily
        /// built Border, Color, UnderlineColor, Shading and EastAsianLayout objects receive them
        /// through SyncBaseKeys.
        /// </summary>
        internal FontBase(IFormattingSource2 doc, string key, params string[] syncBaseKeys)
            :base(doc, key, syncBaseKeys)
        {
            
        }

        /// <summary>
        /// Cached border; once it is non-null, HasDirectBorder reports true even if nothing was
        /// written, so merely reading Border changes that answer.
        /// </summary>
        private Border _border;
        /// <summary>
        /// 获取或设置文本的边框。
        /// </summary>
        [Navigation]
        [ApiMember]
        public Border Border
        {
            get
            {
                if (_border == null)
                {
                    // Built once over this font's Store, RootKey and SyncBaseKeys and then reused,
                    // so every later read of Border returns the same instance.
                    _border = new Border(Store, this.RootKey, this.SyncBaseKeys);
                }
                return _border;
            }
        }

        /// <summary>
        /// Cached color filled by GetColor; as with the border, a non-null value alone makes
        /// HasDirectColor true.
        /// </summary>
        private WordColor _color;
        /// <summary>
        /// 获取或设置文本的颜色。
        /// </summary>
        [ApiMember]
        public WordColor Color
        {
            get
            {
                // Goes through the overridable GetColor, so a derived font can supply its color
                // differently while callers keep using this property.
                return GetColor();
            }
        }

        private protected virtual WordColor GetColor()
        {
            // The color is created over RootKey itself, unlike UnderlineColor, which uses a key
            // with a suffix.
            if (_color == null)
            {
                _color = new WordColor(Store, this.RootKey, this.SyncBaseKeys);
            }
            return _color;
        }

        /// <summary>
        /// Cached underline color; HasDirectUnderlineColor checks both this field and the suffixed
        /// key used below.
        /// </summary>
        private WordColor _underlineColor;
        /// <summary>
        /// 获取下划线的颜色。
        /// </summary>
        /// <remarks>
        /// 设置颜色时，请使用 <see cref="WordColor.SchemeColor"/> 属性。
        /// </remarks>
        [ApiMember]
        public WordColor UnderlineColor
        {
            get
            {
                if (_underlineColor == null)
                {
                    // The suffix UnderlineColor is appended to the root key and to each sync base
                    // key, keeping these values apart from Color, which sits directly under
                    // RootKey.
                    _underlineColor = new WordColor(Store, 
                        ConcateKeys(this.RootKey, "UnderlineColor"),
                        ConcateKeys(this.SyncBaseKeys, "UnderlineColor"));
                }
                return _underlineColor;
            }
        }

        /// <summary>
        /// Cached shading; a non-null value makes HasDirectShading true.
        /// </summary>
        private Shading _shading;
        /// <summary>
        /// 获取或设置该字符的底纹/背景色。
        /// </summary>
        [ApiMember]
        public Shading Shading
        {
            get
            {
                if (_shading == null)
                {
                    _shading = new Shading(Store, this.RootKey, SyncBaseKeys);
                }
                return _shading;
            }
        }

        /// <summary>
        /// Cached East Asian layout; a non-null value makes HasDirectEastAsianLayout true.
        /// </summary>
        private EastAsianLayout _eastAsianLayout;
        /// <summary>
        /// 获取在文档中运行的东亚布局属性。
        /// </summary>
        [Navigation]
        [ApiMember]
        public EastAsianLayout EastAsianLayout
        {
            get
            {
                if(_eastAsianLayout == null)
                {
                    _eastAsianLayout = new EastAsianLayout(Store, this.RootKey, SyncBaseKeys);
                }
                return _eastAsianLayout;
            }
        }

        #region props

        /// <summary>
        /// 获取或设置一个值，表示文本位置的垂直位置。
        /// </summary>
        public VerticalTextPosition VerticalPosition
        {
            get
            {
                // Baseline is the fallback handed to the lookup when no value is found.
                return GetPropertyFormatting<VerticalTextPosition>(VerticalTextPosition.Baseline);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置使用哪个 Unicode 范围的东亚文字中的字体应用于指定文本。
        /// </summary>
        [Navigation]
        public FontHintType HintType
        {
            get
            {
                // Default is the fallback; Name reads this hint to pick which script's font to
                // resolve, so changing the hint changes Name without touching any stored name.
                return GetPropertyFormatting(FontHintType.Default);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定在显示时此字符是否应为粗体。
        /// </summary>
        public bool Bold
        {
            get
            {
                // For run stores the flag is read through the IFormattingSource path at the bottom
                // of this class, which asks the store as IFlagFormattable.
                if (this.Store is Run r)
                {
                    // For a math run that is not normal text the stored flag is ignored and bold
                    // comes from MathStyle: Bold and BoldItalic count as bold, while None, Plain
                    // and Italic do not.
                    if (r.IsOMathRun && !r.OMathFormat.IsNormalText)
                        return r.OMathFormat.MathStyle == OMathStyle.Bold ||
                               r.OMathFormat.MathStyle == OMathStyle.BoldItalic;
                    else
                        return ((IFormattingSource)this).GetFormatting(false, "Bold");
                }

                // Stores other than runs use the generic property lookup with false as fallback
                // and never consult math formatting.
                return GetPropertyFormatting(false);
            }
            set
            {
                // On math runs that are not normal text the change goes into MathStyle through
                // SetOMathBold instead of the Bold flag, and the italic part is kept; for example
                // Italic with true becomes BoldItalic.
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                    SetOMathBold(r, value);
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定在使用复杂文字脚本显示此字符时，此字符是否应为粗体。
        /// </summary>
        public bool BoldBi
        {
            get
            {
                if (this.Store is Run r)
                {
                    // Bold and BoldBi read the same MathStyle on such runs, so they always agree
                    // there and setting either one changes both.
                    if (r.IsOMathRun && !r.OMathFormat.IsNormalText)
                        return r.OMathFormat.MathStyle == OMathStyle.Bold ||
                               r.OMathFormat.MathStyle == OMathStyle.BoldItalic;
                    else
                        return ((IFormattingSource)this).GetFormatting(false, "BoldBi");
                }

                return GetPropertyFormatting(false);
            }
            set
            {
                // Uses the same SetOMathBold as Bold, so the new value also shows through Bold.
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                    SetOMathBold(r, value);
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置应用于指定范围的 ASCII 字体名称。
        /// </summary>
        /// <remarks>未设置时返回 Times New Roman。设置名称会清除 <see cref="ThemeAscii"/> 的直接格式。</remarks>
        [Navigation]
        public string NameAscii
        {
            get
            {
                // For math runs that are not normal text, the math font from the document settings
                // is returned, ignoring stored names and themes; the same check guards every
                // per-script name getter.
                if(this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                {
                    return r.Document.Settings.OMathOptions.Font;
                }
                // Reads the explicit name and its rank d1, with an empty string as fallback when
                // no name is found.
                var name = GetFormatting("NameAscii", string.Empty, out var d1, false);
                // Reads the theme font and its rank d2, with MinorAscii as fallback.
                var theme = GetFormatting("ThemeAscii", ThemeFontType.MinorAscii, out var d2, false);
                // Both ranks at int.MaxValue means neither value was found at any level, so the
                // fixed default name is returned.
                if (d1 == d2 && d2 == int.MaxValue)
                    return DefaultFontName;
                // Lower rank wins and a tie goes to the theme: with d1 = 2 and d2 = 1 the theme
                // reference is returned, with d1 = 0 and d2 = 1 the stored name is returned, and
                // with d1 = d2 = 1 the theme still wins.
                if (d1 >= d2)
                {
                    return ThemeFont.ThemeReferenceFor(theme);
                }
                else
                {
                    return name;
                }
            }
            set
            {
                // The name is written first and then the direct ThemeAscii value is removed, so
                // the direct level keeps the name without a competing theme entry.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("ThemeAscii");
            }
        }

        /// <summary>
        /// 获取或设置高 ANSI 字体的名称。
        /// </summary>
        /// <remarks>未设置时返回 Times New Roman。设置名称会清除 <see cref="ThemeOther"/> 的直接格式。</remarks>
        public string NameOther
        {
            get
            {
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                {
                    return r.Document.Settings.OMathOptions.Font;
                }
                // Same resolution as NameAscii over NameOther and ThemeOther, with MinorHighAnsi
                // as the theme fallback.
                var name = GetFormatting("NameOther", string.Empty, out var d1, false);
                var theme = GetFormatting("ThemeOther", ThemeFontType.MinorHighAnsi, out var d2, false);
                if (d1 == d2 && d2 == int.MaxValue)
                    return DefaultFontName;
                if (d1 >= d2)
                {
                    return ThemeFont.ThemeReferenceFor(theme);
                }
                else return name;
            }
            set
            {
                // Removes the direct ThemeOther value after writing the name; ThemeOther's setter
                // does the reverse, so whichever of the pair is set last is the one kept directly.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("ThemeOther");
            }
        }

        /// <summary>
        /// 获取或设置应用于指定范围的复杂脚本字体的名称。
        /// </summary>
        public string NameBi
        {
            get
            {
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                {
                    return r.Document.Settings.OMathOptions.Font;
                }
                // Same rank comparison over NameBi and ThemeBi, with MinorBidi as the theme
                // fallback.
                var name = GetFormatting("NameBi", string.Empty, out var d1, false);
                var theme = GetFormatting("ThemeBi", ThemeFontType.MinorBidi, out var d2, false);
                if (d1 == d2 && d2 == int.MaxValue)
                    return DefaultFontName;
                if (d1 >= d2)
                {
                    return ThemeFont.ThemeReferenceFor(theme);
                }
                else return name;
            }
            set
            {
                // Setting the complex-script name removes ThemeBi's direct value, mirroring
                // ThemeBi's setter, which removes NameBi.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("ThemeBi");
            }
        }

        /// <summary>
        /// 获取或设置东亚字体的名称。
        /// </summary>
        public string NameFarEast
        {
            get
            {
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                {
                    return r.Document.Settings.OMathOptions.Font;
                }
                // Same rank comparison over NameFarEast and ThemeFarEast, with MinorEastAsia as
                // the theme fallback.
                var name = GetFormatting("NameFarEast", string.Empty, out var d1, false);
                var theme = GetFormatting("ThemeFarEast", ThemeFontType.MinorEastAsia, out var d2, false);
                if (d1 == d2 && d2 == int.MaxValue)
                    return DefaultFontName;
                if (d1 >= d2)
                {
                    return ThemeFont.ThemeReferenceFor(theme);
                }
                else return name;
            }
            set
            {
                // Removes the direct ThemeFarEast value so the newly written far-east name is the
                // only direct entry of the pair.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("ThemeFarEast");
            }
        }

        /// <summary>
        /// 获取或设置应用于指定范围的 ASCII 和高 ANSI 字体的名称。
        /// </summary>
        public string Name
        {
            get
            {
                // HintType chooses the pair to resolve: EastAsia uses the far-east pair and
                // ComplexScript the complex-script pair; unlike the per-script getters, no
                // math-run check is made here.
                switch (this.HintType)
                {
                    case FontHintType.EastAsia:
                    {
                        var name = GetFormatting("NameFarEast", string.Empty, out var d1, false);
                        var theme = GetFormatting("ThemeFarEast", ThemeFontType.MinorEastAsia, out var d2, false);
                        if (d1 == d2 && d2 == int.MaxValue)
                            return DefaultFontName;
                        if (d1 >= d2)
                            return Store.Document.Document.Theme.FontScheme.GetFontName(theme);
                        return name;
                    }
                    case FontHintType.ComplexScript:
                    {
                        var name = GetFormatting("NameBi", string.Empty, out var d1, false);
                        var theme = GetFormatting("ThemeBi", ThemeFontType.MinorBidi, out var d2, false);
                        if (d1 == d2 && d2 == int.MaxValue)
                            return DefaultFontName;
                        // Every branch here resolves a winning theme to a concrete font name from
                        // the package theme, while the per-script getters return a theme reference
                        // instead.
                        if (d1 >= d2)
                            return Store.Document.Document.Theme.FontScheme.GetFontName(theme);
                        return name;
                    }
                    default:
                    {
                        // The ASCII pair also serves Default and any hint value other than
                        // EastAsia and ComplexScript.
                        var name = GetFormatting("NameAscii", string.Empty, out var d1, false);
                        var theme = GetFormatting("ThemeAscii", ThemeFontType.MinorAscii, out var d2, false);
                        if (d1 == d2 && d2 == int.MaxValue)
                            return DefaultFontName;
                        if (d1 >= d2)
                            return Store.Document.Document.Theme.FontScheme.GetFontName(theme);
                        return name;
                    }
                }
            }
            set
            {
                // Writes all four script names in turn, and each of those setters removes its
                // theme's direct value, so setting Name drops the direct ThemeAscii, ThemeBi,
                // ThemeFarEast and ThemeOther values together.
                NameAscii = value;
                NameBi = value;
                NameFarEast = value;
                NameOther = value;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定应用于指定范围的字体。
        /// </summary>
        [Navigation]
        public ThemeFontType ThemeAscii
        {
            get
            {
                // MinorAscii is the fallback; the rank used to weigh this theme against NameAscii
                // is read separately by the name getters and TryGetAsciiFont.
                return GetPropertyFormatting(ThemeFontType.MinorAscii);
            }
            set
            {
                // Writing the theme removes NameAscii's direct value, so at this level the theme
                // no longer has a direct name competing with it.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("NameAscii");
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定应用于指定范围的字体。
        /// </summary>
        [Navigation]
        public ThemeFontType ThemeOther
        {
            get
            {
                return GetPropertyFormatting(ThemeFontType.MinorHighAnsi);
            }
            set
            {
                // Mirror of NameOther's setter: the direct NameOther value is removed once the
                // theme is written.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("NameOther");
            }

        }

        /// <summary>
        /// 获取或设置一个值，该值指定应用于指定范围的字体。
        /// </summary>
        [Navigation]
        public ThemeFontType ThemeBi
        {
            get
            {
                return GetPropertyFormatting(ThemeFontType.MinorBidi);
            }
            set
            {
                // Removes the direct NameBi value so the complex-script theme is the only direct
                // entry of its pair.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("NameBi");
            }

        }

        /// <summary>
        /// 获取或设置一个值，该值指定应用于指定范围的字体。
        /// </summary>
        [Navigation]
        public ThemeFontType ThemeFarEast
        {
            get
            {
                return GetPropertyFormatting(ThemeFontType.MinorEastAsia);
            }
            set
            {
                // Removes the direct NameFarEast value so the far-east theme is the only direct
                // entry of its pair.
                SetPropertyFormatting(value);
                RemoveDirectFormatting("NameFarEast");
            }

        }

        /// <summary>
        /// 获取或设置一个值，该值指定在正常视图中显示此文档时此字符是否应为斜体。
        /// </summary>
        public bool Italic
        {
            get
            {
                if (this.Store is Run r)
                {
                    // In math style None counts as italic along with Italic and BoldItalic, so a
                    // math run with no explicit style reads as italic; only Plain and Bold read as
                    // not italic.
                    if (r.IsOMathRun && !r.OMathFormat.IsNormalText)
                        return r.OMathFormat.MathStyle == OMathStyle.None ||
                               r.OMathFormat.MathStyle == OMathStyle.Italic ||
                               r.OMathFormat.MathStyle == OMathStyle.BoldItalic;
                    else
                        return ((IFormattingSource)this).GetFormatting(false, "Italic");
                }
                
                return GetPropertyFormatting(false);
            }
            set
            {
                // Math runs that are not normal text go through SetOMathItalic, which keeps the
                // bold part of MathStyle.
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                    SetOMathItalic(r, value);
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定在使用复杂文字脚本显示此字符时，在正常视图中显示此文档时此字符是否应为斜体。
        /// </summary>
        public bool ItalicBi
        {
            get
            {
                if (this.Store is Run r)
                {
                    // ItalicBi and Italic read the same MathStyle on math runs, so they always
                    // agree there.
                    if (r.IsOMathRun && !r.OMathFormat.IsNormalText)
                        return r.OMathFormat.MathStyle == OMathStyle.None ||
                               r.OMathFormat.MathStyle == OMathStyle.Italic ||
                               r.OMathFormat.MathStyle == OMathStyle.BoldItalic;
                    else
                        return ((IFormattingSource)this).GetFormatting(false, "ItalicBi");
                }

                return GetPropertyFormatting(false);
            }
            set
            {
                if (this.Store is Run r && r.IsOMathRun && !r.OMathFormat.IsNormalText)
                    SetOMathItalic(r, value);
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置开始字距调整的字体大小（以磅为单位）。
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">不能设置为负数。</exception>
        public float Kerning
        {
            get
            {
                return GetPropertyFormatting(0f);
            }
            set
            {
                // Zero is accepted; only values below zero throw, with a localized message naming
                // Kerning.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Kerning"));
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符是否忽略文档网格的字符间距设置。
        /// </summary>
        public bool DisableCharacterSpaceGrid
        {
            get
            {
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否带有双删除线。
        /// </summary>
        /// <remarks>将该值设置为 true 时，如果设置了 <see cref="StrikeThrough"/>，则将其设置为 false。</remarks>
        public bool DoubleStrikeThrough
        {
            get
            {
                return GetPropertyFormatting(false);
            }
            set
            {
                // The value is stored first, and true then clears StrikeThrough. That nested
                // setter receives false, so it writes false and does not call back here, which
                // ends the chain after one step; setting false leaves StrikeThrough untouched.
                SetPropertyFormatting(value);
                if (value)
                    StrikeThrough = false;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否带有单删除线。
        /// </summary>
        /// <remarks>将该值设置为 true 时，如果设置了 <see cref="DoubleStrikeThrough"/>，则将其设置为 false。</remarks>
        public bool StrikeThrough
        {
            get
            {
                // Run stores read the strike flag through the flag lookup; other stores use the
                // generic lookup with false as fallback.
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "StrikeThrough");
                return GetPropertyFormatting(false);
            }
            set
            {
                // Mirror of DoubleStrikeThrough: true forces DoubleStrikeThrough to false, and the
                // false passed back stops the recursion.
                SetPropertyFormatting(value);
                if (value)
                    DoubleStrikeThrough = false;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否应添加浮雕效果。
        /// </summary>
        public bool Emboss
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "Emboss");
                return GetPropertyFormatting( false);
            }
            set
            {
                // For runs, Emboss, Engrave and Outline exclude each other at the direct level:
                // setting any of them, even to false, removes the direct values of the other two.
                // Other stores keep all three as written.
                SetPropertyFormatting(value);
                if(this.Store is Run)
                {
                    RemoveDirectFormatting("Engrave");
                    RemoveDirectFormatting("Outline");
                }
            }
        }

        /// <summary>
        /// 获取或设置字符的强调标记格式。
        /// </summary>
        public EmphasisMark EmphasisMark
        {
            get
            {
                return GetPropertyFormatting(EmphasisMark.None);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否应添加刻入效果。
        /// </summary>
        /// <remarks>对于文本运行，设置该值会清除 <see cref="Emboss"/> 和 <see cref="Outline"/> 的直接格式。</remarks>
        public bool Engrave
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "Engrave");
                return GetPropertyFormatting( false);
            }
            set
            {
                // Same exclusion as Emboss: a run's direct Emboss and Outline values are removed
                // whatever value is set.
                SetPropertyFormatting(value);
                if (this.Store is Run)
                {
                    RemoveDirectFormatting("Emboss");
                    RemoveDirectFormatting("Outline");
                }
            }
        }


        /// <summary>
        /// 获取或设置文本适当的宽度（以磅为单位）。
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">文本适当的宽度（以磅为单位），不能设置为负数。</exception>
        [Navigation]
        public float FitTextWidth
        {
            get
            {
                return GetPropertyFormatting( 0f);
            }
            set
            {
                // Negative widths throw; the value then goes through SetPropertyFormattingEx with
                // 0f, the same fallback the getter uses.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "FitTextWidth"));
                SetPropertyFormattingEx(value, 0f);
            }
        }

        /// <summary>
        /// 获取或设置适应文本宽度区域的标识符。
        /// </summary>
        [Navigation]
        public int FitTextId
        {
            get
            {
                // Only the direct value is read, with 0 as fallback, so the identifier is never
                // inherited; GetFormattingSource likewise reports no source for FitTextId unless
                // it is set directly.
                return GetDirectFormatting("FitTextId", 0);
            }
            set
            {
                // Passes 0, which matches the getter's fallback, along with the value to
                // SetPropertyFormattingEx.
                SetPropertyFormattingEx(value, 0);
            }
        }


        /// <summary>
        /// 获取或设置一个值，该值指定此字符是否应为隐藏文本。
        /// </summary>
        public bool Hidden
        {
            get
            {
                // Runs read Hidden through the flag lookup; setting it has no effect on
                // AlwaysHidden or WebHidden, which are stored separately.
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "Hidden");
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否应带有下划线。
        /// </summary>
        public Underline Underline
        {
            get
            {
                // Only the line style lives here; its color is the separate UnderlineColor object
                // under a suffixed key.
                return GetPropertyFormatting(Underline.None);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否应添加轮廓效果。
        /// </summary>
        /// <remarks>对于文本运行，设置该值会清除 <see cref="Emboss"/> 和 <see cref="Engrave"/> 的直接格式。</remarks>
        public bool Outline
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "Outline");
                return GetPropertyFormatting(false);
            }
            set
            {
                // On runs Outline removes the direct Emboss and Engrave values, completing the
                // three-way exclusion set up by those setters.
                SetPropertyFormatting(value);
                if (this.Store is Run)
                {
                    RemoveDirectFormatting("Emboss");
                    RemoveDirectFormatting("Engrave");
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符在显示时是否应添加投影效果。
        /// </summary>
        public bool Shadow
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "Shadow");
                return GetPropertyFormatting(false);
            }
            set
            {
                // On runs Shadow also removes the direct Emboss and Engrave values but leaves
                // Outline alone, so Shadow and Outline can both be set directly.
                SetPropertyFormatting(value);
                if(this.Store is Run)
                {
                    RemoveDirectFormatting("Emboss");
                    RemoveDirectFormatting("Engrave");
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符是否应为小型大写文本。
        /// </summary>
        /// <remarks>将该值设置为 true 时，如果设置了 <see cref="AllCaps"/>，则将其设置为 false。</remarks>
        public bool SmallCaps
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "SmallCaps");
                return GetPropertyFormatting(false);
            }
            set
            {
                // True forces AllCaps to false; AllCaps' setter then receives false and stops, so
                // these setters never leave both set to true.
                SetPropertyFormatting(value);
                if(value)
                    AllCaps = false;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定在显示此文档时此字符是否应全部大写。
        /// </summary>
        /// <remarks>将该值设置为 true 时，如果设置了 <see cref="SmallCaps"/>，则将其设置为 false。</remarks>
        public bool AllCaps
        {
            get
            {
                if (this.Store is Run)
                    return ((IFormattingSource)this).GetFormatting(false, "AllCaps");
                return GetPropertyFormatting(false);
            }
            set
            {
                // Mirror of SmallCaps: true clears SmallCaps, and the false passed back ends the
                // chain.
                SetPropertyFormatting(value);
                if (value)
                    SmallCaps = false;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符是否始终隐藏。
        /// </summary>
        [Navigation]
        public bool AlwaysHidden
        {
            get
            {
                // Plain lookup with false as fallback; unlike Hidden, this flag takes no separate
                // path for runs.
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置文档中当前字符的相对于其基线的垂直位置。
        /// </summary>
        public float Position
        {
            get
            {
                // The fallback 0 leaves the character on its baseline when nothing sets a
                // position.
                return GetPropertyFormatting(0f);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取字符的动画属性。
        /// </summary>
        public TextAnimation Animation
        {
            get
            {
                return GetPropertyFormatting(TextAnimation.None);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符是否为从右到左的文字。
        /// </summary>
        [Navigation]
        public bool Bidi
        {
            get
            {
                // Plain lookup with false as fallback; it is independent of HintType, which Name
                // uses to pick a script.
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置字体的大小（以磅为单位）。
        /// </summary>
        public float Size
        {
            get
            {
                // 10 points is the fallback when no value is found; Size and SizeBi are stored and
                // read independently.
                return GetPropertyFormatting(10f);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置复杂文字脚本中使用的文本的字体大小（以磅为单位）。
        /// </summary>
        public float SizeBi
        {
            get
            {
                // Complex-script size with the same 10-point fallback as Size; setting Size does
                // not change it.
                return GetPropertyFormatting(10f);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置此字符宽度的缩放比例（按百分比）。
        /// </summary>
        public int Scaling
        {
            get
            {
                // 100 percent is the fallback, so an unset width scale leaves characters at their
                // normal width.
                return GetPropertyFormatting(100);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指定此字符的水平扩展或收缩量。
        /// </summary>
        public float Spacing
        {
            get
            {
                // The fallback 0 adds neither expansion nor compression between characters.
                return GetPropertyFormatting(0f);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，指示指定字符在 Web 视图中是否隐藏。
        /// </summary>
        [Navigation]
        public bool WebHidden
        {
            get
            {
                // Plain lookup with false as fallback; unrelated to Hidden and AlwaysHidden.
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置一个值，它决定了自动拼写和语法检查是否适用与指定的范围。
        /// </summary>
        [Navigation]
        public bool NoProofing
        {
            get
            {
                // Plain lookup with false as fallback, so proofing applies unless some level turns
                // it off.
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置文本使用的区域。
        /// </summary>
        /// <remarks>区域名使用 RFC3066 定义的格式。比如 "en-US", "zh-CN"等。</remarks>
        [Navigation]
        public string LocaleName
        {
            get
            {
                return GetPropertyFormatting(string.Empty);
            }
            set
            {
                // Null removes the direct value, so the getter falls back to an inherited locale
                // or the empty string; an empty string, by contrast, is stored as a value.
                if(value == null)
                    RemoveDirectFormatting("LocaleName");
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置复杂文字脚本中文本使用的区域。
        /// </summary>
        /// <remarks>区域名使用 RFC3066 定义的格式。比如 "en-US", "zh-CN"等。</remarks>
        [Navigation]
        public string LocaleNameBi
        {
            get
            {
                return GetPropertyFormatting(string.Empty);
            }
            set
            {
                // Same null handling as LocaleName: null clears the direct complex-script locale
                // instead of storing null.
                if(value==null)
                    RemoveDirectFormatting("LocaleNameBi");
                else
                    SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// 获取或设置东亚文本使用的区域。
        /// </summary>
        /// <remarks>区域名使用 RFC3066 定义的格式。比如 "en-US", "zh-CN"等。</remarks>
        [Navigation]
        public string LocaleNameFarEast
        {
            get
            {
                return GetPropertyFormatting(string.Empty);
            }
            set
            {
                // Null clears the direct far-east locale, so a later read returns an inherited
                // value or the empty string.
                if(value==null)
                    RemoveDirectFormatting("LocaleNameFarEast");
                else
                    SetPropertyFormatting(value);
            }
        }

        #endregion

        /// <summary>
        /// 清除<see cref="FontBase"/>格式。
        /// </summary>
        public override void ClearFormatting()
        {
            // Adds nothing to the base behaviour; the cached child objects stay in place, so
            // HasDirectBorder, HasDirectColor and the other cache-based checks still report true
            // afterwards once their child has been created.
            base.ClearFormatting();
        }

        /// <summary>
        /// Store key name for font formatting, also returned as BaseKey.
        /// </summary>
        internal static string FontKey
        {
            get
            {
                return "Font";
            }
        }

        /// <summary>
        /// 表示字体格式的当前基键。
        /// </summary>
        protected internal override string BaseKey => FontKey;

        /// <summary>
        /// Builds a plain FontBase over doc under key, then copies this instance's formatting into
        /// doc through CopyFormattingsTo, and returns the new font; derived fonts can override this
        /// to return their own type.
        /// </summary>
        internal virtual FontBase CreateFontFor(IFormattingSource2 doc, string key)
        {
            var r = new FontBase(doc, key);
            CopyFormattingsTo(doc);
            return r;
        }

        /// <summary>
        /// Changes only the bold part of MathStyle and keeps italic: None and Italic become
        /// BoldItalic on true, Plain becomes Bold on true, and Bold becomes Plain on false. A style
        /// that already matches the request, such as Bold with true, is left unchanged.
        /// </summary>
        private void SetOMathBold(Run run, bool value)
        {
            var format = run.OMathFormat;
            switch (run.OMathFormat.MathStyle)
            {
                case OMathStyle.None:
                    if (value)
                        format.MathStyle = OMathStyle.BoldItalic;
                    break;
                case OMathStyle.Plain:
                    if (value)
                        format.MathStyle = OMathStyle.Bold;
                    break;
                case OMathStyle.Bold:
                    if (!value)
                        format.MathStyle = OMathStyle.Plain;
                    break;
                case OMathStyle.Italic:
                    if (value)
                        format.MathStyle = OMathStyle.BoldItalic;
                    break;
                // Removing bold from BoldItalic yields None rather than Italic; both read as
                // italic through the Italic getter.
                case OMathStyle.BoldItalic:
                    if (!value)
                        format.MathStyle = OMathStyle.None;
                    break;
            }
        }

        /// <summary>
        /// Changes only the italic part of MathStyle: None or Italic with false become Plain, Plain
        /// with true becomes None, Bold with true becomes BoldItalic, and BoldItalic with false
        /// becomes Bold. Italic is never produced here, because None already serves as the non-bold
        /// italic state.
        /// </summary>
        private void SetOMathItalic(Run run, bool value)
        {
            var format = run.OMathFormat;
            switch (run.OMathFormat.MathStyle)
            {
                case OMathStyle.None:
                    if (!value)
                        format.MathStyle = OMathStyle.Plain;
                    break;
                case OMathStyle.Plain:
                    if (value)
                        format.MathStyle = OMathStyle.None;
                    break;
                case OMathStyle.Bold:
                    if (value)
                        format.MathStyle = OMathStyle.BoldItalic;
                    break;
                case OMathStyle.Italic:
                    if (!value)
                        format.MathStyle = OMathStyle.Plain;
                    break;
                case OMathStyle.BoldItalic:
                    if (!value)
                        format.MathStyle = OMathStyle.Bold;
                    break;
            }
        }

        /// <summary>
        /// Always fills both outputs and returns true only when the explicit name outranks the
        /// theme (d1 &lt; d2). A tie returns false with th holding the winning theme; when neither
        /// is found the result is also false, with th at MinorAscii, where NameAscii would return
        /// Times New Roman instead.
        /// </summary>
        internal bool TryGetAsciiFont(out string n, out ThemeFontType th)
        {
            n = GetFormatting("NameAscii", string.Empty, out var d1, false);
            th = GetFormatting("ThemeAscii", ThemeFontType.MinorAscii, out var d2, false);
            return d1 < d2;
        }

        /// <summary>
        /// Same rule for the high-ANSI pair: true only when NameOther ranks strictly lower than
        /// ThemeOther.
        /// </summary>
        internal bool TryGetOtherFont(out string n, out ThemeFontType th)
        {
            n = GetFormatting("NameOther", string.Empty, out var d1, false);
            th = GetFormatting("ThemeOther", ThemeFontType.MinorHighAnsi, out var d2, false);
            return d1 < d2;
        }

        /// <summary>
        /// Same rule for the complex-script pair: true only when NameBi ranks strictly lower than
        /// ThemeBi.
        /// </summary>
        internal bool TryGetBiFont(out string n, out ThemeFontType th)
        {
            n = GetFormatting("NameBi", string.Empty, out var d1, false);
            th = GetFormatting("ThemeBi", ThemeFontType.MinorBidi, out var d2, false);
            return d1 < d2;
        }

        /// <summary>
        /// Same rule for the far-east pair: true only when NameFarEast ranks strictly lower than
        /// ThemeFarEast.
        /// </summary>
        internal bool TryGetFarEastFont(out string n, out ThemeFontType th)
        {
            n = GetFormatting("NameFarEast", string.Empty, out var d1, false);
            th = GetFormatting("ThemeFarEast", ThemeFontType.MinorEastAsia, out var d2, false);
            return d1 < d2;
        }

        /// <summary>
        /// Reports which object supplies a named value. Name is redirected by HintType to one
        /// script name, and each script name compares its rank with its theme's. It returns the
        /// base source for the name when the name wins and otherwise the theme key's source. Every
        /// other name goes to the base class.
        /// </summary>
        internal override object GetFormattingSource(string name)
        {
            switch (name)
            {
                case "FitTextId":
                    // Without a direct value FitTextId has no source at all; with one, the switch
                    // breaks and this instance is returned.
                    if (!HasDirectFormatting("FitTextId"))
                        return null;
                    break;
                case "Name":
                    switch (this.HintType)
                    {
                        case FontHintType.EastAsia:
                            return GetFormattingSource("NameFarEast");
                        case FontHintType.ComplexScript:
                            return GetFormattingSource("NameBi");
                        default:
                            return GetFormattingSource("NameAscii");
                    }
                case "NameAscii":
                    GetFormatting("NameAscii", string.Empty, out var d1, false);
                    GetFormatting("ThemeAscii", ThemeFontType.MinorAscii, out var t1, false);
                    if (d1 < t1)
                        return base.GetFormattingSource("NameAscii");
                    // The theme key goes back through this method, falls to the default case and
                    // so reaches the base class; a tie therefore reports the theme's source,
                    // matching the name getters.
                    return GetFormattingSource("ThemeAscii");
                case "NameBi":
                    GetFormatting("NameBi", string.Empty, out var d2, false);
                    GetFormatting("ThemeBi", ThemeFontType.MinorBidi, out var t2, false);
                    if (d2 < t2)
                        return base.GetFormattingSource("NameBi");
                    return GetFormattingSource("ThemeBi");
                case "NameFarEast":
                    GetFormatting("NameFarEast", string.Empty, out var d3, false);
                    GetFormatting("ThemeFarEast", ThemeFontType.MinorEastAsia, out var t3, false);
                    if (d3 < t3)
                        return base.GetFormattingSource("NameFarEast");
                    return GetFormattingSource("ThemeFarEast");
                case "NameOther":
                    GetFormatting("NameOther", string.Empty, out var d4, false);
                    GetFormatting("ThemeOther", ThemeFontType.MinorHighAnsi, out var t4, false);
                    if (d4 < t4)
                        return base.GetFormattingSource("NameOther");
                    return GetFormattingSource("ThemeOther");
                default:
                    return base.GetFormattingSource(name);
            }
            // Reached only from the FitTextId case when a direct value exists.
            return this;
        }

        /// <summary>
        /// Swaps the argument order to reach the two-argument overload; all three overloads end in
        /// the flag lookup below.
        /// </summary>
        bool IFormattingSource.GetFormatting(bool defautValue, string name)
        {
            return ((IFormattingSource)this).GetFormatting(name, defautValue);
        }

        bool IFormattingSource.GetFormatting(string name, bool defaultValue)
        {
            return ((IFormattingSource)this).GetFormatting(name, defaultValue, out _);
        }

        bool IFormattingSource.GetFormatting(string name, bool defaultValue, out int d)
        {
            // Turns name into a full key with GetFormattingKey and asks Store, viewed as
            // IFlagFormattable, for the flag, with its fallback and rank d; the getters above take
            // this path only when Store is a Run.
            return ((object)this.Store as IFlagFormattable).GetFlag(GetFormattingKey(name), defaultValue, out d);
        }

        /// <summary>
        /// Each scalar check passes HasDirectPropertyFormatting a string literal equal to its own
        /// property name; the child-object checks further down test their caches and store entries
        /// instead.
        /// </summary>
        internal bool HasDirectAllCaps => HasDirectPropertyFormatting("HasDirectAllCaps");

        internal bool HasDirectAlwaysHidden => HasDirectPropertyFormatting("HasDirectAlwaysHidden");

        internal bool HasDirectAnimation => HasDirectPropertyFormatting("HasDirectAnimation");

        internal bool HasDirectBidi => HasDirectPropertyFormatting("HasDirectBidi");

        internal bool HasDirectBold => HasDirectPropertyFormatting("HasDirectBold");

        internal bool HasDirectBoldBi => HasDirectPropertyFormatting("HasDirectBoldBi");

        internal bool HasDirectDisableCharacterSpaceGrid => HasDirectPropertyFormatting("HasDirectDisableCharacterSpaceGrid");

        internal bool HasDirectDoubleStrikeThrough => HasDirectPropertyFormatting("HasDirectDoubleStrikeThrough");

        internal bool HasDirectEmboss => HasDirectPropertyFormatting("HasDirectEmboss");

        internal bool HasDirectEmphasisMark => HasDirectPropertyFormatting("HasDirectEmphasisMark");

        internal bool HasDirectEngrave => HasDirectPropertyFormatting("HasDirectEngrave");

        /// <summary>
        /// True when the cached color exists or a WordColor or FillFormat entry is present directly
        /// under RootKey; because of the cache test, merely reading Color makes this true.
        /// </summary>
        internal bool HasDirectColor => _color != null || HasDirectFormatting(this.RootKey, "WordColor") || HasDirectFormatting(this.RootKey, "FillFormat");

        internal bool HasDirectFitTextWidth => HasDirectPropertyFormatting("HasDirectFitTextWidth");

        internal bool HasDirectHidden => HasDirectPropertyFormatting("HasDirectHidden");

        internal bool HasDirectHintType => HasDirectPropertyFormatting("HasDirectHintType");

        internal bool HasDirectItalic => HasDirectPropertyFormatting("HasDirectItalic");

        internal bool HasDirectItalicBi => HasDirectPropertyFormatting("HasDirectItalicBi");

        internal bool HasDirectKerning => HasDirectPropertyFormatting("HasDirectKerning");

        internal bool HasDirectLocaleName => HasDirectPropertyFormatting("HasDirectLocaleName");

        internal bool HasDirectLocaleNameBi => HasDirectPropertyFormatting("HasDirectLocaleNameBi");

        internal bool HasDirectLocaleNameFarEast => HasDirectPropertyFormatting("HasDirectLocaleNameFarEast");

        internal bool HasDirectNameAscii => HasDirectPropertyFormatting("HasDirectNameAscii");

        internal bool HasDirectNameBi => HasDirectPropertyFormatting("HasDirectNameBi");

        internal bool HasDirectNameFarEast => HasDirectPropertyFormatting("HasDirectNameFarEast");

        internal bool HasDirectNameOther => HasDirectPropertyFormatting("HasDirectNameOther");

        internal bool HasDirectNoProofing => HasDirectPropertyFormatting("HasDirectNoProofing");

        internal bool HasDirectOutline => HasDirectPropertyFormatting("HasDirectOutline");

        internal bool HasDirectPosition => HasDirectPropertyFormatting("HasDirectPosition");

        internal bool HasDirectScaling => HasDirectPropertyFormatting("HasDirectScaling");

        internal bool HasDirectShadow => HasDirectPropertyFormatting("HasDirectShadow");

        internal bool HasDirectSize => HasDirectPropertyFormatting("HasDirectSize");

        internal bool HasDirectSizeBi => HasDirectPropertyFormatting("HasDirectSizeBi");

        internal bool HasDirectSmallCaps => HasDirectPropertyFormatting("HasDirectSmallCaps");

        internal bool HasDirectSpacing => HasDirectPropertyFormatting("HasDirectSpacing");

        internal bool HasDirectStrikeThrough => HasDirectPropertyFormatting("HasDirectStrikeThrough");

        internal bool HasDirectVerticalPosition => HasDirectPropertyFormatting("HasDirectVerticalPosition");

        internal bool HasDirectThemeAscii => HasDirectPropertyFormatting("HasDirectThemeAscii");

        internal bool HasDirectThemeBi => HasDirectPropertyFormatting("HasDirectThemeBi");

        internal bool HasDirectThemeFarEast => HasDirectPropertyFormatting("HasDirectThemeFarEast");

        internal bool HasDirectThemeOther => HasDirectPropertyFormatting("HasDirectThemeOther");

        internal bool HasDirectUnderline => HasDirectPropertyFormatting("HasDirectUnderline");

        internal bool HasDirectWebHidden => HasDirectPropertyFormatting("HasDirectWebHidden");

        /// <summary>
        /// Border, Shading and EastAsianLayout use the same pattern: either the cached child exists
        /// or an entry of that name sits directly under RootKey.
        /// </summary>
        internal bool HasDirectBorder => _border != null || HasDirectFormatting(this.RootKey, "Border");

        internal bool HasDirectShading => _shading != null || HasDirectFormatting(this.RootKey, "Shading");

        /// <summary>
        /// Looks for the WordColor entry under the suffixed UnderlineColor key, matching where the
        /// UnderlineColor getter builds its object.
        /// </summary>
        internal bool HasDirectUnderlineColor => _underlineColor != null || HasDirectFormatting(ConcateKeys(this.RootKey, "UnderlineColor"), "WordColor");

        internal bool HasDirectEastAsianLayout => _eastAsianLayout != null || HasDirectFormatting(this.RootKey, "EastAsianLayout");
        
        /// <summary>
        /// Direct values read only this level, each with its own fallback, which is returned when
        /// nothing is set directly; for example DirectScaling gives 100 and DirectThemeAscii gives
        /// MinorAscii.
        /// </summary>
        internal bool DirectAllCaps => GetDirectPropertyFormatting(false);

        internal bool DirectAlwaysHidden => GetDirectPropertyFormatting(false);

        internal TextAnimation DirectAnimation => GetDirectPropertyFormatting(TextAnimation.None);

        internal bool DirectBidi => GetDirectPropertyFormatting(false);

        internal bool DirectBold => GetDirectPropertyFormatting(false);

        internal bool DirectBoldBi => GetDirectPropertyFormatting(false);

        internal bool DirectDisableCharacterSpaceGrid => GetDirectPropertyFormatting(false);

        internal bool DirectDoubleStrikeThrough => GetDirectPropertyFormatting(false);

        internal bool DirectEmboss => GetDirectPropertyFormatting(false);

        internal EmphasisMark DirectEmphasisMark => GetDirectPropertyFormatting(EmphasisMark.None);

        internal bool DirectEngrave => GetDirectPropertyFormatting(false);

        internal float DirectFitTextWidth => GetDirectPropertyFormatting(0f);

        internal bool DirectHidden => GetDirectPropertyFormatting(false);

        internal FontHintType DirectHintType => GetDirectPropertyFormatting(FontHintType.Default);

        internal bool DirectItalic => GetDirectPropertyFormatting(false);

        internal bool DirectItalicBi => GetDirectPropertyFormatting(false);

        internal float DirectKerning => GetDirectPropertyFormatting(0f);

        internal string DirectLocaleName => GetDirectPropertyFormatting(string.Empty);

        internal string DirectLocaleNameBi => GetDirectPropertyFormatting(string.Empty);

        internal string DirectLocaleNameFarEast => GetDirectPropertyFormatting(string.Empty);

        internal string DirectNameAscii => GetDirectPropertyFormatting(string.Empty);

        internal string DirectNameBi => GetDirectPropertyFormatting(string.Empty);

        internal string DirectNameFarEast => GetDirectPropertyFormatting(string.Empty);

        internal string DirectNameOther => GetDirectPropertyFormatting(string.Empty);

        internal bool DirectNoProofing => GetDirectPropertyFormatting(false);

        internal bool DirectOutline => GetDirectPropertyFormatting(false);

        internal float DirectPosition => GetDirectPropertyFormatting(0f);

        internal int DirectScaling => GetDirectPropertyFormatting(100);

        internal bool DirectShadow => GetDirectPropertyFormatting(false);

        internal float DirectSize => GetDirectPropertyFormatting(11f);

        internal float DirectSizeBi => GetDirectPropertyFormatting(11f);

        internal bool DirectSmallCaps => GetDirectPropertyFormatting(false);

        internal float DirectSpacing => GetDirectPropertyFormatting(0f);

        internal bool DirectStrikeThrough => GetDirectPropertyFormatting(false);

        internal VerticalTextPosition DirectVerticalPosition => GetDirectPropertyFormatting(VerticalTextPosition.Baseline);

        internal ThemeFontType DirectThemeAscii => GetDirectPropertyFormatting(ThemeFontType.MinorAscii);

        internal ThemeFontType DirectThemeBi => GetDirectPropertyFormatting(ThemeFontType.MinorBidi);

        internal ThemeFontType DirectThemeFarEast => GetDirectPropertyFormatting(ThemeFontType.MinorEastAsia);

        internal ThemeFontType DirectThemeOther => GetDirectPropertyFormatting(ThemeFontType.MinorHighAnsi);

        internal Underline DirectUnderline => GetDirectPropertyFormatting(Underline.None);

        internal bool DirectWebHidden => GetDirectPropertyFormatting(false);

        /// <summary>
        /// Run property changes are read only from the direct level, with null as fallback, and
        /// written through the usual property setter.
        /// </summary>
        internal AdjustValueCollection RunPropertiesChange
        {
            get => GetDirectFormatting<AdjustValueCollection>("RunPropertiesChange", null);
            set => SetPropertyFormatting(value);
        }
    }
}
