/*
 * Wraps one CSS declaration block for a named style class and exposes its font, color, alignment
 * and text-layout settings as typed properties. Each getter reads the matching CSSValue from
 * m_declaration. When that value's unit is Null or Inherit, the getter falls back to the parent
 * rule, and otherwise to a fixed default. Most setters append a new CSSValue, creating an empty
 * declaration first if none exists. A cached System.Drawing Font is built from the resolved font
 * properties after a font-related setter marks it dirty, and Dispose releases it. A parent rule is
 * either assigned directly or looked up by class name once a parent StyleSheet is set.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.QuaveRen.CSS;

namespace MivoVia
{
	/// <summary>
	/// Wrapper for a CSS style with some additional customized properties
	/// </summary>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.StyleSheetRuleTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public class StyleSheetRule : IStyleSheetRule, IDisposable
	{
		/// <summary>
		/// Parsed CSS properties of this rule. The property getters check it for null and, when it
		/// is null, defer to the parent rule or a default.
		/// </summary>
		private CSSDeclaration	m_declaration;
		/// <summary>
		/// Rule consulted whenever a property here is unset (unit Null) or set to Inherit.
		/// </summary>
		private IStyleSheetRule m_parentStyle;
		/// <summary>
		/// Cached font produced by rebuildFontObject. This rule owns it and disposes it in Dispose.
		/// </summary>
		private Font	m_font;
		/// <summary>
		/// Starts true so the first Font read builds the font. Setters of family, charset, size,
		/// unit, style, weight, decoration and vertical set it again.
		/// </summary>
		private bool	m_isFontDirty = true;
		private string m_className = string.Empty;
		/// <summary>
		/// Parent class name that the ParentStyleSheet setter resolves to a rule. It is readonly,
		/// so only the constructor taking a parent name can fill it.
		/// </summary>
		private readonly string m_parentStyleName = string.Empty;
		private StyleSheet m_parentStyleSheet;

		/// <summary>
		/// Creates an empty declaration with no class name, parent rule or style sheet.
		/// </summary>
		public StyleSheetRule()
		{
			m_declaration = new CSSDeclaration();
			m_parentStyle = null;
			m_parentStyleSheet = null;
			m_className = string.Empty;
		}

		/// <summary>
		/// Parses cssText into a fresh declaration. Null or whitespace-only text leaves the
		/// declaration empty without calling the parser. The sheet is stored in the field directly,
		/// so no name-based parent lookup happens here.
		/// </summary>
		public StyleSheetRule(string cssText, string className, StyleSheet parentStyleSheet)
		{
			m_className = className;
			m_parentStyleSheet = parentStyleSheet;
			m_parentStyle = null;
			m_declaration = new CSSDeclaration();
			if (cssText != null)
			{
				if (String.Empty != cssText.Trim())
				{
					CSSParser parser = new CSSParser();
					parser.ParseDeclarationBlock(cssText, m_declaration);
				}
			}
		}

		/// <summary>
		/// The parent is recorded only by name and is resolved later, when ParentStyleSheet is
		/// assigned. The name is stored only when cssText is not null; with null text it stays
		/// empty and no lookup will ever occur.
		/// </summary>
		public StyleSheetRule(string cssText, string className, string parentStyleName)
		{
			m_className = className;
			m_declaration = new CSSDeclaration();
			if (cssText != null)
			{
				if (String.Empty != cssText.Trim())
				{
					CSSParser parser = new CSSParser();
					parser.ParseDeclarationBlock(cssText, m_declaration);
				}
				this.m_parentStyleName = parentStyleName;
			}
		}
		/// <summary>
		/// Same parsing as the other constructors, but with no parent rule and no style sheet.
		/// </summary>
		public StyleSheetRule(string cssText, string className)
		{
			m_className = className;
			m_parentStyle = null;
			m_declaration = new CSSDeclaration();
			if (cssText != null)
			{
				if (String.Empty != cssText.Trim())
				{
					CSSParser parser = new CSSParser();
					parser.ParseDeclarationBlock(cssText, m_declaration);
				}
			}
		}

		#region IStyleSheetRule members

		/// <summary>
		/// A parent set here takes precedence, because the ParentStyleSheet setter looks a parent
		/// up only while this is still null.
		/// </summary>
		public IStyleSheetRule ParentStyleSheetRule
		{
			get { return this.m_parentStyle; }
			set { this.m_parentStyle = value; }
		}

		public string ClassName
		{
			get { return m_className; }
			set { m_className = value; }
		}

		public StyleSheet ParentStyleSheet
		{
			get { return this.m_parentStyleSheet; }
			set 
			{
				this.m_parentStyleSheet = value; 
				// Lookup by name runs only when the new sheet is non-null, no parent is linked yet
				// and a parent name was given. A rule that already has a parent keeps it.
				if(this.m_parentStyleSheet != null && m_parentStyle == null && m_parentStyleName != string.Empty)
					m_parentStyle = m_parentStyleSheet.GetRuleByClassName(m_parentStyleName);
			}
		}

		/// <summary>
		/// Assigning null makes every getter below defer to the parent rule or its default.
		/// </summary>
		public CSSDeclaration Declaration
		{
			get { return this.m_declaration; }
			set { this.m_declaration = value; }
		}

		#region Font Properties
		/// <summary>
		/// True when the family value is unset or Inherit. Without a declaration, it is true only
		/// if a parent rule exists. The other Inherits properties follow the same pattern.
		/// </summary>
		public bool InheritsFontFamily
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vFamily.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vFamily.Unit)
						return true;
					else
						return false;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Resolution order is own value, then the parent's FontFamily (only if the parent has a
		/// declaration), then an empty string. rebuildFontObject replaces an empty family with the
		/// generic sans-serif name.
		/// </summary>
		public string FontFamily
		{
			get
			{
				if(m_declaration != null)
				{
					bool inheritFound = false;
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vFamily.Unit)
						inheritFound = true;
					else if(eCSSUnit.Inherit == m_declaration.m_pFont.m_vFamily.Unit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.FontFamilyFromCSSValue(m_declaration.m_pFont.m_vFamily);
				}

				if(IsParentDeclarationValid())
					return m_parentStyle.FontFamily;

				return string.Empty;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				// Marking the font dirty first makes the next Font read rebuild it with the new
				// family.
				m_declaration.AppendValue(eCSSProperty.Font_family, new CSSValue(value, eCSSUnit.String));
			}
		}

		/// <summary>
		/// Resolves the charset text the same way as FontFamily. rebuildFontObject parses the
		/// result as a byte.
		/// </summary>
		public string DdCharset
		{
			get
			{
				if(m_declaration != null)
				{
					bool inheritFound = false;
					if(eCSSUnit.Null == m_declaration.m_pMisc.m_vCharset.Unit)
						inheritFound = true;
					else if(eCSSUnit.Inherit == m_declaration.m_pMisc.m_vCharset.Unit)
						inheritFound = true;

					if(!inheritFound)
						return m_declaration.m_pMisc.m_vCharset.GetStringValue();
				}

				if(IsParentDeclarationValid())
					return m_parentStyle.DdCharset;

				return string.Empty;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				this.m_declaration.AppendValue(eCSSProperty.Ddo_char_set, new CSSValue(value, eCSSUnit.String));
			}
		}

		public bool InheritsFontSize
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == this.m_declaration.m_pFont.m_vSize.Unit || eCSSUnit.Inherit == this.m_declaration.m_pFont.m_vSize.Unit)
						return true;
					else
						return false;
				}
				else if(m_parentStyle != null)
					return true;
			
				return false;
			}
			// Only true has an effect: it clears the size unit to Null so the size is inherited
			// again. Assigning false is ignored.
			set
			{
				if(value == true && m_declaration != null)
					this.m_declaration.m_pFont.m_vSize.Unit = eCSSUnit.Null;
			}
		}

		/// <summary>
		/// Unlike most getters, this throws an ApplicationException when no size resolves. One
		/// message covers an unset size with no parent, another covers no declaration and no
		/// parent. The parent is used whenever it is non-null, even if its declaration is null.
		/// </summary>
		public float FontSize
		{
			get
			{
				if(m_declaration != null)
				{
					bool inheritFound = false;
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vSize.Unit)
						inheritFound = true;
					else if(eCSSUnit.Inherit == m_declaration.m_pFont.m_vSize.Unit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.FontSizeFromCSSValue(m_declaration.m_pFont.m_vSize, m_parentStyle);
					else if(m_parentStyle != null)
						return m_parentStyle.FontSize;
					else
						throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException14);
				}
				else if(m_parentStyle != null)
					return m_parentStyle.FontSize;
				else
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException15);
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				// The unit comes from the currently resolved FontUnit, so changing the size keeps
				// the unit in effect, even an inherited one.
				m_declaration.AppendValue(eCSSProperty.Font_size, new CSSValue(value, StyleHelper.GetCssUnit(this.FontUnit)));
			}
		}

		/// <summary>
		/// An unset size with no parent yields Point here rather than an exception. Only a missing
		/// declaration with no parent throws.
		/// </summary>
		public GraphicsUnit FontUnit
		{
			get
			{
				if(m_declaration != null)
				{
					bool inheritFound = false;
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vSize.Unit)
						inheritFound = true;
					else if(eCSSUnit.Inherit == m_declaration.m_pFont.m_vSize.Unit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.GetGraphicsUnit(StyleHelper.FontUnitFromCSSValue(m_declaration.m_pFont.m_vSize, m_parentStyle));
					else if(m_parentStyle != null)
						return m_parentStyle.FontUnit;
					else
						return GraphicsUnit.Point;
				}
				else if(m_parentStyle != null)
					return m_parentStyle.FontUnit;
				else
					throw new ApplicationException(GrapeCity.QuaveRen.Resources.CSSException15);
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				GraphicsUnit unit = value;

				// Re-appends Font_size with the current FontSize number and the new unit, without
				// converting the number. For example, 12 Point changed to Pixel becomes 12 Pixel.
				// Reading FontSize here throws if no size resolves.
				m_declaration.AppendValue(eCSSProperty.Font_size, new CSSValue(this.FontSize, StyleHelper.GetCssUnit(unit)));
			}
		}

		public bool InheritsFontStyle
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vStyle.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vStyle.Unit)
						return true;
					else
						return false;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		public bool InheritsFontWeight
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vWeight.Unit || eCSSUnit.Inherit == m_declaration.m_pFont.m_vWeight.Unit)
						return true;
					else
						return false;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		public bool InheritsTextDecoration
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pText.m_vDecoration.Unit || eCSSUnit.Inherit == m_declaration.m_pText.m_vDecoration.Unit)
						return true;
					else
						return false;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Falls back to ddFontStyleTypes.Inherit when neither this rule nor a parent with a
		/// declaration supplies a style.
		/// </summary>
		public ddFontStyleTypes FontStyle
		{
			get
			{
				if(m_declaration != null)
				{
					bool inheritFound = false;
					if(eCSSUnit.Null == m_declaration.m_pFont.m_vStyle.Unit)
						inheritFound = true;
					else if(eCSSUnit.Inherit == m_declaration.m_pFont.m_vStyle.Unit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.FontStyleFromCSSValue(m_declaration.m_pFont.m_vStyle);
					else if(IsParentDeclarationValid())
						return m_parentStyle.FontStyle;
					else
						return ddFontStyleTypes.Inherit;
				}
				else if(IsParentDeclarationValid())
					return m_parentStyle.FontStyle;

				return ddFontStyleTypes.Inherit;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Font_style, StyleHelper.CSSValueFromFontStyle(value));
			}
		}

		/// <summary>
		/// Same resolution as FontStyle. An unset weight with no usable parent falls through to
		/// Inherit.
		/// </summary>
		public ddFontWeightTypes FontWeight
		{
			get
			{
				if(m_declaration != null) 
				{
					bool inheritFound = false;
					if(this.m_declaration.m_pFont.m_vWeight.Unit == eCSSUnit.Null)
						inheritFound = true;
					else if(m_declaration.m_pFont.m_vWeight.Unit == eCSSUnit.Inherit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.FontWeightFromCSSValue(m_declaration.m_pFont.m_vWeight);
					else if(IsParentDeclarationValid())
						return m_parentStyle.FontWeight;
				} 
				else if(IsParentDeclarationValid())
					return m_parentStyle.FontWeight;

				return ddFontWeightTypes.Inherit;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Font_weight, StyleHelper.CSSValueFromFontWeight(value));
			}
		}

		/// <summary>
		/// The decoration is a flag set; rebuildFontObject tests its Linethrough and Underline bits
		/// separately.
		/// </summary>
		public ddTextDecorationTypes TextDecoration
		{
			get
			{
				if(this.m_declaration != null) 
				{
					bool inheritFound = false;
					if(m_declaration.m_pText.m_vDecoration.Unit == eCSSUnit.Null)
						inheritFound = true;
					else if(m_declaration.m_pText.m_vDecoration.Unit == eCSSUnit.Inherit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.TextDecorationFromCSSValue(m_declaration.m_pText.m_vDecoration);
					else if(IsParentDeclarationValid())
						return m_parentStyle.TextDecoration;
				} 
				else if(IsParentDeclarationValid())
					return m_parentStyle.TextDecoration;

				return ddTextDecorationTypes.Inherit;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_decoration, StyleHelper.CSSValueFromTextDecoration(value));
			}
		}

		/// <summary>
		/// Built lazily: the first read, or a read after a font-related change, triggers
		/// rebuildFontObject. The result can be null if both font constructions there fail.
		/// </summary>
		public Font Font
		{
			get
			{
				if(m_isFontDirty == true || m_font == null)
					rebuildFontObject();

				return m_font;
			}
			set
			{
				// Rebuilds first so SetFontDelta receives the currently resolved font alongside
				// the new one.
				if(m_font == null || m_isFontDirty == true)
					this.rebuildFontObject();
				
				StyleHelper.SetFontDelta(this, m_font, value);
			}
		}

		/// <summary>
		/// Defaults to None. The setter stores the enum's integer with an Enumerated unit and does
		/// not mark the font dirty.
		/// </summary>
		public ddShrinkToFitTypes ShrinkToFit
		{
			get
			{
				if(m_declaration != null) 
				{
					bool inheritFound = false;
					if(m_declaration.m_pText.m_vShrinkToFit.Unit == eCSSUnit.Null)
						inheritFound = true;
					else if(m_declaration.m_pText.m_vShrinkToFit.Unit == eCSSUnit.Inherit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.ShrinkToFitFromCSSValue(m_declaration.m_pText.m_vShrinkToFit);
					else if(IsParentDeclarationValid())
						return m_parentStyle.ShrinkToFit;
				} 
				else if(IsParentDeclarationValid())
					return m_parentStyle.ShrinkToFit;

				return ddShrinkToFitTypes.None;
			}
			set
			{
				if(this.m_declaration == null)
					this.m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_shrink_to_fit, new CSSValue((int)value, eCSSUnit.Enumerated));
			}
		}

		/// <summary>
		/// Resolves each font property through the getters above, so inherited values are included,
		/// then constructs a Font. Both the size lookup and the Font construction are guarded so
		/// that a failure yields a default rather than an exception.
		/// </summary>
		private void rebuildFontObject()
		{
			string fontFamily = this.FontFamily;
			float size = 10;
			
			System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
			
			try 
			{ 
				// FontSize throws when no size resolves anywhere; the catch substitutes the
				// default size from the resources.
				size = this.FontSize; 
			}
			catch(Exception)
			{
				// Parsing with the invariant culture keeps the decimal separator in the resource
				// string independent of the current culture.
				size = float.Parse(CSSResources.Default_FontSize, CultureInfo.InvariantCulture);
			}

			ddFontStyleTypes tempFontStyle = this.FontStyle;
			ddTextDecorationTypes decoration = this.TextDecoration;

			if(tempFontStyle == ddFontStyleTypes.Italic)
				fontStyle |= System.Drawing.FontStyle.Italic;
			// Decoration bits map independently. For example, Underline|Linethrough becomes
			// Underline|Strikeout on the font.
			if((decoration & ddTextDecorationTypes.Linethrough) > 0)
				fontStyle |= System.Drawing.FontStyle.Strikeout;
			if((decoration & ddTextDecorationTypes.Underline) > 0)
				fontStyle |= System.Drawing.FontStyle.Underline;

			ddFontWeightTypes fontWeight = this.FontWeight;
			switch(fontWeight)
			{
				case (ddFontWeightTypes.Bold):
					fontStyle |= System.Drawing.FontStyle.Bold;
					break;
				case (ddFontWeightTypes.Bolder):
					fontStyle |= System.Drawing.FontStyle.Bold;
					break;
				case (ddFontWeightTypes.Lighter):
					break;
				case (ddFontWeightTypes.Normal):
					break;
				// Numeric weights at or above 700 count as bold: 600 stays regular, while 700 and
				// 800 become bold.
				default:
					if((int)fontWeight >= 700)
					{
						fontStyle |= System.Drawing.FontStyle.Bold;
					}
					break;
			}

			byte charset;
			// Empty or non-numeric charset text, including an out-of-range number such as 300,
			// falls back to 1.
			if(byte.TryParse(this.DdCharset, out charset) == false)
				charset = (byte)1;

			bool vertFlag = this.DdVerticalFont == ddVerticalFontStyles.True;
			
			// Cleared before construction. If construction fails, m_font stays null and the m_font
			// == null test in the getter still forces another rebuild on the next read.
			m_isFontDirty = false;

			if(String.IsNullOrEmpty(fontFamily)) 
			{
				fontFamily = System.Drawing.FontFamily.GenericSansSerif.Name;
			}
			try
			{
				m_font = new Font(fontFamily, size, fontStyle, this.FontUnit, charset, vertFlag);
			}
			catch(Exception)
			{
				// The second attempt keeps the size, style, unit and vertical flag, but uses the
				// default family from the resources and charset 1. If that also throws, the cached
				// font is null.
				try
				{
					m_font = new Font(CSSResources.Default_FontFamily, size, fontStyle, this.FontUnit, (byte)1, vertFlag);
				}
				catch(Exception)
				{
					m_font = null; 
				}
			}
		}

		#endregion

		#region Color Properties
		
		public bool InheritsBackColor
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pColor.m_vBackColor.Unit || eCSSUnit.Inherit == m_declaration.m_pColor.m_vBackColor.Unit)
						return true;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}
		
		/// <summary>
		/// Resolves own color, then the parent's BackColor, and otherwise returns Transparent.
		/// </summary>
		public Color BackColor
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue value = m_declaration.m_pColor.m_vBackColor;
					bool inheritFound = false;
					if(value.Unit == eCSSUnit.Null)
						inheritFound = true;
					else if(value.Unit == eCSSUnit.Inherit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.BackColorFromCSSValue(value);
					else if(IsParentDeclarationValid())
						return m_parentStyle.BackColor;
					else
						return Color.Transparent;
				}
				else if(IsParentDeclarationValid())
					return m_parentStyle.BackColor;
				else
					return Color.Transparent;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				// Transparent is not stored; it clears the value to Null so the color is inherited
				// again. For example, with a white parent, setting Transparent reads back white.
				if(value == Color.Transparent)
				{
					m_declaration.m_pColor.m_vBackColor.Unit = eCSSUnit.Null;
					return;
				}

				// ToHtml gives a known color's name or a #RRGGBB string for others. Both the Color
				// and its text are kept in the CSSValue.
				string colorValue = ColorTranslator.ToHtml(value);
				m_declaration.AppendValue(eCSSProperty.Background_color, new CSSValue(eCSSUnit.Color_Hex, value, colorValue));
			}
		}

		public bool InheritsForeColor
		{
			get
			{
				if(m_declaration != null)
				{
					if(eCSSUnit.Null == m_declaration.m_pColor.m_vColor.Unit || eCSSUnit.Inherit == m_declaration.m_pColor.m_vColor.Unit)
						return true;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}
		
		public Color ForeColor
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue value = m_declaration.m_pColor.m_vColor;
					bool inheritFound = false;
					if(value.Unit == eCSSUnit.Null)
						inheritFound = true;
					else if(value.Unit == eCSSUnit.Inherit)
						inheritFound = true;

					if(!inheritFound)
						return StyleHelper.ForeColorFromCSSValue(value);
					else if(IsParentDeclarationValid())
						return m_parentStyle.ForeColor;
					else
						return Color.Transparent;
				}
				else if(IsParentDeclarationValid())
					return m_parentStyle.ForeColor;
				else
					return Color.Transparent;
			}
			// Unlike BackColor, Transparent gets no special case here and is stored as an explicit
			// value.
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				string colorValue = ColorTranslator.ToHtml(value);
				m_declaration.AppendValue(eCSSProperty.Color, new CSSValue(eCSSUnit.Color_Hex, value, colorValue));
			}
		}

		#endregion

		#region Alignment, Justify, etc. Properties

		public bool InheritsTextAlign
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue textAlign = m_declaration.m_pText.m_vTextAlign;
					if(eCSSUnit.Inherit == textAlign.Unit || textAlign.Unit == eCSSUnit.Null)
						return true;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Resolves own alignment, then the parent's TextAlign, and otherwise returns
		/// ddTextAlignTypes.Inherit.
		/// </summary>
		public ddTextAlignTypes TextAlign
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.TextAlign;
					else
						return ddTextAlignTypes.Inherit;
				}

				CSSValue textAlign = m_declaration.m_pText.m_vTextAlign;
				if(eCSSUnit.Inherit != textAlign.Unit && textAlign.Unit != eCSSUnit.Null)
					return StyleHelper.TextAlignFromCSSValue(textAlign);

				if(IsParentDeclarationValid())
					return m_parentStyle.TextAlign;
				else
					return ddTextAlignTypes.Inherit;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_align, StyleHelper.CSSValueFromTextAlign(value));
			}
		}

		public bool InheritsVerticalAlign
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue vertAlign = m_declaration.m_pText.m_vVerticalAlign;
					if(eCSSUnit.Null == vertAlign.Unit|| eCSSUnit.Inherit == vertAlign.Unit)
						return true;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Same resolution order as TextAlign, applied to the vertical-align value.
		/// </summary>
		public ddVerticalAlignTypes VerticalAlign
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.VerticalAlign;
					else
						return ddVerticalAlignTypes.Inherit;
				}

				CSSValue vertAlign = m_declaration.m_pText.m_vVerticalAlign;
				if(vertAlign.Unit != eCSSUnit.Null && eCSSUnit.Inherit != vertAlign.Unit)
					return StyleHelper.VerticalAlignFromCSSValue(m_declaration.m_pText.m_vVerticalAlign);

				if(IsParentDeclarationValid())
					return m_parentStyle.VerticalAlign;
				else
					return ddVerticalAlignTypes.Inherit;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Vertical_align, StyleHelper.CSSValueFromVerticalAlign(value));
			}
		}

		/// <summary>
		/// The fallback here is Auto rather than Inherit.
		/// </summary>
		public ddTextJustifyTypes TextJustify
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.TextJustify;
					else
						return ddTextJustifyTypes.Auto;
				}

				CSSValue textJustify = m_declaration.m_pText.m_vTextJustify;
				if(eCSSUnit.Inherit != textJustify.Unit && textJustify.Unit != eCSSUnit.Null)
					return StyleHelper.TextJustifyFromCSSValue(textJustify);

				if(IsParentDeclarationValid())
					return m_parentStyle.TextJustify;
				else
					return ddTextJustifyTypes.Auto;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_justify, StyleHelper.CSSValueFromTextJustify(value));
			}
		}

		public ddWhiteSpaceTypes WhiteSpace
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.WhiteSpace;
					else
						return ddWhiteSpaceTypes.Inherit;
				}

				CSSValue wspace = m_declaration.m_pText.m_vWhiteSpace;
				if(wspace.Unit != eCSSUnit.Null && eCSSUnit.Inherit != wspace.Unit)
					return StyleHelper.WhiteSpaceFromCSSValue(wspace);

				switch(wspace.Unit)
				{
					case eCSSUnit.Enumerated:
						int val = wspace.GetIntValue();
						if(val == 1)
							return ddWhiteSpaceTypes.Pre;
						if(val == 2)
							return ddWhiteSpaceTypes.NoWrap;
						break;
					case eCSSUnit.Normal:
						return ddWhiteSpaceTypes.Normal;
				}

				// Reached only for an unset or Inherit value; the parent's WhiteSpace is used when
				// its declaration exists, and Inherit otherwise.
				if(IsParentDeclarationValid())
					return m_parentStyle.WhiteSpace;
				else
					return ddWhiteSpaceTypes.Inherit;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.White_space, StyleHelper.CSSValueFromWhiteSpace(value));
			}
		}

		public ddWrapModeTypes WrapMode
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.WrapMode;
					else
						return ddWrapModeTypes.Inherit;
				}

				CSSValue wrapMode = m_declaration.m_pText.m_vWrapMode;
				if(eCSSUnit.Null != wrapMode.Unit && eCSSUnit.Inherit != wrapMode.Unit)
					return StyleHelper.WrapModeFromCSSValue(wrapMode);

				if(eCSSUnit.Enumerated == wrapMode.Unit)
				{
					int val = wrapMode.GetIntValue();
					switch(val)
					{
						case 1:
							return ddWrapModeTypes.CharWrap;
						case 0:
							return ddWrapModeTypes.WordWrap;
						case 2:
							return ddWrapModeTypes.NoWrap;
					}
				}

				// As in WhiteSpace, an unset or Inherit value defers to the parent or returns
				// Inherit.
				if(IsParentDeclarationValid())
					return m_parentStyle.WrapMode;
				else
					return ddWrapModeTypes.Inherit;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_wrap_mode, StyleHelper.CSSValueFromWrapMode(value));
			}
		}

		/// <summary>
		/// The default is Auto. The setter stores the enum's integer with an Enumerated unit.
		/// </summary>
		public ddKinsokuTypes Kinsoku
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue kinsoku = m_declaration.m_pText.m_vEnableKinsoku;
					if(eCSSUnit.Null != kinsoku.Unit && eCSSUnit.Inherit != kinsoku.Unit)
						return StyleHelper.KinsokuFromCSSValue(kinsoku);
					else if(IsParentDeclarationValid())
						return m_parentStyle.Kinsoku;
				}
				else if(IsParentDeclarationValid())
					return m_parentStyle.Kinsoku;

				return ddKinsokuTypes.Auto;
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Text_enable_kinsoku, new CSSValue((int)value, eCSSUnit.Enumerated));
			}
		}

		public string CSSText
		{
			get
			{
				if(this.m_declaration == null)
					return String.Empty;

				// Serializes the current declaration, so it reflects every value appended by the
				// setters above.
				return m_declaration.ToString();
			}
			set
			{
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();
				// Reset before parsing, so the new text replaces all existing properties instead
				// of merging with them.
				m_declaration.Reset();
				CSSParser parser = new CSSParser();
				parser.ParseDeclarationBlock(value, m_declaration);
			}
		}

		/// <summary>
		/// Most value getters use this guard. The Inherits properties and the FontSize and FontUnit
		/// getters check only that the parent is non-null.
		/// </summary>
		private bool IsParentDeclarationValid()
		{
			if(m_parentStyle != null) 
			{
				if(m_parentStyle.Declaration != null)
					return true;
			}

			return false;
		}
		#endregion

		#region Font Vertical
		
		public bool InheritsFontVertical
		{
			get
			{
				if(m_declaration != null)
				{
					CSSValue vertical = m_declaration.m_pFont.m_vVerticalFont;
					if(eCSSUnit.Null == vertical.Unit || eCSSUnit.Inherit == vertical.Unit)
						return true;
				}
				else if(m_parentStyle != null)
					return true;

				return false;
			}
		}
		
		/// <summary>
		/// Resolves own value, then the parent's, and otherwise returns None. rebuildFontObject
		/// passes a True result as the vertical flag of the Font.
		/// </summary>
		public ddVerticalFontStyles DdVerticalFont
		{
			get
			{
				if(m_declaration == null)
				{
					if(IsParentDeclarationValid())
						return m_parentStyle.DdVerticalFont;
					else
						return ddVerticalFontStyles.None;
				}

				CSSValue vertical = m_declaration.m_pFont.m_vVerticalFont;
				if(vertical.Unit != eCSSUnit.Null && eCSSUnit.Inherit != vertical.Unit)
					return StyleHelper.FontVerticalFromCSSValue(vertical);

				if(IsParentDeclarationValid())
					return m_parentStyle.DdVerticalFont;
				else
					return ddVerticalFontStyles.None;
			}
			set
			{
				m_isFontDirty = true;
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				m_declaration.AppendValue(eCSSProperty.Ddo_font_vertical, StyleHelper.CSSValueFromFontVertical(value));
			}
		}

		#endregion

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases the cached font and clears the field, so a later Font read builds a new one.
		/// </summary>
		public void Dispose()
		{
			if(m_font != null)
			{
				m_font.Dispose();
				m_font = null;
			}
		}

		#endregion
	}
}
