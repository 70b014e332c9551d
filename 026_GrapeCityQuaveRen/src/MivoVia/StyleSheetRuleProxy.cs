/*
 * Implements a CSS style rule whose values live in a table with one slot per eCSSProperty and fall
 * back to a parent rule when a slot is empty. Setters write slots through the AddModifier
 * overloads, which drop the cached CSS text, and font-related setters also mark the cached Font
 * dirty. Getters read the local slot first, then the parent rule found by class name in the parent
 * style sheet, then a fixed default. CSSText works in both directions: reading serializes the
 * filled slots into a CSSDeclaration and caches the string, while writing clears every slot and
 * refills them from the parsed text. The Font property is rebuilt lazily from the inherited
 * family, size, unit, style, weight, decoration and charset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.CSS;
namespace MivoVia
{
    /// <summary>
    /// Holds the <see cref="IStyleSheetRule"/> implementation which contains additional methods
    /// that will only be used by the StyleSheetRuleRenderingProxy, for performance reasons,
    /// these methods are chained and are not using direct call eventhough this may add
    /// performance gine on virtual calls
    /// </summary>
    internal class StyleSheetRuleProxy : IStyleSheetRule
    {
        #region Private/Internal Declarations

        /// <summary>
        /// Holds modified values and overrides if any property is dirty
        /// </summary>
        readonly List<ModifierData> m_modifiersTable;

        /// <summary>
        /// Holds the instance style sheet that has access to this previous style
        /// </summary>
        IStyleSheetRule m_parentStyle;

        /// <summary>
        /// Holds the parent style sheet that holds the reference of the object
        /// </summary>
        StyleSheet m_parentStyleSheet;

        /// <summary>
        /// Holds the instance of the CSS Declaraion object representing this style
        /// </summary>
        CSSDeclaration m_declaration;

        /// <summary>
        /// Holds the instance of the font modified by the style, its cached for faster
        /// font repeated retrieval.
        /// </summary>
        Font m_font;

        /// <summary>
        /// hold css value after built
        /// </summary>
        string _cachedCssValue;

        /// <summary>
        /// Holds whether the style has changed and is dirty
        /// </summary>
        bool m_isFontDirty = true;

        /// <summary>
        /// Holds the selected graphics unit for the font
        /// </summary>
        GraphicsUnit _fontUnit = GraphicsUnit.Point;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the style sheet rule proxy object
        /// </summary>
        public StyleSheetRuleProxy()
        {
            // The list is pre-filled with 171 null entries so AddModifier can assign
            // m_modifiersTable[(int)eProp] directly; List<T> throws ArgumentOutOfRangeException
            // for an index at or past Count, so every property used here must cast to an index
            // below 171. A null entry means the property has no local value.
            m_modifiersTable = new List<ModifierData>(new ModifierData[171]);
            ResetCachedData();
        }

        /// <summary>
        /// Only the serialized CSS text is cached here. The Font cache is controlled separately by
        /// m_isFontDirty, so members that change font inputs set that flag as well as calling this.
        /// </summary>
        private void ResetCachedData()
        {
            _cachedCssValue = null;
        }

        /// <summary>
        /// Based on the new instance of the style sheet, we compute the parent style
        /// to which this style will be chained.
        /// </summary>
        /// <param name="parentStyleSheet">Holds the new style sheet that contains this style</param>
        public void SetStyleSheet(StyleSheet parentStyleSheet)
        {
            m_parentStyleSheet = parentStyleSheet;
            // ClassName is read before m_parentStyle is replaced, so it gives the old parent's
            // class name, or "Normal" with no parent, and the proxy then chains to the rule of
            // that same class in the new sheet.
            m_parentStyle = parentStyleSheet.GetRuleByClassName(ClassName);
            // The new parent may supply a different inherited family, size or weight, so the Font
            // is rebuilt on the next access.
            m_isFontDirty = true;
            ResetCachedData();
        }

        #endregion

        #region Different Modifiers

        /// <summary>
        /// Adds a change to the modifiers table with color type value
        /// </summary>
        /// <param name="eProp">Holds the CSS Property that has been changed</param>
        /// <param name="oColor">Holds the color value</param>
        /// <param name="sColor">Holds the string value</param>
        private void AddModifier(eCSSProperty eProp, Color oColor, string sColor)
        {
            // The whole slot is replaced with a new entry, so nothing from an earlier value of the
            // property survives. The string form is kept beside the Color because CSSText writes
            // both into the Color_Hex value.
            ModifierData oData = new ModifierData();
            oData.m_color = oColor;
            oData.m_string = sColor;
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// Adds a change to the modifiers table with integer value
        /// </summary>
        /// <param name="eProp">Holds the CSS Property that has been changed</param>
        /// <param name="iVal">Holds the integer value</param>
        private void AddModifier(eCSSProperty eProp, int iVal)
        {
            // Used for every enum-valued property, which is stored as its int. A value of 0 still
            // produces a non-null slot, so it overrides the parent like any other value.
            ModifierData oData = new ModifierData();
            oData.m_int = iVal;
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// Adds a change to the modifiers table with floating point value
        /// </summary>
        /// <param name="eProp">Holds the CSS Property that has been changed</param>
        /// <param name="fVal">Holds the float value</param>
        /// <param name="cssUnit">Holds the unit associated with the float</param>
        private void AddModifier(eCSSProperty eProp, float fVal, eCSSUnit cssUnit)
        {
            // Only Font_size uses this overload. The unit is stored with the number so FontUnit
            // can read it back from the same slot.
            ModifierData oData = new ModifierData();
            oData.m_float = fVal;
            oData.m_unit = cssUnit;
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// Adds a change to the modifiers table with string value
        /// </summary>
        /// <param name="eProp">Holds the CSS Property that has been changed</param>
        /// <param name="sVal">Holds the string value</param>
        private void AddModifier(eCSSProperty eProp, string sVal)
        {
            // A null or empty string clears the slot instead of being stored. For example,
            // FontFamily = "" makes the getter fall back to the parent rule or to string.Empty.
            ModifierData modifier = null;
            if (!string.IsNullOrEmpty(sVal))
                modifier = new ModifierData(sVal);
            m_modifiersTable[(int)eProp] = modifier;
            ResetCachedData();
        }

        #endregion

        #region Properties

        #region Font Properties

        /// <summary>
        /// Cached font instance to the font currently defined in the style sheet for this style
        /// </summary>
        public Font Font
        {
            // A dirty flag or a missing font triggers a rebuild from the current properties, which
            // may be inherited. The result can still be null when rebuildFontObject fails to
            // create both the requested font and the default font.
            get
            {
                // Only pick up the rebuilt font if the font is dirty or the font object is not yet previously built
                if (m_isFontDirty || m_font == null)
                {
                    // Rebuild the font with the font properties given
                    rebuildFontObject();
                }
                return m_font;
            }
            set
            {
                // A Font measured in Display, Document or World units is rejected before any state
                // changes; Point, Pixel, Inch, Millimeter and similar units pass.
                if (value.Unit == GraphicsUnit.Display || value.Unit == GraphicsUnit.Document || value.Unit == GraphicsUnit.World)
                {
                    throw new NotSupportedException(string.Format(Resources.CSSException_InvalidFontUnits, value.Unit));
                }
                // Brings m_font up to date so that the font handed to StyleHelper.SetFontDelta as
                // the current one reflects this rule's present properties rather than a stale
                // build.
                if (m_font == null || m_isFontDirty)
                {
                    rebuildFontObject();
                }

                _fontUnit = value.Unit;

                // StyleHelper.SetFontDelta receives this rule together with the current font and
                // the requested one.
                StyleHelper.SetFontDelta(this, m_font, value);
            }
        }

        /// <summary>
        /// Shrink-to-fit property, <see cref="ddShrinkToFitTypes"/>.
        /// </summary>
        public ddShrinkToFitTypes ShrinkToFit
        {
            get
            {
                // Every slot-backed getter in this class uses this lookup order: the local slot if
                // it is non-null, otherwise the parent rule's value, which may itself inherit
                // further up, otherwise a fixed default, which here is None.
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Text_shrink_to_fit];
                if (oMod != null)
                {
                    return (ddShrinkToFitTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.ShrinkToFit;
                }
                return ddShrinkToFitTypes.None;
            }
            set
            {
                // The enum is stored as an int; CSSText later writes it as a raw Enumerated number
                // rather than through a StyleHelper conversion.
                AddModifier(eCSSProperty.Text_shrink_to_fit, (int)value);
            }
        }

        /// <summary>
        /// White space mode property, <see cref="ddWhiteSpaceTypes"/>.
        /// </summary>
        public ddWhiteSpaceTypes WhiteSpace
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.White_space];
                if (oMod != null)
                {
                    return (ddWhiteSpaceTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.WhiteSpace;
                }
                // A rule with no local value and no parent reports Inherit, not a concrete mode.
                return (ddWhiteSpaceTypes)ddWhiteSpaceTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.White_space, (int)value);
            }
        }

        /// <summary>
        /// Wrap mode property (word-wrap, word-break, overflow-wrap), <see cref="ddWrapModeTypes"/>.
        /// </summary>
        public ddWrapModeTypes WrapMode
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_wrap_mode];
                if (oMod != null)
                {
                    return (ddWrapModeTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.WrapMode;
                }
                return (ddWrapModeTypes)ddWrapModeTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Text_wrap_mode, (int)value);
            }
        }

        /// <summary>
        /// Enable kinsoku property, <see cref="ddKinsokuTypes"/>.
        /// </summary>
        public ddKinsokuTypes Kinsoku
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_enable_kinsoku];
                if (oMod != null)
                {
                    return (ddKinsokuTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.Kinsoku;
                }
                // Kinsoku falls back to Auto, not Inherit, when nothing in the chain sets it.
                return (ddKinsokuTypes)ddKinsokuTypes.Auto;
            }
            set
            {
                AddModifier(eCSSProperty.Text_enable_kinsoku, (int)value);
            }
        }

        /// <summary>
        /// Vertical align mode property, <see cref="ddVerticalAlignTypes"/>.
        /// </summary>
        public ddVerticalAlignTypes VerticalAlign
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Vertical_align];
                if (oMod != null)
                {
                    return (ddVerticalAlignTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.VerticalAlign;
                }
                return (ddVerticalAlignTypes)ddVerticalAlignTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Vertical_align, (int)value);
            }
        }

        /// <summary>
        /// Text Decoration mode property, <see cref="ddTextDecorationTypes"/>.
        /// </summary>
        public ddTextDecorationTypes TextDecoration
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_decoration];
                if (oMod != null)
                {
                    return (ddTextDecorationTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextDecoration;
                }
                return (ddTextDecorationTypes)ddTextDecorationTypes.Inherit;
            }
            set
            {
                // Underline and line-through become System.Drawing.FontStyle flags in
                // rebuildFontObject, so changing the decoration must invalidate the cached Font;
                // the alignment and justification setters do not do this.
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Text_decoration, (int)value);
            }
        }

        /// <summary>
        /// Text alignment property, <see cref="ddTextAlignTypes"/>.
        /// </summary>
        public ddTextAlignTypes TextAlign
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_align];
                if (oMod != null)
                {
                    return (ddTextAlignTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextAlign;
                }
                return (ddTextAlignTypes)ddTextAlignTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Text_align, (int)value);
            }
        }

        /// <summary>
        /// Text justification property, <see cref="ddTextJustifyTypes"/>.
        /// </summary>
        public ddTextJustifyTypes TextJustify
        {
            get
            {
                ModifierData oMod = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_justify];
                if (oMod != null)
                {
                    return (ddTextJustifyTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextJustify;
                }
                // Justification falls back to Auto when no rule in the chain sets it.
                return (ddTextJustifyTypes)ddTextJustifyTypes.Auto;
            }
            set
            {
                AddModifier(eCSSProperty.Text_justify, (int)value);
            }
        }

        /// <summary>
        /// Get/Set the foreground color of the style
        /// </summary>
        public Color ForeColor
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Color];
                if (oMod != null)
                {
                    return oMod.m_color;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.ForeColor;
                }
                // Black is the foreground color when nothing in the chain sets one.
                return Color.Black;
            }
            set
            {
                // Color.Empty removes the local color from the slot table and, if it exists, from
                // the declaration, so the getter inherits again; no string form is computed in
                // this case.
                if (Color.Empty == value)
                {
                    m_modifiersTable[(int)eCSSProperty.Color] = null;
                    ResetCachedData();
                    if (m_declaration != null)
                    {
                        m_declaration.Remove((int)eCSSProperty.Color);
                    }
                }
                else
                {
                    string sValue;
                    // Color equality also compares the name and known-color state, so only the
                    // HotTrack system color itself matches here, not some other color with the
                    // same ARGB value. It is written as the keyword "Hottrack".
                    if (value == SystemColors.HotTrack)
                    {
                        sValue = "Hottrack";
                    }
                    else
                    {
                        // Named colors come back as their name and other colors as "#RRGGBB". For
                        // example, Color.FromArgb(255, 0, 0) gives "#FF0000", and the alpha
                        // channel is not part of the string.
                        sValue = ColorTranslator.ToHtml(value);
                    }
                    AddModifier(eCSSProperty.Color, value, sValue);
                }
            }
        }

        /// <summary>
        /// Obtain sOr set the font weight modifier for the style
        /// </summary>
        public ddFontWeightTypes FontWeight
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Font_weight];
                if (oMod != null)
                {
                    return (ddFontWeightTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontWeight;
                }
                return ddFontWeightTypes.Inherit;
            }
            set
            {
                // The weight decides the Bold flag in rebuildFontObject, so the cached Font has to
                // be rebuilt.
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Font_weight, (int)value);
            }
        }

        /// <summary>
        /// Obtain or set the font style property for the style
        /// </summary>
        public ddFontStyleTypes FontStyle
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Font_style];
                if (oMod != null)
                {
                    return (ddFontStyleTypes)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontStyle;
                }
                return ddFontStyleTypes.Inherit;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Font_style, (int)value);
            }
        }

        /// <summary>
        /// Obtain or set the font size for the current style
        /// </summary>
        public float FontSize
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Font_size];
                if (oMod != null)
                {
                    return oMod.m_float;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontSize;
                }
                // The default size string is parsed with the invariant culture, so a decimal point
                // in it reads the same under any current culture.
                return float.Parse(CSSResources.Default_FontSize, CultureInfo.InvariantCulture);
            }
            set
            {
                m_isFontDirty = true;
                // The new size keeps the unit FontUnit reports now, which may be inherited from
                // the parent. That unit is read before the slot is overwritten.
                AddModifier(eCSSProperty.Font_size, value, StyleHelper.GetCssUnit(FontUnit));
            }
        }

        public GraphicsUnit FontUnit
        {
            get
            {
                // FontUnit has no slot of its own. It reads the unit stored beside the size in the
                // Font_size slot, so size and unit are inherited together.
                var modifier = m_modifiersTable[(int)eCSSProperty.Font_size];

                if (modifier != null)
                    return StyleHelper.GetGraphicsUnit(modifier.m_unit);

                if (m_parentStyle != null)
                    return m_parentStyle.FontUnit;

                return GraphicsUnit.Point;
            }
            set
            {
                m_isFontDirty = true;
                // FontSize is read, possibly from the parent, before the write, so changing only
                // the unit creates a local size entry. For example, with a parent size of 10
                // points, setting Pixel stores 10 with the pixel unit, which now means 10 pixels.
                AddModifier(eCSSProperty.Font_size, FontSize, StyleHelper.GetCssUnit(value));
            }
        }

        /// <summary>
        /// Obtain or set the font family property for the style
        /// </summary>
        public string FontFamily
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Font_family];
                if (oMod != null)
                {
                    return oMod.m_string;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontFamily;
                }
                // An empty family makes rebuildFontObject use the generic sans-serif family.
                return string.Empty;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Font_family, value);
            }
        }

        /// <summary>
        /// Obtain or set the character set used from the font
        /// </summary>
        public string DdCharset
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Ddo_char_set];
                if (oMod != null)
                {
                    return oMod.m_string;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.DdCharset;
                }
                return string.Empty;
            }
            set
            {
                m_isFontDirty = true;
                // The charset string is parsed as a byte when the Font is built, so changing it
                // also invalidates the cached Font.
                AddModifier(eCSSProperty.Ddo_char_set, value);
            }
        }

        /// <summary>
        /// Obtain or set whether or not to use vertical font for the font
        /// </summary>
        public ddVerticalFontStyles DdVerticalFont
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Ddo_font_vertical];
                if (oMod != null)
                {
                    return (ddVerticalFontStyles)oMod.m_int;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.DdVerticalFont;
                }
                return ddVerticalFontStyles.Inherit;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Ddo_font_vertical, (int)value);
            }
        }

        #endregion

        #region General Properties

        /// <summary>
        /// Obtain reference to the declaration that represents this style
        /// </summary>
        public CSSDeclaration Declaration
        {
            // This is null until CSSText is read or assigned for the first time, so a fresh proxy
            // returns null here.
            get { return m_declaration; }
        }

        /// <summary>
        /// Obtain or set the current class name that this style sheet represents
        /// </summary>
        public string ClassName
        {
            get
            {
                // The class name is not stored locally. It is the parent rule's name, and a proxy
                // with no parent reports "Normal".
                if (m_parentStyle != null)
                {
                    return m_parentStyle.ClassName;
                }
                return "Normal";
            }
            set
            {
                // Both branches dereference m_parentStyleSheet, so a style sheet must be set
                // through SetStyleSheet or ParentStyleSheet before a class name is assigned. An
                // empty name or an unknown class chains to the "Normal" rule, and the parent is
                // null if the sheet has no rule by that name either.
                if (string.Empty == value)
                {
                    m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");
                }
                else
                {
                    m_parentStyle = m_parentStyleSheet.GetRuleByClassName(value);
                    if (m_parentStyle == null)
                    {
                        m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");
                    }
                }
                ResetCachedData();
                // A new parent changes the inherited font inputs, so the Font is rebuilt on the
                // next access.
                m_isFontDirty = true;
            }
        }

        /// <summary>
        /// Obtain or set background color for the style
        /// </summary>
        public Color BackColor
        {
            get
            {
                ModifierData oMod = m_modifiersTable[(int)eCSSProperty.Background_color];
                if (oMod != null)
                {
                    return oMod.m_color;
                }
                if (m_parentStyle != null)
                {
                    return m_parentStyle.BackColor;
                }
                // Transparent is the background when nothing in the chain sets one.
                return Color.Transparent;
            }
            set
            {
                // Both Empty and Transparent clear the local value rather than storing it, so the
                // getter then inherits. For example, setting Transparent on a rule whose parent is
                // red makes BackColor return red.
                if (Color.Empty == value || Color.Transparent == value)
                {
                    if (m_declaration != null)
                    {
                        m_declaration.Remove((int)eCSSProperty.Background_color);
                    }
                    m_modifiersTable[(int)eCSSProperty.Background_color] = null;
                    ResetCachedData();
                    return;
                }

                string sValue;
                if (value == SystemColors.HotTrack)
                {
                    sValue = "Hottrack";
                }
                else
                {
                    sValue = ColorTranslator.ToHtml(value);
                }
                AddModifier(eCSSProperty.Background_color, value, sValue);
            }
        }

        /// <summary>
        /// Returns the reference of the IStyleSheetRule that contains prototype for this style
        /// </summary>
        public IStyleSheetRule ParentStyleSheetRule
        {
            get
            {
                return m_parentStyle;
            }
            // Like ClassName, this marks the font dirty, so the next read rebuilds it from the new
            // parent's inherited values.
            set
            {
                m_parentStyle = value;
                m_isFontDirty = true;
                ResetCachedData();
            }
        }

        /// <summary>
        /// Obtains/Set the CSS text the style and its properties represent
        /// </summary>
        public string CSSText
        {
            get
            {
                // The cache is cleared by every AddModifier call, by the color-clearing paths and
                // by changes of parent, class or style sheet, so a non-null value was built from
                // the current slot contents.
                if (_cachedCssValue != null)
                {
                    return _cachedCssValue;
                }

                // The declaration is created on the first serialization and kept afterwards, so
                // Declaration is non-null from then on.
                if (m_declaration == null)
                {
                    m_declaration = new CSSDeclaration();
                    m_declaration.Reset();
                }

                // Every one of the 171 slots is visited, and values are appended in eCSSProperty
                // index order rather than in the order they were set or parsed.
                int iMax = m_modifiersTable.Count;
                for (int iIndex = 0; iIndex < iMax; iIndex++)
                {
                    eCSSProperty eProp = (eCSSProperty)iIndex;
                    ModifierData oData = (ModifierData)m_modifiersTable[iIndex];
                    if (null != oData)
                    {
                        switch (eProp)
                        {
                            case eCSSProperty.Background_color:
                                {
                                    // The stored string is passed along with the Color, so a
                                    // spelling such as "Hottrack" or "Transparent" stays with the
                                    // value.
                                    m_declaration.AppendValue(eProp, new CSSValue(eCSSUnit.Color_Hex, oData.m_color, oData.m_string));
                                    break;
                                }
                            case eCSSProperty.Font_family:
                                {
                                    m_declaration.AppendValue(eProp, new CSSValue(oData.m_string, eCSSUnit.String));
                                    break;
                                }
                            case eCSSProperty.Font_size:
                                {
                                    // Size and unit come from the same slot, for example 12 with a
                                    // point unit.
                                    m_declaration.AppendValue(eProp, new CSSValue(oData.m_float, oData.m_unit));
                                    break;
                                }
                            case eCSSProperty.Font_style:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontStyle((ddFontStyleTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Font_weight:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontWeight((ddFontWeightTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Ddo_font_vertical:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontVertical((ddVerticalFontStyles)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Color:
                                {
                                    m_declaration.AppendValue(eProp, new CSSValue(eCSSUnit.Color_Hex, oData.m_color, oData.m_string));
                                    break;
                                }
                            case eCSSProperty.Text_align:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextAlign((ddTextAlignTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Text_justify:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextJustify((ddTextJustifyTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Text_decoration:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextDecoration((ddTextDecorationTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Vertical_align:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromVerticalAlign((ddVerticalAlignTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.White_space:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromWhiteSpace((ddWhiteSpaceTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Ddo_char_set:
                                {
                                    m_declaration.AppendValue(eProp, new CSSValue(oData.m_string, eCSSUnit.String));
                                    break;
                                }
                            case eCSSProperty.Text_shrink_to_fit:
                                {
                                    // Shrink-to-fit and kinsoku have no StyleHelper conversion;
                                    // their int is written as a raw Enumerated value, and the
                                    // setter reads it back with GetIntValue.
                                    m_declaration.AppendValue(eProp, new CSSValue(oData.m_int, eCSSUnit.Enumerated));
                                    break;
                                }
                            case eCSSProperty.Text_wrap_mode:
                                {
                                    m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromWrapMode((ddWrapModeTypes)oData.m_int));
                                    break;
                                }
                            case eCSSProperty.Text_enable_kinsoku:
                                {
                                    m_declaration.AppendValue(eProp, new CSSValue(oData.m_int, eCSSUnit.Enumerated));
                                    break;
                                }
                        }
                    }
                }
                // The assignment inside the return caches the text until the next reset.
                return (_cachedCssValue = m_declaration.ToString());
            }
            set
            {
                // Parsing replaces all local state, so every font input may change.
                m_isFontDirty = true;
                if (m_declaration == null)
                {
                    m_declaration = new CSSDeclaration();
                }
                ResetCachedData();
                m_declaration.Reset();

                // Every local value is dropped first, so properties missing from the new text fall
                // back to the parent instead of keeping earlier values. For example, assigning
                // "color: red" after "font-weight: bold" leaves FontWeight inherited.
                for (int iIndex = 0; iIndex < m_modifiersTable.Count; iIndex++)
                    m_modifiersTable[iIndex] = null;

                CSSParser p = new CSSParser();
                // Parsed entries go into m_declaration, which was just reset, so Declaration
                // reflects only this text.
                p.ParseDeclarationBlock(value, m_declaration);
                ArrayList oAl = m_declaration.m_alOrder;

                int iMax = oAl.Count;
                for (int iIndex = 0; iIndex < iMax; iIndex++)
                {
                    // Each entry in m_alOrder is a property id. Ids without a case below stay in
                    // the declaration but fill no slot, so no getter reports them.
                    eCSSProperty eProp = (eCSSProperty)oAl[iIndex];
                    switch (eProp)
                    {
                        case eCSSProperty.Background_color:
                            {
                                CSSValue oValueColor = m_declaration.GetValue(eProp);
                                Color oColor;

                                oColor = StyleHelper.BackColorFromCSSValue(oValueColor);
                                // A transparent background is stored with the literal
                                // "Transparent" instead of the parsed text, and the next CSSText
                                // read writes that spelling.
                                AddModifier(eProp, oColor,
                                    oColor == Color.Transparent ? "Transparent" : oValueColor.GetStringValue());
                                break;
                            }
                        case eCSSProperty.Font_family:
                            {
                                AddModifier(eProp, StyleHelper.FontFamilyFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Font_size:
                            {
                                // Both the size conversion and the unit conversion receive the
                                // parent rule as well as the parsed value.
                                AddModifier(eProp, StyleHelper.FontSizeFromCSSValue(
                                    m_declaration.GetValue(eProp), m_parentStyle),
                                    StyleHelper.FontUnitFromCSSValue(
                                    m_declaration.GetValue(eProp), m_parentStyle));
                                break;
                            }
                        case eCSSProperty.Font_style:
                            {
                                AddModifier(eProp, (int)StyleHelper.FontStyleFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Font_weight:
                            {
                                AddModifier(eProp, (int)StyleHelper.FontWeightFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Ddo_font_vertical:
                            {
                                AddModifier(eProp, (int)StyleHelper.FontVerticalFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Color:
                            {
                                CSSValue oValue = m_declaration.GetValue(eProp);
                                // The converted Color and the original text are stored together,
                                // as in the ForeColor setter.
                                AddModifier(eProp, StyleHelper.ForeColorFromCSSValue(oValue), oValue.GetStringValue());
                                break;
                            }
                        case eCSSProperty.Text_align:
                            {
                                AddModifier(eProp, (int)StyleHelper.TextAlignFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Text_justify:
                            {
                                AddModifier(eProp, (int)StyleHelper.TextJustifyFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Text_decoration:
                            {
                                AddModifier(eProp, (int)StyleHelper.TextDecorationFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Vertical_align:
                            {
                                AddModifier(eProp, (int)StyleHelper.VerticalAlignFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.White_space:
                            {
                                AddModifier(eProp, (int)StyleHelper.WhiteSpaceFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Ddo_char_set:
                            {
                                // An empty charset string goes through the string overload and
                                // leaves the slot null, so the charset is inherited.
                                AddModifier(eProp, m_declaration.GetValue(eProp).GetStringValue());
                                break;
                            }
                        case eCSSProperty.Text_shrink_to_fit:
                            {
                                AddModifier(eProp, m_declaration.GetValue(eProp).GetIntValue());
                                break;
                            }
                        case eCSSProperty.Text_wrap_mode:
                            {
                                AddModifier(eProp, (int)StyleHelper.WrapModeFromCSSValue(
                                    m_declaration.GetValue(eProp)));
                                break;
                            }
                        case eCSSProperty.Text_enable_kinsoku:
                            {
                                AddModifier(eProp, m_declaration.GetValue(eProp).GetIntValue());
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent style sheet of this style
        /// </summary>
        public StyleSheet ParentStyleSheet
        {
            get
            {
                return m_parentStyleSheet;
            }
            set
            {
                // Only the sheet reference changes. Unlike SetStyleSheet, this keeps the current
                // parent rule and does not mark the Font dirty.
                m_parentStyleSheet = value;
                ResetCachedData();
            }
        }

        #endregion

        #endregion

        #region Private Methods

        private void rebuildFontObject()
        {
            // Every input is read through the public getters, so any value missing locally comes
            // from the parent chain or from the defaults.
            string sFamily = FontFamily;
            float fSize;
            FontStyle style = System.Drawing.FontStyle.Regular;

            // Obtain font size without throwing an exception
            try
            {
                // Any exception while resolving the size, including one raised up the parent
                // chain, is replaced by the default size.
                fSize = FontSize;
            }
            catch (Exception) // ignore invalid fonts
            {
                fSize = float.Parse(CSSResources.Default_FontSize, CultureInfo.InvariantCulture);
            }

            // Ignore exceptions with invalid font styles
            ddFontStyleTypes style1 = FontStyle;
            ddTextDecorationTypes eDecor = TextDecoration;

            // Only Italic sets the italic flag; every other style value stays regular.
            if (ddFontStyleTypes.Italic == style1) // Italic modifier check
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            // Decoration is a flag set, so both tests can pass. Underline together with
            // Linethrough gives a font that is both underlined and struck out.
            if ((ddTextDecorationTypes.Linethrough & eDecor) != 0) // Strike-Out check
            {
                style |= System.Drawing.FontStyle.Strikeout;
            }
            if ((ddTextDecorationTypes.Underline & eDecor) != 0) // Underline check
            {
                style |= System.Drawing.FontStyle.Underline;
            }
            ddFontWeightTypes eFontWeight = FontWeight;
            // Bold and Bolder turn bold, and Normal and Lighter stay regular. Any other value is
            // compared as a number, so 700 or 900 turns bold while 600 does not.
            switch (eFontWeight)
            {
                case ddFontWeightTypes.Bold: // Bold check
                case ddFontWeightTypes.Bolder:
                    {
                        style |= System.Drawing.FontStyle.Bold;
                        break;
                    }
                case ddFontWeightTypes.Normal:
                case ddFontWeightTypes.Lighter:
                    {
                        break;
                    }
                default:
                    {
                        // Following CSS Specs: Font weight >= 700 are bold-faced
                        if ((int)eFontWeight >= 700)
                        {
                            style |= System.Drawing.FontStyle.Bold;
                        }
                        break;
                    }
            }
            // Avoids the exception "Cannot find font 'this' on your system."
            byte byteCharSet;
            // DdCharset is read as a decimal byte: "128" gives charset 128, while "", text, or a
            // number above 255 fails TryParse and gives 1.
            if (!System.Byte.TryParse(DdCharset, out byteCharSet))
            {
                //'1' is the default charset
                byteCharSet = 1;
            }

            // The font is rebuilt from the current properties
            m_isFontDirty = false;

            // css2: [[<family-name> | <generic-family>],]* [<family-name> | <generic-family>]
            // css3: [ <family-name> | <generic-family> ] [, <family-name> | <generic-family> ]*
            var aFamilies = sFamily.Split(',');
            // Only the first family of a CSS list is used. For example, "'My Font', serif" becomes
            // "My Font" once the quotes and spaces are trimmed.
            if (aFamilies.Length > 0)
            {
                sFamily = aFamilies[0];
            }
            sFamily = sFamily.Trim('\'', '"', ' ');
            if (string.IsNullOrEmpty(sFamily))
            {
                // An empty or whitespace-only family uses the name of the generic sans-serif
                // family.
                sFamily = System.Drawing.FontFamily.GenericSansSerif.Name;
            }
            try
            {
                // FontUnit supplies the unit, which may also be inherited. The dirty flag is
                // already cleared, so after a successful fallback no rebuild happens until a font
                // property changes.
                m_font = new Font(sFamily, fSize, style, FontUnit, byteCharSet);
            }
            catch (Exception)
            {
                try
                {
                    // The fallback uses the default family with charset 1 and keeps the size,
                    // style and unit. If this also throws, m_font stays null and the Font getter
                    // tries again on each read.
                    m_font = new Font(CSSResources.Default_FontFamily, fSize, style, FontUnit, 1);
                }
                catch (Exception)
                {
                    m_font = null;
                }
            }
        }

        #endregion
    }
}
