/*
 * Holds one CSS declaration block and exposes its font, colour, alignment and text-box values as
 * typed properties, falling back to a parent rule when a value is unset. Each getter checks the
 * unit of the local value. A Null or Inherit unit defers to m_parentStyle; any other unit is
 * converted through CssValueConverter. Setters append a new value to the declaration, and the
 * font-related ones mark the cached Font dirty so the next Font access rebuilds it from the
 * resolved family, size, style, weight, decoration, charset and vertical flag. A parent can be
 * assigned directly, or named in a constructor and looked up when ParentStyleSheet is set.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GD = System.Drawing;
using DrawingFontStyle = GrapeCity.QuaveRen.Document.Drawing.FontStyle;

namespace MivoVia
{
    /// <summary>
    /// Inheritance lookups go through the IStyleSheetRule interface, so a parent can be any
    /// implementation of it and not only another StyleSheetRule.
    /// </summary>
    [TypeConverter(typeof(GCExpandableObjectConverter))]
    public class StyleSheetRule : IStyleSheetRule,IDisposable
    {
        #region Fields
        /// <summary>
        /// Parsed property values of this rule. Getters treat a value whose unit is Null or Inherit
        /// as unset, and every setter recreates the declaration if it is null.
        /// </summary>
        private CSSDeclaration m_declaration;
        /// <summary>
        /// The rule consulted when a local value is unset. It is either assigned through
        /// ParentStyleSheetRule or resolved from m_parentStyleName when ParentStyleSheet is set.
        /// </summary>
        private IStyleSheetRule m_parentStyle;
        /// <summary>
        /// Cached font built by rebuildFontObject. It stays null if both construction attempts
        /// there fail.
        /// </summary>
        private Font m_font;
        StyleSheet m_parentStyleSheet = null;

        /// <summary>
        /// Starts true so the first Font access builds the cache. Font-related setters and the
        /// CSSText setter set it again, and only rebuildFontObject clears it.
        /// </summary>
        bool m_isFontDirty = true;
        string m_className = string.Empty;
        /// <summary>
        /// Assigned only in the constructor that takes a parent style name. It is read when
        /// ParentStyleSheet is assigned.
        /// </summary>
        readonly string m_parentStyleName = string.Empty;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public StyleSheetRule()
        {
            // Gives an empty declaration with no parent, so every getter falls through to its
            // built-in default. FontSize throws until a size or a parent is given.
            m_declaration = new CSSDeclaration();
            m_parentStyle = null;
            m_parentStyleSheet = null;
            m_className = string.Empty;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cssText">Inline CSS text.</param>
        /// <param name="className">Class name.</param>
        /// <param name="parentStyleSheet">Parent style sheet.</param>
        public StyleSheetRule(string cssText, string className, StyleSheet parentStyleSheet)
        {
            m_className = className;
            // The sheet is stored but no parent rule is looked up here, because m_parentStyleName
            // is still empty in this constructor.
            m_parentStyleSheet = parentStyleSheet;
            m_parentStyle = null;
            m_declaration = new CSSDeclaration();

            // A null cssText leaves the empty declaration in place. Whitespace-only text is
            // skipped by the Trim check below, with the same result.
            if (cssText == null)
                return;

            if (string.Empty != cssText.Trim())
            {
                // Values are parsed straight into m_declaration, so whatever the parser fills in
                // becomes this rule's local values.
                CssParser syntax = new CssParser();
                syntax.ParseDeclarationBlock(cssText, m_declaration);
            }
        }

        /// <summary>
        /// Constructor .
        /// </summary>
        /// <param name="cssText">Inline CSS text.</param>
        /// <param name="className">Class name.</param>
        /// <param name="parentStyleName">Parent style name.</param>
        public StyleSheetRule(string cssText, string className, string parentStyleName)
        {
            // No parent rule is resolved here. The name is only remembered, and the lookup happens
            // when ParentStyleSheet is assigned.
            m_className = className;
            m_declaration = new CSSDeclaration();

            if (cssText == null)
                return;

            if (string.Empty != cssText.Trim())
            {
                CssParser syntax = new CssParser();
                syntax.ParseDeclarationBlock(cssText, m_declaration);

            }
            // This runs after the parse and is reached only when cssText is not null. A null
            // cssText returns early, so the name stays empty and no parent will be looked up.
            m_parentStyleName = parentStyleName;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cssText">Inline CSS text.</param>
        /// <param name="className">Class name.</param>
        public StyleSheetRule(string cssText, string className)
        {
            // Same as the sheet constructor, but without a parent sheet; a parent can be attached
            // later through ParentStyleSheet or ParentStyleSheetRule.
            m_className = className;
            m_parentStyle = null;
            m_declaration = new CSSDeclaration();

            if (cssText == null)
                return;

            if (string.Empty != cssText.Trim())
            {
                CssParser syntax = new CssParser();
                syntax.ParseDeclarationBlock(cssText, m_declaration);
            }
        }
        #endregion Constructors

        /// <summary>
        /// Parent style.
        /// </summary>
        public IStyleSheetRule ParentStyleSheetRule
        {
            get { return m_parentStyle; }
            // A parent assigned here wins over a named parent, because the ParentStyleSheet setter
            // only looks up a name while m_parentStyle is still null.
            set { m_parentStyle = value; }
        }
        /// <summary>
        /// Class name.
        /// </summary>
        public string ClassName
        {
            get { return m_className; }
            set { m_className = value; }
        }

        /// <summary>
        /// Parent style sheet.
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

                // The lookup runs only when the sheet is non-null, no parent is set yet and a name
                // was given. For example, a rule built with parent name "Heading" gets
                // sheet.GetRuleByClassName("Heading") as its parent once added to a sheet.
                // Assigning another sheet later does not replace a parent already resolved.
                if (m_parentStyleSheet != null && m_parentStyle == null && m_parentStyleName != string.Empty)
                    m_parentStyle = m_parentStyleSheet.GetRuleByClassName(m_parentStyleName);
            }
        }

        public CSSDeclaration Declaration
        {
            set
            {
                // Replacing the declaration does not set m_isFontDirty. A cached Font keeps its
                // old values until a font setter or CSSText marks it dirty.
                m_declaration = value;
            }
            get
            {
                return m_declaration;
            }
        }

        #region FontProperties
        /// <summary>
        /// Checks if the font-family property is inherited.
        /// </summary>
        public bool InheritsFontFamily
        {
            get
            {
                // Reports only the local state. With a declaration, it is true when the family
                // unit is Null or Inherit. Without one, it is true only if a parent exists,
                // whatever that parent holds.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pFont.m_vFamily.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vFamily.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        public string FontFamily
        {
            get
            {
                // Resolution order is the local value, then the parent's FontFamily if the parent
                // has a declaration, then an empty string. rebuildFontObject replaces that empty
                // string with a fixed family.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vFamily.Unit
                        && eCSSUnit.Null != m_declaration.m_pFont.m_vFamily.Unit)
                {
                   return CssValueConverter.FontFamilyFromCSSValue(m_declaration.m_pFont.m_vFamily);
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.FontFamily;

                return string.Empty;
            }
            set
            {
                // The dirty flag is raised before the value changes so the next Font access
                // rebuilds with the new family.
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // The family is stored as a plain String unit; AppendValue receives the new value
                // for the Font_family property.
                m_declaration.AppendValue(eCSSProperty.Font_family, new CSSValue(value, eCSSUnit.String));
            }
        }

        /// <summary>
        /// Character set.
        /// </summary>
        public string DdCharset
        {
            get
            {
                // Same resolution as FontFamily. rebuildFontObject parses the resulting string as
                // a byte charset.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pMisc.m_vCharset.Unit
                        && eCSSUnit.Null != m_declaration.m_pMisc.m_vCharset.Unit)
                {
                    return m_declaration.m_pMisc.m_vCharset.GetStringValue();
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.DdCharset;

                return string.Empty;
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Ddo_char_set, new CSSValue(value, eCSSUnit.String));
            }
        }

        /// <summary>
        /// Checks if the font size is inherited.
        /// </summary>
        public bool InheritsFontSize
        {
            get
            {
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pFont.m_vSize.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vSize.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
            set
            {
                // Assigning true clears the local size to the Null unit so FontSize falls back to
                // the parent. Assigning false changes nothing, and nothing happens when there is
                // no declaration. The font cache is not marked dirty here.
                if (m_declaration != null && value)
                    m_declaration.m_pFont.m_vSize.Unit = eCSSUnit.Null;
            }
        }

        /// <summary>
        /// Font size.
        /// </summary>
        /// <remarks>Check InheritsFontSize before get to check if the style inherits this property.</remarks>
        public float FontSize
        {
            get
            {
                // A local size is converted with m_parentStyle passed along to the converter.
                // Otherwise the parent's FontSize is used; this needs only a parent, not a parent
                // declaration. With neither, it throws, and the message depends on whether a
                // declaration exists.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vSize.Unit
                    && eCSSUnit.Null != m_declaration.m_pFont.m_vSize.Unit)
                {
                    return CssValueConverter.FontSizeFromCSSValue(
                        m_declaration.m_pFont.m_vSize,
                        m_parentStyle);
                }
                else if (m_parentStyle != null)
                    return m_parentStyle.FontSize;

                throw new ApplicationException(m_declaration != null ? Resources.CSSException14 : Resources.CSSException15);
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // The number is stored with the current FontUnit, so setting a size keeps the
                // unit. On a new rule with no parent, the declaration created above makes FontUnit
                // return Point, so FontSize = 10 stores 10 points.
                m_declaration.AppendValue(eCSSProperty.Font_size,
                    new CSSValue(value, CssValueConverter.GetCssUnit(FontUnit)));
            }
        }

        /// <summary>
        /// Font size metric.
        /// </summary>
        public GraphicsUnit FontUnit
        {
            get
            {
                // Resolution order is the unit of the local size, then the parent's unit, then
                // Point when a declaration exists. It throws only when there is neither a
                // declaration nor a parent.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vSize.Unit
                    && eCSSUnit.Null != m_declaration.m_pFont.m_vSize.Unit)
                {
                    return CssValueConverter.GetGraphicsUnit(CssValueConverter.FontUnitFromCSSValue(
                        m_declaration.m_pFont.m_vSize,
                        m_parentStyle));
                }
                else if (m_parentStyle != null)
                    return m_parentStyle.FontUnit;
                else if (m_declaration != null)
                    return GraphicsUnit.Point;

                throw new ApplicationException(Resources.CSSException15);
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // Keeps the current FontSize number and pairs it with the new unit. On a rule with
                // no local size and no parent, reading FontSize here throws even though a
                // declaration was just created.
                m_declaration.AppendValue(eCSSProperty.Font_size, new CSSValue(FontSize,
                    CssValueConverter.GetCssUnit(value)));
            }
        }

        /// <summary>
        /// Checks if the font style is inherited.
        /// </summary>
        public bool InheritsFontStyle
        {
            get
            {
                // Local check only, as for the other Inherits properties: true for a Null or
                // Inherit style unit, or when no declaration exists but a parent does.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pFont.m_vStyle.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vStyle.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Checks if the font weight is inherited.
        /// </summary>
        public bool InheritsFontWeight
        {
            get
            {
                // Same local check for the weight value; a true result does not mean the parent
                // actually defines a weight.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pFont.m_vWeight.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vWeight.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Returns null when there is no parent. Otherwise it reports whether the parent's resolved
        /// TextDecoration, which may itself come from further up the chain, contains the given
        /// flag.
        /// </summary>
        internal bool? GetParentTextDecoration(ddTextDecorationTypes textDecorationType)
        {
            return (m_parentStyle != null) ? 
                (m_parentStyle.TextDecoration & textDecorationType) != ddTextDecorationTypes.None :
                default(bool?);
        }

        public bool InheritsTextDecoration
        {
            get
            {
                // Same local check for the text decoration value.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pText.m_vDecoration.Unit || eCSSUnit.Inherit == m_declaration.m_pText.m_vDecoration.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Font style of the report item.
        /// </summary>
        /// <remarks>Check InheritsFontStyle before get to check if the style inherits this property.</remarks>
        public ddFontStyleTypes FontStyle
        {
            get
            {
                // The fallback ends in the Inherit enum member when there is no parent with a
                // declaration. rebuildFontObject then treats that as not italic.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vStyle.Unit
                        && eCSSUnit.Null != m_declaration.m_pFont.m_vStyle.Unit)
                {
                    return (CssValueConverter.FontStyleFromCSSValue(m_declaration.m_pFont.m_vStyle));
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.FontStyle;

                return ddFontStyleTypes.Inherit;
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // The converter builds the CSSValue from the enum, and the dirty flag makes the
                // cached Font pick up the change.
                m_declaration.AppendValue(eCSSProperty.Font_style, (CssValueConverter.CSSValueFromFontStyle(value)));
            }
        }

        /// <summary>
        /// Font weight of the report item.
        /// </summary>
        /// <remarks>Check InheritsFontWeight before get to check if the style inherits this property.</remarks>
        public ddFontWeightTypes FontWeight
        {
            get
            {
                // Same resolution pattern. The Inherit default reaches the numeric branch of the
                // weight switch in rebuildFontObject.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vWeight.Unit
                        && eCSSUnit.Null != m_declaration.m_pFont.m_vWeight.Unit)
                {
                    return CssValueConverter.FontWeightFromCSSValue(m_declaration.m_pFont.m_vWeight);
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.FontWeight;

                return ddFontWeightTypes.Inherit;
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Font_weight, CssValueConverter.CSSValueFromFontWeight(value));
            }
        }

        /// <summary>
        /// Text decoration of the report item.
        /// </summary>
        /// <remarks>Check InheritsTextDecoration before get to check if the style inherits this property.</remarks>
        public ddTextDecorationTypes TextDecoration
        {
            get
            {
                // The decoration is read as a flag set. rebuildFontObject and
                // GetParentTextDecoration both test it with bitwise AND.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vDecoration.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vDecoration.Unit)
                {
                    return CssValueConverter.TextDecorationFromCSSValue(m_declaration.m_pText.m_vDecoration);
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.TextDecoration;

                return ddTextDecorationTypes.Inherit;
            }
            set
            {
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Text_decoration, CssValueConverter.CSSValueFromTextDecoration(value));
            }
        }

        /// <summary>
        /// Font class.
        /// </summary>
        public Font Font
        {
            get
            {
                // Rebuilds when a font value changed or the cache is empty. A failed build leaves
                // m_font null, so every later access retries the build.
                if (m_isFontDirty || (m_font == null))
                {
                    rebuildFontObject();
                }

                return m_font;
            }
            set
            {
                if (m_isFontDirty || (m_font == null))
                {
                    rebuildFontObject();
                }

                // The cache is brought up to date first so the converter receives this rule, the
                // currently resolved font and the new font. This setter itself never assigns
                // m_font.
                CssValueConverter.SetFontDelta(this, m_font, value);
            }
        }

        /// <summary>
        /// Property controls whether a textbox with fixed size shrinks the glyphs to fit the textbox when rendering. It is applied when the glyphs don't fit in the textbox.
        /// </summary>
        public ddShrinkToFitTypes ShrinkToFit
        {
            get
            {
                // Resolution order is the local value, then the parent's value, then None.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vShrinkToFit.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vShrinkToFit.Unit)
                {
                    return CssValueConverter.ShrinkToFitFromCSSValue(m_declaration.m_pText.m_vShrinkToFit);
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.ShrinkToFit;

                return ddShrinkToFitTypes.None;
            }
            set
            {
                if (m_declaration == null)
                {
                    m_declaration = new CSSDeclaration();
                }

                // The enum is stored as its integer value with the Enumerated unit, not through a
                // converter, and the font cache is left alone.
                m_declaration.AppendValue(eCSSProperty.Text_shrink_to_fit, new CSSValue((int)value, eCSSUnit.Enumerated));
            }
        }

        /// <summary>
        /// Rebuilds the font object.
        /// </summary>
        private void rebuildFontObject()
        {
            // All inputs are read through the resolving getters, so parent values are included in
            // the built font.
            string family = FontFamily;
            if (string.IsNullOrEmpty(family))
            {
                // An empty resolved family, meaning no local value and no parent with a
                // declaration, is replaced by this fixed family name.
                family = "Microsoft Sans Serif";
            }

            float size;
            try
            {
                // FontSize throws when there is no local size and no parent. That case is caught,
                // and the default size resource is used instead.
                size = FontSize;
            }
            catch (System.Exception)
            {
                // The default is parsed with the invariant culture so the result does not depend
                // on the current thread culture.
                size = float.Parse(GrapeCity.QuaveRen.AR.CSS.CSSResources.Default_FontSize,
                    CultureInfo.InvariantCulture);
            }

            // Style flags start empty and are OR-ed together below. For example, underline plus
            // line-through with an italic style gives Italic, Strikeout and Underline.
            FontStyle style = default(FontStyle);
            ddFontStyleTypes fontStyle = FontStyle;
            ddTextDecorationTypes ddTextDeccoration = TextDecoration;
            // Only the Italic member sets the italic flag. Every other style value, including the
            // Inherit default, leaves the font upright.
            if (ddFontStyleTypes.Italic == fontStyle)
                style |= DrawingFontStyle.Italic;

            if ((ddTextDecorationTypes.Line_Through & ddTextDeccoration) != 0)
                style |= DrawingFontStyle.Strikeout;

            if ((ddTextDecorationTypes.Underline & ddTextDeccoration) != 0)
                style |= DrawingFontStyle.Underline;

            ddFontWeightTypes fontWeight = FontWeight;
            // Bold and Bolder set bold, while Lighter and Normal leave it off. Any other member is
            // compared by its integer value: 700 or more is bold, so a member valued 600 stays
            // regular and one valued 800 is bold.
            switch (fontWeight)
            {
                case ddFontWeightTypes.Bold:
                case ddFontWeightTypes.Bolder:
                    style |= DrawingFontStyle.Bold;
                    break;
                case ddFontWeightTypes.Lighter:
                case ddFontWeightTypes.Normal:
                    break;
                default:
                    if ((int)fontWeight >= 700)
                        style |= DrawingFontStyle.Bold;
                    break;
            }

            byte charSet;
            // An empty, non-numeric or out-of-range charset string fails byte.TryParse, and
            // charset 1 is used instead.
            if (!byte.TryParse(DdCharset, out charSet)) charSet = 1;

            // Only the True member makes the font vertical. None, the default when nothing is set,
            // leaves it horizontal.
            bool isVertical = (DdVerticalFont == ddVerticalFontStyles.True);
            // The flag is cleared before construction, so a failed build is not retried because of
            // the flag. The Font getter retries only because m_font stays null.
            m_isFontDirty = false;
            try
            {
                // FontUnit is evaluated inside the try, so its exception (no declaration and no
                // parent) is also caught here.
                m_font = new Font(family, size, style, FontUnit, charSet, isVertical);
            }
            catch (Exception)
            {
                try
                {
                    // The second attempt keeps size, style, unit and vertical flag, but swaps in
                    // the default family resource and charset 1.
                    m_font = new Font(GrapeCity.QuaveRen.AR.CSS.CSSResources.Default_FontFamily, size, style, FontUnit, 1, isVertical);
                }
                catch (Exception)
                {
                    // When both attempts fail, the cache stays empty and the Font getter returns
                    // null.
                    m_font = null;
                }
            }
        }
        #endregion

        #region ColorProperties

        /// <summary>
        /// Checks if the background color property is inherited.
        /// </summary>
        public bool InheritsBackColor
        {
            get
            {
                // Local check for the background colour unit; true without a declaration only when
                // a parent exists.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pColor.m_vBackColor.Unit || eCSSUnit.Inherit == m_declaration.m_pColor.m_vBackColor.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Back color of the report item.
        /// </summary>
        /// <remarks>Check InheritsBackColor before get to check if the style inherits this property.</remarks>
        public GD.Color BackColor
        {
            get
            {
                // Resolution order is the local colour, then the parent's BackColor when the
                // parent has a declaration, then Transparent.
                CSSValue value = m_declaration.m_pColor.m_vBackColor;
                if (m_declaration != null && eCSSUnit.Inherit != value.Unit
                        && eCSSUnit.Null != value.Unit)
                    return CssValueConverter.BackColorFromCSSValue(value);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.BackColor;

                return GD.Color.Transparent;
            }
            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // The colour is stored as a hex unit that carries both the Color and its HTML
                // string from ColorExtension.ToHtml.
                StringBuilder colorStr = new StringBuilder(ColorExtension.ToHtml(value));
                m_declaration.AppendValue(eCSSProperty.Background_color, new CSSValue(eCSSUnit.Color_Hex, value, colorStr.ToString()));
            }
        }

        /// <summary>
        /// Checks if the color property is inherited.
        /// </summary>
        public bool InheritsForeColor
        {
            get
            {
                // Local check for the foreground colour unit.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pColor.m_vColor.Unit || eCSSUnit.Inherit == m_declaration.m_pColor.m_vColor.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Fore color of the report item.
        /// </summary>
        /// <remarks>Check InheritsForeColor before get to check if the style inherits this property.</remarks>
        public GD.Color ForeColor
        {
            get
            {
                // Same resolution as BackColor, and the final default is also Transparent.
                CSSValue value = m_declaration.m_pColor.m_vColor;
                if (m_declaration != null && eCSSUnit.Inherit != value.Unit
                        && eCSSUnit.Null != value.Unit)
                    return CssValueConverter.ForeColorFromCSSValue(value);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.ForeColor;

                return GD.Color.Transparent;
            }
            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                StringBuilder colorStr = new StringBuilder(ColorExtension.ToHtml(value));
                // Stored like BackColor, as a hex unit with the Color and its HTML text, under the
                // Color property.
                m_declaration.AppendValue(eCSSProperty.Color, new CSSValue(eCSSUnit.Color_Hex, value, colorStr.ToString()));
            }
        }

        #endregion

        #region TextAlignProperties

        public bool InheritsTextAlign
        {
            get
            {
                // Local check for the text-align unit.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pText.m_vTextAlign.Unit || eCSSUnit.Inherit == m_declaration.m_pText.m_vTextAlign.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        public ddTextAlignTypes TextAlign
        {
            get
            {
                // Resolution order is the local value, then the parent's value, then the Inherit
                // member.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vTextAlign.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vTextAlign.Unit)
                    return CssValueConverter.TextAlignFromCSSValue(m_declaration.m_pText.m_vTextAlign);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.TextAlign;

                return ddTextAlignTypes.Inherit;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // Alignment is not part of the cached Font, so this setter does not raise the
                // dirty flag.
                m_declaration.AppendValue(eCSSProperty.Text_align, CssValueConverter.CSSValueFromTextAlign(value));
            }
        }

        public bool InheritsVerticalAlign
        {
            get
            {
                // Local check for the vertical-align unit.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pText.m_vVerticalAlign.Unit || eCSSUnit.Inherit == m_declaration.m_pText.m_vVerticalAlign.Unit;
                else if (m_parentStyle != null)
                    return true;

                return false;
            }
        }

        public ddVerticalAlignTypes VerticalAlign
        {
            get
            {
                // Same resolution as TextAlign, ending in the Inherit member.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vVerticalAlign.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vVerticalAlign.Unit)
                    return CssValueConverter.VerticalAlignFromCSSValue(m_declaration.m_pText.m_vVerticalAlign);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.VerticalAlign;

                return ddVerticalAlignTypes.Inherit;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Vertical_align, CssValueConverter.CSSValueFromVerticalAlign(value));
            }
        }

        public ddTextJustifyTypes TextJustify
        {
            get
            {
                // This property has no Inherits counterpart, and its final default is Auto rather
                // than Inherit.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vTextJustify.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vTextJustify.Unit)
                    return CssValueConverter.TextJustifyFromCSSValue(m_declaration.m_pText.m_vTextJustify);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.TextJustify;

                return ddTextJustifyTypes.Auto;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Text_justify, CssValueConverter.CSSValueFromTextJustify(value));
            }
        }
        #endregion

        #region TextBox properties
        /// <summary>
        /// WhiteSpace property of the report item.
        /// </summary>
        public ddWhiteSpaceTypes WhiteSpace
        {
            get
            {
                // Written as a nested check, but it behaves like the other getters: a local value
                // that is not Null or Inherit wins, then the parent, then Inherit.
                if (m_declaration != null)
                {
                    CSSValue value = m_declaration.m_pText.m_vWhiteSpace;
                    if (eCSSUnit.Inherit != value.Unit && eCSSUnit.Null != value.Unit)
                        return CssValueConverter.WhiteSpaceFromCSSValue(value);
                }
                if (IsParentDeclarationValid())
                    return m_parentStyle.WhiteSpace;

                return ddWhiteSpaceTypes.Inherit;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.White_space, CssValueConverter.CSSValueFromWhiteSpace(value));
            }
        }

        /// <summary>
        /// WordWrap property of the report item.
        /// </summary>
        public ddWrapModeTypes WrapMode
        {
            get
            {
                if (m_declaration != null)
                {
                    // Same structure as WhiteSpace, applied to the wrap-mode value.
                    CSSValue value = m_declaration.m_pText.m_vWrapMode;
                    if (eCSSUnit.Inherit != value.Unit && eCSSUnit.Null != value.Unit)
                        return CssValueConverter.WrapModeFromCSSValue(value);
                }
                if (IsParentDeclarationValid())
                    return m_parentStyle.WrapMode;

                return ddWrapModeTypes.Inherit;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Text_wrap_mode, CssValueConverter.CSSValueFromWrapMode(value));
            }
        }

        public ddKinsokuTypes Kinsoku
        {
            get
            {
                // Resolution order is the local value, then the parent's value, then Auto.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pText.m_vEnableKinsoku.Unit
                        && eCSSUnit.Null != m_declaration.m_pText.m_vEnableKinsoku.Unit)
                    return CssValueConverter.KinsokuFromCSSValue(m_declaration.m_pText.m_vEnableKinsoku);
                else if (IsParentDeclarationValid())
                    return m_parentStyle.Kinsoku;

                return ddKinsokuTypes.Auto;
            }

            set
            {
                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                // Stored as the enum's integer with the Enumerated unit, as ShrinkToFit is.
                m_declaration.AppendValue(eCSSProperty.Text_enable_kinsoku, new CSSValue((int)value, eCSSUnit.Enumerated));
            }
        }
        #endregion

        #region CommonProperties
        /// <summary>
        /// CSS text of the report item.
        /// </summary>
        public string CSSText
        {
            get
            {
                // Serialises only this rule's local declaration; inherited parent values are not
                // included.
                if (m_declaration != null)
                    return m_declaration.ToString();
                return string.Empty;
            }

            set
            {
                // Reset clears every previous value before parsing, so the new text replaces the
                // old values instead of merging with them. Unlike the other setters, this one
                // needs m_declaration to be non-null already.
                m_isFontDirty = true;

                m_declaration.Reset();
                CssParser syntax = new CssParser();
                syntax.ParseDeclarationBlock(value, m_declaration);
            }
        }
        #endregion CommonProperties

        #region Helper Methods
        /// <summary>
        /// Checks if parent's declarations are valid.
        /// </summary>
        private bool IsParentDeclarationValid()
        {
            // True only when a parent exists and has a declaration. Most getters use this check
            // before falling back, while FontSize and FontUnit only require the parent to be
            // non-null.
            if (m_parentStyle != null && m_parentStyle.Declaration != null)
                return true;

            return false;
        }
        #endregion Helper Methods


        #region FontProperties_vertical

        /// <summary>
        /// Checks if the font-vertical property is inherited.
        /// </summary>
        public bool InheritsFontVertical
        {
            get
            {
                // Local check for the vertical-font unit.
                if (m_declaration != null)
                    return eCSSUnit.Null == m_declaration.m_pFont.m_vVerticalFont.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vVerticalFont.Unit;
                else if (m_parentStyle != null)
                    return true;
                return false;
            }
        }
        public ddVerticalFontStyles DdVerticalFont
        {
            get
            {
                // Resolution order is the local value, then the parent's value, then None.
                // rebuildFontObject makes the font vertical only for True.
                if (m_declaration != null && eCSSUnit.Inherit != m_declaration.m_pFont.m_vVerticalFont.Unit
                    && eCSSUnit.Null != m_declaration.m_pFont.m_vVerticalFont.Unit)
                {
                    return CssValueConverter.FontVerticalFromCSSValue(m_declaration.m_pFont.m_vVerticalFont);
                }
                else if (IsParentDeclarationValid())
                    return m_parentStyle.DdVerticalFont;

                return ddVerticalFontStyles.None;
            }
            set
            {
                // The vertical flag is passed to the Font constructor, so changing it marks the
                // cache dirty.
                m_isFontDirty = true;

                if (m_declaration == null)
                    m_declaration = new CSSDeclaration();

                m_declaration.AppendValue(eCSSProperty.Ddo_font_vertical, CssValueConverter.CSSValueFromFontVertical(value));
            }
        }
        #endregion
        public void Dispose()
        { 
            // Only the cached reference is dropped; because m_font is then null, the next Font
            // access rebuilds it.
            if (m_font != null)
                {
                m_font = null;
                }
        }
    }
}
