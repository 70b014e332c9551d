/*
 * Represents a style rule whose properties live in a table indexed by eCSSProperty, where a null
 * slot means the rule inherits from its parent rule or from a fixed default. Setters write entries
 * through the AddModifier overloads, which clear the cached CSS text, and font-related setters
 * also mark the cached Font as dirty so the next read rebuilds it. CSSText turns the table into a
 * CSSDeclaration string and caches it. Assigning CSSText parses a declaration block and rebuilds
 * the table from it. A parent style sheet must be attached first, because ClassName and
 * SetStyleSheet look rules up in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.AR.CSS;
using GrapeCity.QuaveRen.Rendering.Tools;
using MivoVia;
using System.Globalization;
using System.Drawing;
using Document = GrapeCity.QuaveRen.Document;

namespace MivoVia
{
    internal class StyleSheetRuleProxy : IStyleSheetRule
    {
        /// <summary>
        /// One slot per property below LAST_CSS_PROPERTY, addressed by casting the enum to int. A
        /// null slot means the property is not set on this rule, so the property getters ask the
        /// parent rule instead.
        /// </summary>
        private readonly List<ModifierData> m_modifiersTable;
        /// <summary>
        /// Rule that supplies inherited values. When it is null, each getter returns its own
        /// hard-coded default.
        /// </summary>
        private IStyleSheetRule m_parentStyle;
        private StyleSheet m_parentStyleSheet;

        /// <summary>
        /// Created lazily by CSSText. The color setters remove entries from it directly, because
        /// the CSSText getter appends into an existing declaration rather than resetting it.
        /// </summary>
        private CSSDeclaration m_declaration;

        /// <summary>
        /// Cached font built from the resolved font properties. It is valid only while
        /// m_isFontDirty is false.
        /// </summary>
        private Document.Drawing.Font m_font;
        private bool m_isFontDirty = true;
        private Document.Drawing.GraphicsUnit _fontUnit = Document.Drawing.GraphicsUnit.Point;

        /// <summary>
        /// Null means the CSS text must be regenerated. Every table change and every parent change
        /// resets it.
        /// </summary>
        private string _cachedCssValue;

        public StyleSheetRuleProxy()
        {
            // The list is filled from an array of nulls so that Count already equals the number of
            // properties. Indexed assignment then works for every property; a list that was only
            // given a capacity would throw on the first assignment.
            m_modifiersTable = new List<ModifierData>(new ModifierData[(int)eCSSProperty.LAST_CSS_PROPERTY]);
            ResetCachedData();
        }

        private void ResetCachedData()
        {
            _cachedCssValue = null;
        }

        /// <summary>
        /// Re-resolves the parent by the current class name in the new sheet, or by "Normal" when
        /// no parent is set yet. A null sheet throws here, before any field except
        /// m_parentStyleSheet changes.
        /// </summary>
        public void SetStyleSheet(StyleSheet parentStyleSheet)
        {
            m_parentStyleSheet = parentStyleSheet;
            m_parentStyle = parentStyleSheet.GetRuleByClassName(ClassName);
            m_isFontDirty = true;
            ResetCachedData();
        }

        /// <summary>
        /// Keeps both the Color and its text form so CSSText can write back the exact text, such as
        /// "Hottrack". Like the other overloads, it replaces any earlier entry for the property, so
        /// each property holds at most one value.
        /// </summary>
        private void AddModifier(eCSSProperty eProp, Color oColor, string sColor)
        {
            ModifierData oData = new ModifierData();
            oData.m_color = oColor;
            oData.m_string = sColor;
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// Used for enum-valued properties, whose value is stored as its int and cast back by the
        /// getters.
        /// </summary>
        private void AddModifier(eCSSProperty eProp, int iVal)
        {
            ModifierData oData = new ModifierData();
            oData.m_int = iVal;
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// Used only for font size, which needs both the number and its CSS unit.
        /// </summary>
        private void AddModifier(eCSSProperty eProp, float fVal, eCSSUnit cssUnit)
        {
            ModifierData oData = new ModifierData();
            oData.m_float = fVal;
            oData.m_unit = cssUnit;

            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        /// <summary>
        /// A null or empty string clears the slot instead of storing an entry. For example,
        /// FontFamily = "" makes the getter return the parent's family again.
        /// </summary>
        private void AddModifier(eCSSProperty eProp, string sVal)
        {
            ModifierData oData = null;
            if (!string.IsNullOrEmpty(sVal))
                oData = new ModifierData(sVal);
            m_modifiersTable[(int)eProp] = oData;
            ResetCachedData();
        }

        public Document.Drawing.Font Font
        {
            get
            {
                // Rebuilt on demand, so several font-related setters in a row cost a single
                // rebuild.
                if (m_isFontDirty || m_font == null)
                {
                    RebuildFontObject();
                }
                return m_font;
            }
            set
            {
                // Only units that can be converted to a CSS unit are accepted. Display, Document
                // and World are rejected before any state changes.
                if
                (
                    value.Unit == Document.Drawing.GraphicsUnit.Display ||
                    value.Unit == Document.Drawing.GraphicsUnit.Document || value.Unit == Document.Drawing.GraphicsUnit.World
                )
                    throw new NotSupportedException(string.Format(Resources.CSSException_InvalidFontUnits, value.Unit));

                // Brings m_font up to date with the current properties before it is handed to
                // StyleHelper.SetFontDelta together with the new font.
                if (m_font == null || m_isFontDirty)
                {
                    RebuildFontObject();
                }
                _fontUnit = value.Unit;

                StyleHelper.SetFontDelta(this, m_font, value);
            }
        }

        public ddShrinkToFitTypes ShrinkToFit
        {
            get
            {
                // Every property getter resolves in three steps: this rule's entry, then the
                // parent rule's value, then a fixed default. The default differs per property, for
                // example None here, Auto for Kinsoku and TextJustify, and Inherit for most
                // others.
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_shrink_to_fit];
                if (oData != null)
                    return (ddShrinkToFitTypes)oData.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.ShrinkToFit;
                return ddShrinkToFitTypes.None;
            }
            set
            {
                AddModifier(eCSSProperty.Text_shrink_to_fit, (int)value);
            }
        }

        public ddWhiteSpaceTypes WhiteSpace
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.White_space];
                if (oData != null)
                    return (ddWhiteSpaceTypes)oData.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.WhiteSpace;
                return ddWhiteSpaceTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.White_space, (int)value);
            }
        }

        public ddWrapModeTypes WrapMode
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_wrap_mode];
                if (oData != null)
                    return (ddWrapModeTypes)oData.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.WrapMode;
                return ddWrapModeTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Text_wrap_mode, (int)value);
            }
        }

        public ddKinsokuTypes Kinsoku
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_enable_kinsoku];
                if (oData != null)
                    return (ddKinsokuTypes)oData.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.Kinsoku;
                return ddKinsokuTypes.Auto;
            }
            set
            {
                AddModifier(eCSSProperty.Text_enable_kinsoku, (int)value);
            }
        }

        public ddVerticalAlignTypes VerticalAlign
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Vertical_align];
                if (oData != null)
                    return (ddVerticalAlignTypes)oData.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.VerticalAlign;
                return ddVerticalAlignTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Vertical_align, (int)value);
            }
        }

        public ddTextDecorationTypes TextDecoration
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_decoration];
                if (oData != null)
                    return (ddTextDecorationTypes)oData.m_int;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextDecoration;
                }
                return ddTextDecorationTypes.Inherit;
            }
            set
            {
                // The decoration feeds the Underline and Strikeout font flags in
                // RebuildFontObject, so the cached font must be rebuilt.
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Text_decoration, (int)value);
            }
        }

        //DDText stuff.
        public ddTextAlignTypes TextAlign
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_align];
                if (oData != null)
                    return (ddTextAlignTypes)oData.m_int;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextAlign;
                }
                return ddTextAlignTypes.Inherit;
            }
            set
            {
                AddModifier(eCSSProperty.Text_align, (int)value);
            }
        }

        public ddTextJustifyTypes TextJustify
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Text_justify];
                if (oData != null)
                    return (ddTextJustifyTypes)oData.m_int;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.TextJustify;
                }
                return ddTextJustifyTypes.Auto;
            }
            set
            {
                AddModifier(eCSSProperty.Text_justify, (int)value);
            }
        }

        //End DDText stuff.

        public Color ForeColor
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Color];
                if (oData != null)
                    return oData.m_color;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.ForeColor;
                }
                return System.Drawing.Color.Black;
            }
            set
            {
                // Color.Empty unsets the color so it is inherited again. The entry must also be
                // removed from the declaration, or the next CSSText would still contain the old
                // value.
                if (Color.Empty == value)
                {
                    m_modifiersTable[(int)eCSSProperty.Color] = null;
                    if (m_declaration != null)
                    {
                        m_declaration.Remove((int)eCSSProperty.Color);
                    }
                    ResetCachedData();
                }
                else
                {
                    string sValue = "";
                    // System.Drawing.Color equality also compares the known-color identity, so
                    // only the HotTrack system color itself matches here, not another color with
                    // the same ARGB value. It is stored as the text "Hottrack"; all other colors
                    // use their ToHtml string.
                    if (value == SystemColors.HotTrack)
                    {
                        sValue = "Hottrack";
                    }
                    if (sValue != "Hottrack")
                        sValue = value.ToHtml();

                    AddModifier(eCSSProperty.Color, value, sValue);
                }
            }
        }

        public ddFontWeightTypes FontWeight
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Font_weight];
                if (oData != null)
                    return (ddFontWeightTypes)oData.m_int;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontWeight;
                }
                return ddFontWeightTypes.Inherit;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Font_weight, (int)value);
            }
        }

        public ddFontStyleTypes FontStyle
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Font_style];
                if (oData != null)
                    return (ddFontStyleTypes)oData.m_int;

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

        public float FontSize
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Font_size];
                if (oData != null)
                    return oData.m_float;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontSize;
                }
                // The default is parsed with the invariant culture so that a "." decimal separator
                // in the resource string parses the same under any current culture.
                return float.Parse(CSSResources.Default_FontSize, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                m_isFontDirty = true;
                // The size keeps the effective unit, which may come from the parent. For example,
                // if the parent's FontUnit is Pixel and 10 is assigned, the entry stores 10 with
                // the CSS unit that matches Pixel.
                AddModifier(eCSSProperty.Font_size, value, StyleHelper.GetCssUnit(this.FontUnit));
            }
        }

        public Document.Drawing.GraphicsUnit FontUnit
        {
            get
            {
                // Font size and unit share one slot, so the unit is set locally only when a size
                // entry exists here.
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Font_size];
                if (oData != null)
                    return StyleHelper.GetGraphicsUnit(oData.m_unit);

                if (null != m_parentStyle)
                    return m_parentStyle.FontUnit;
                return Document.Drawing.GraphicsUnit.Point;
            }
            set
            {
                m_isFontDirty = true;
                // Stores the current effective size again under the new unit, without converting
                // the number. For example, 12 in points becomes 12 in the new unit.
                AddModifier(eCSSProperty.Font_size, this.FontSize, StyleHelper.GetCssUnit(value));
            }
        }

        public string FontFamily
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Font_family];
                if (oData != null)
                    return oData.m_string;

                if (m_parentStyle != null)
                {
                    return m_parentStyle.FontFamily;
                }
                return string.Empty;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Font_family, value);
            }
        }

        public string DdCharset
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Ddo_char_set];
                if (oData != null)
                    return oData.m_string;

                // Kept as a string; RebuildFontObject parses it into a byte charset.
                return (m_parentStyle == null) ? string.Empty : m_parentStyle.DdCharset;
            }
            set
            {
                m_isFontDirty = true;
                AddModifier(eCSSProperty.Ddo_char_set, value);
            }
        }

        public ddVerticalFontStyles DdVerticalFont
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Ddo_font_vertical];
                if (oData != null)
                    return (ddVerticalFontStyles)oData.m_int;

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

        public CSSDeclaration Declaration
        {
            get
            {
                return m_declaration;
            }
        }

        public string ClassName
        {
            get
            {
                // The class name is not stored on this rule; it is read from the parent rule, and
                // is "Normal" when there is none.
                return (!object.ReferenceEquals(m_parentStyle, null)) ? m_parentStyle.ClassName : "Normal";
            }

            set
            {
                // Requires an attached style sheet. An empty name selects the "Normal" rule, and
                // an unknown name also falls back to "Normal" when the lookup returns null.
                if (string.Empty == value)
                {
                    m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");
                }
                else
                {
                    m_parentStyle = m_parentStyleSheet.GetRuleByClassName(value);
                    if (null == m_parentStyle)
                    {
                        m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");
                    }
                }
                ResetCachedData();
                m_isFontDirty = true;
            }
        }

        public Color BackColor
        {
            get
            {
                ModifierData oData = (ModifierData)m_modifiersTable[(int)eCSSProperty.Background_color];
                if (oData != null)
                    return oData.m_color;

                if (null != m_parentStyle)
                {
                    return m_parentStyle.BackColor;
                }
                return Color.Transparent;
            }
            set
            {
                // Transparent is treated like Empty and clears the entry. With a parent present,
                // the getter then returns the parent's back color rather than Transparent.
                if (Color.Empty == value || Color.Transparent == value)
                {
                    if (m_declaration != null)
                    {
                        m_declaration.Remove((int)eCSSProperty.Background_color);
                    }
                    m_modifiersTable[(int)eCSSProperty.Background_color] = null;
                    ResetCachedData();
                }
                else
                {
                    string sValue = "";
                    if (value == SystemColors.HotTrack)
                    {
                        sValue = "Hottrack";
                    }
                    if (sValue != "Hottrack")
                        sValue = value.ToHtml();

                    AddModifier(eCSSProperty.Background_color, value, sValue);
                }
            }
        }

        public IStyleSheetRule ParentStyleSheetRule
        {
            get
            {
                return m_parentStyle;
            }
            set
            {
                // Changing the parent can change every inherited value, so both the font and the
                // CSS text caches are invalidated.
                m_parentStyle = value;
                m_isFontDirty = true;
                ResetCachedData();
            }
        }

        public string CSSText
        {
            get
            {
                // Returns the cached text until a change clears it.
                if (_cachedCssValue != null) return _cachedCssValue;

                // A new declaration is reset once. An existing one, for example from an earlier
                // parse, is reused with its current contents.
                if (m_declaration == null)
                {
                    m_declaration = new CSSDeclaration();
                    m_declaration.Reset();
                }

                // The table is walked in eCSSProperty order. Only slots that hold an entry are
                // written, so inherited values never appear in the output.
                for (int i = 0; i < m_modifiersTable.Count; i++)
                {
                    eCSSProperty eProp = (eCSSProperty)i;
                    ModifierData oData = (ModifierData)m_modifiersTable[i];

                    if (oData != null)
                    {
                        switch (eProp)
                        {
                            case eCSSProperty.Background_color:
                                // Colors are written as hex-color values that carry both the Color
                                // and its stored text.
                                m_declaration.AppendValue(eProp, new CSSValue(eCSSUnit.Color_Hex, oData.m_color, oData.m_string));
                                break;

                            case eCSSProperty.Font_family:
                                m_declaration.AppendValue(eProp, new CSSValue(oData.m_string, eCSSUnit.String));
                                break;

                            case eCSSProperty.Font_size:
                                m_declaration.AppendValue(eProp, new CSSValue(oData.m_float, oData.m_unit));
                                break;

                            case eCSSProperty.Font_style:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontStyle((ddFontStyleTypes)oData.m_int));
                                break;

                            case eCSSProperty.Font_weight:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontWeight((ddFontWeightTypes)oData.m_int));
                                break;

                            case eCSSProperty.Ddo_font_vertical:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromFontVertical((ddVerticalFontStyles)oData.m_int));
                                break;

                            case eCSSProperty.Color:
                                m_declaration.AppendValue(eProp, new CSSValue(eCSSUnit.Color_Hex, oData.m_color, oData.m_string));
                                break;

                            case eCSSProperty.Text_align:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextAlign((ddTextAlignTypes)oData.m_int));
                                break;

                            case eCSSProperty.Text_justify:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextJustify((ddTextJustifyTypes)oData.m_int));
                                break;

                            case eCSSProperty.Text_decoration:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromTextDecoration((ddTextDecorationTypes)oData.m_int));
                                break;

                            case eCSSProperty.Vertical_align:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromVerticalAlign((ddVerticalAlignTypes)oData.m_int));
                                break;

                            case eCSSProperty.White_space:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromWhiteSpace((ddWhiteSpaceTypes)oData.m_int));
                                break;

                            case eCSSProperty.Ddo_char_set:
                                m_declaration.AppendValue(eProp, new CSSValue(oData.m_string, eCSSUnit.String));
                                break;

                            case eCSSProperty.Text_shrink_to_fit:
                                // Shrink-to-fit and kinsoku are written as raw enumerated ints;
                                // the CSSText setter reads them back with GetIntValue.
                                m_declaration.AppendValue(eProp, new CSSValue(oData.m_int, eCSSUnit.Enumerated));
                                break;

                            case eCSSProperty.Text_wrap_mode:
                                m_declaration.AppendValue(eProp, StyleHelper.CSSValueFromWrapMode((ddWrapModeTypes)oData.m_int));
                                break;

                            case eCSSProperty.Text_enable_kinsoku:
                                m_declaration.AppendValue(eProp, new CSSValue(oData.m_int, eCSSUnit.Enumerated));
                                break;
                            // No setter in this class stores other properties, so any other slot
                            // is ignored.
                            default:
                                break;
                        } //switch( prop )
                    }//if( oDat != null )
                }
                // Stores and returns the text in one step. The cache stays valid until
                // AddModifier, a color clear or a parent change resets it.
                return _cachedCssValue = m_declaration.ToString();
            }
            set
            {
                // Assigning CSSText replaces the rule's contents. The declaration and every table
                // slot are cleared before parsing, so any property missing from the new text is
                // inherited afterwards.
                m_isFontDirty = true;
                if (m_declaration == null)
                {
                    m_declaration = new CSSDeclaration();
                }
                ResetCachedData();
                m_declaration.Reset();
                for (int ii = 0; ii < m_modifiersTable.Count; ii++)
                {
                    m_modifiersTable[ii] = null;
                }

                CSSParser oParser = new CSSParser();
                oParser.ParseDeclarationBlock(value, m_declaration);
                // Holds the parsed property ids in the order they were parsed. Each one is
                // converted from its CSSValue into a table entry by the matching StyleHelper
                // method.
                ArrayList alOrder = m_declaration.m_alOrder;
                for (int i = 0; i < alOrder.Count; i++)
                {
                    eCSSProperty eProp = (eCSSProperty)alOrder[i];
                    switch (eProp)
                    {
                        case eCSSProperty.Background_color:
                            CSSValue theBackgroundValue = m_declaration.GetValue(eProp);
                            Color theColor = StyleHelper.BackColorFromCSSValue(theBackgroundValue);
                            // Unlike the BackColor setter, a parsed transparent background is
                            // stored as an entry with the text "Transparent" rather than cleared,
                            // so it survives a later CSSText read.
                            AddModifier(eProp, theColor, theColor == Color.Transparent ? "Transparent" : theBackgroundValue.GetStringValue());
                            break;
                        case eCSSProperty.Font_family:
                            AddModifier(eProp, StyleHelper.FontFamilyFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Font_size:
                            // Both size and unit are resolved with the parent rule passed in, so
                            // the parent can take part in the conversion.
                            AddModifier(eProp, StyleHelper.FontSizeFromCSSValue(m_declaration.GetValue(eProp), m_parentStyle), StyleHelper.FontUnitFromCSSValue(m_declaration.GetValue(eProp), m_parentStyle));
                            break;

                        case eCSSProperty.Font_style:
                            AddModifier(eProp, (int)StyleHelper.FontStyleFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Font_weight:
                            AddModifier(eProp, (int)StyleHelper.FontWeightFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Ddo_font_vertical:
                            AddModifier(eProp, (int)StyleHelper.FontVerticalFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Color:
                            theBackgroundValue = m_declaration.GetValue(eProp);
                            // The local declared in the background case is reused here, because
                            // all sections of a switch share one scope.
                            AddModifier(eProp, StyleHelper.ForeColorFromCSSValue(theBackgroundValue), theBackgroundValue.GetStringValue());
                            break;

                        case eCSSProperty.Text_align:
                            AddModifier(eProp, (int)StyleHelper.TextAlignFromCSSValue(m_declaration.GetValue(eProp)));
                            break;
                        case eCSSProperty.Text_justify:
                            AddModifier(eProp, (int)StyleHelper.TextJustifyFromCSSValue(m_declaration.GetValue(eProp)));
                            break;
                        case eCSSProperty.Text_decoration:
                            AddModifier(eProp, (int)StyleHelper.TextDecorationFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Vertical_align:
                            AddModifier(eProp, (int)StyleHelper.VerticalAlignFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.White_space:
                            AddModifier(eProp, (int)StyleHelper.WhiteSpaceFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Ddo_char_set:
                            // The charset text is stored as parsed, and an empty string clears the
                            // slot through the string overload.
                            AddModifier(eProp, m_declaration.GetValue(eProp).GetStringValue());
                            break;

                        case eCSSProperty.Text_shrink_to_fit:
                            AddModifier(eProp, m_declaration.GetValue(eProp).GetIntValue());
                            break;

                        case eCSSProperty.Text_wrap_mode:
                            AddModifier(eProp, (int)StyleHelper.WrapModeFromCSSValue(m_declaration.GetValue(eProp)));
                            break;

                        case eCSSProperty.Text_enable_kinsoku:
                            AddModifier(eProp, m_declaration.GetValue(eProp).GetIntValue());
                            break;
                        default:
                            break;
                    } //switch( eProp )
                } //for
                return;
            }//set
        }

        /// <summary>
        /// Unlike SetStyleSheet, this setter does not re-resolve m_parentStyle or mark the font
        /// dirty; only the CSS text cache is cleared.
        /// </summary>
        public StyleSheet ParentStyleSheet
        {
            get
            {
                return m_parentStyleSheet;
            }
            set
            {
                m_parentStyleSheet = value;
                ResetCachedData();
            }
        }

        /// <summary>
        /// Builds the font from the resolved property values, so inherited values count the same as
        /// local ones. It clears the dirty flag.
        /// </summary>
        private void RebuildFontObject()
        {
            string sFont = null;

            sFont = this.FontFamily;

            float fSize;
            try
            {
                fSize = this.FontSize;
            }
            catch (Exception)
            {
                // If a size is not set, use the default.
                fSize = float.Parse(CSSResources.Default_FontSize, System.Globalization.CultureInfo.InvariantCulture);
            }
            ddFontStyleTypes enumStyle = this.FontStyle;
            ddTextDecorationTypes enumTextDecoration = this.TextDecoration;
            Document.Drawing.FontStyle theStyle = Document.Drawing.FontStyle.Regular;
            // Only the Italic value sets the italic flag; every other font style leaves it
            // regular.
            if (enumStyle == ddFontStyleTypes.Italic)
            {
                theStyle |= Document.Drawing.FontStyle.Italic;
            }
            // Decorations are tested as bit flags. For example, LineThrough combined with
            // Underline gives Strikeout and Underline.
            if ((enumTextDecoration & ddTextDecorationTypes.LineThrough) != 0)
            {
                theStyle |= Document.Drawing.FontStyle.Strikeout;
            }
            if ((enumTextDecoration & ddTextDecorationTypes.Underline) != 0)
            {
                theStyle |= Document.Drawing.FontStyle.Underline;
            }
            ddFontWeightTypes enumWeight = this.FontWeight;
            switch (enumWeight)
            {
                case ddFontWeightTypes.Bold:
                    theStyle |= Document.Drawing.FontStyle.Bold;
                    break;
                case ddFontWeightTypes.Bolder:
                    theStyle |= Document.Drawing.FontStyle.Bold;
                    break;
                case ddFontWeightTypes.Lighter:
                    break;
                case ddFontWeightTypes.Normal:
                    break;
                default:
                    // Any other value, such as a numeric weight cast to the enum, counts as bold
                    // from 700 up. For example, 600 stays regular and 700 is bold.
                    if ((int)enumWeight >= 700)
                    {
                        theStyle |= Document.Drawing.FontStyle.Bold;
                    }
                    break;
            }
            byte bCharset;
            // A charset that is empty, not a number or above 255 falls back to 1.
            if (!byte.TryParse(DdCharset, out bCharset))
                bCharset = 1;

            // Cleared before the font is constructed; every path below assigns m_font.
            m_isFontDirty = false;

            // Only the first family of a comma list is used, with quotes and spaces trimmed. For
            // example, "'Arial Black', sans-serif" gives Arial Black.
            string[] fonts = sFont.Split(',');
            if (fonts.Length > 0)
                sFont = fonts[0];
            sFont = sFont.Trim('\'', '"', ' ');
            // An empty family name, including an unset FontFamily, falls back to a fixed family.
            if (string.IsNullOrEmpty(sFont)) sFont = "Microsoft Sans Serif";

            try
            {
                // Construction falls back in three stages: the requested family with the parsed
                // charset, then the default family with charset 1, then a fixed family at 8.25
                // with the font's default style and unit.
                m_font = new Document.Drawing.Font(sFont, fSize, theStyle, this.FontUnit, bCharset, false);
            }
            catch (Exception)
            {
                // If a font can not be constructed given the style, use the default.
                try
                {
                    m_font = new Document.Drawing.Font(CSSResources.Default_FontFamily, fSize, theStyle, this.FontUnit, 1, false);
                }
                catch (Exception)
                {
                    // If all has failed, use the reliable one.
                    m_font = new Document.Drawing.Font("Microsoft Sans Serif", 8.25f);
                }
            }
        }
    }
}
