using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.CSS;

namespace MivoVia
{
	/// <summary>
	/// Local override layer on top of a named rule from the parent stylesheet. Each property getter
	/// checks its own slot in the modifier table first, then asks the parent rule, and only then
	/// falls back to a fixed default.
	/// </summary>
	internal class StyleSheetRuleProxy : IStyleSheetRule
	{
		private readonly List<ModifierData> m_modifiersTable;
		private IStyleSheetRule m_parentStyle;		
		private StyleSheet m_parentStyleSheet;
		private CSSDeclaration m_declaration;
		private System.Drawing.Font m_font;
		private bool m_isFontDirty = true;
		private string _cachedCssValue;

		//our tests have shown that a font with unit Point is the least error prone,
		//as most of the font system works in Point units, everything has to be
		//converted back and forth to Point again.		
		private GraphicsUnit _fontUnit = System.Drawing.GraphicsUnit.Point;

		#region Constructor(s)
		public StyleSheetRuleProxy ()
		{
			// assigns the object locally.			
			m_modifiersTable = new List<ModifierData>(new ModifierData[171]);
			ResetCachedData();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Clears only the cached CSS text. The cached font has its own dirty flag, which callers
		/// must set separately.
		/// </summary>
		private void ResetCachedData()
		{
			_cachedCssValue = null;
		}

		/// <summary>
		/// Stores the parent stylesheet for later requests;
		/// </summary>
		/// <param name="parentStyleSheet"></param>
		public void SetStyleSheet(StyleSheet parentStyleSheet)
		{
			m_parentStyleSheet = parentStyleSheet;
			
			//first we get the rule for this sheet
			m_parentStyle = parentStyleSheet.GetRuleByClassName(this.ClassName);
			m_isFontDirty = true;
			ResetCachedData();
		}

		/// <summary>
		/// adds a local CSS override to a local class.
		/// </summary>
		/// <param name="eProp"></param>
		/// <param name="oColor"></param>
		/// <param name="sColor"></param>
		private void AddModifier(eCSSProperty eProp, Color oColor, string sColor)
		{
			ModifierData odModif = new ModifierData();
			odModif.m_color = oColor;
			odModif.m_string = sColor;
			m_modifiersTable[(int) eProp] = odModif;
			ResetCachedData();
		}
		
		/// <summary>
		/// adds a local CSS override to a local class.
		/// </summary>
		/// <param name="eProp"></param>
		/// <param name="iVal"></param>
		private void AddModifier(eCSSProperty eProp, int iVal)
		{
			ModifierData odModif = new ModifierData();
			odModif.m_int = iVal;
			m_modifiersTable[(int) eProp] = odModif;
			ResetCachedData();
		}
		
		private void AddModifier(eCSSProperty eProp, float fVal, eCSSUnit cssUnit)
		{
			ModifierData odModif = new ModifierData();
			odModif.m_float = fVal;
			odModif.m_unit = cssUnit;
			m_modifiersTable[(int) eProp] = odModif;
			ResetCachedData();
		}

        /// <summary>
        /// A null or empty string clears the override instead of storing an empty one, so the
        /// getter falls back to the parent again.
        /// </summary>
        private void AddModifier(eCSSProperty eProp, string sVal)
        {
            ModifierData odModif = null;
            if (!string.IsNullOrEmpty(sVal))
                odModif = new ModifierData(sVal);
            m_modifiersTable[(int)eProp] = odModif;
            ResetCachedData();
        }
		
		#endregion

		#region Properties
		/// <summary>
		/// The font is built lazily and cached. Setters that affect the font set m_isFontDirty, and
		/// the next get rebuilds it. This can still return null if even the default family fails to
		/// build.
		/// </summary>
		public System.Drawing.Font Font
		{
			get
			{
				//we return a 'font' object that corresponds to the style properties.
				//added:03/04/2005: now we try to cached a font object locally 
				//this accounts for some time
				//FontCaching
				if(m_isFontDirty || m_font == null)
				{
					this.rebuildFontObject();
				}
				return m_font; 
			}

			//new implementation of font property:
			//since the font property of the report is used for setting and getting
			//individual properties we have to set the font properties rather than 
			//the font object.
			//all properties of the object em_fontMembers should then return the
			//corresponding property of the font respectively.
			set
			{
				//if the font doesn't have a valid unit, throw an exception
				if(value.Unit == GraphicsUnit.Display || value.Unit == GraphicsUnit.Document || value.Unit == GraphicsUnit.World)
					throw new NotSupportedException(string.Format(GrapeCity.QuaveRen.Resources.CSSException_InvalidFontUnits, value.Unit));

				//we need to rebuild the font everytime the
				//font object is requested
				if(m_font == null || m_isFontDirty == true)
				{
					// The current font must exist before the delta is taken, since SetFontDelta
					// compares it with the new value and writes back only the differences.
					this.rebuildFontObject();
				}
				// The unit is stored before the delta is applied. A size written by the delta is
				// then saved together with the matching CSS unit.
				_fontUnit = value.Unit;				
				
				//apply font settings as a delta only
				StyleHelper.SetFontDelta(this, m_font, value);

			}
		}
		public ddShrinkToFitTypes ShrinkToFit
		{
			get 
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_shrink_to_fit];
				if (odMod != null) 
					
					return (ddShrinkToFitTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.ShrinkToFit;

				return ddShrinkToFitTypes.None;
			}
			set 
			{
				AddModifier(eCSSProperty.Text_shrink_to_fit, (int) value);
			}
		}
		public ddWhiteSpaceTypes WhiteSpace
		{
			get 
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.White_space];
				if (odMod != null) 
					
					return (ddWhiteSpaceTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.WhiteSpace;

				return ddWhiteSpaceTypes.Inherit;
			}
			set 
			{
				AddModifier(eCSSProperty.White_space, (int) value);
			}
		}
		public ddWrapModeTypes WrapMode
		{
			get 
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_wrap_mode];
				if (odMod != null) 
					return (ddWrapModeTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.WrapMode;

				return ddWrapModeTypes.Inherit;
			}
			set 
			{
				AddModifier(eCSSProperty.Text_wrap_mode, (int) value);
			}
		}
		public ddKinsokuTypes Kinsoku
		{
			get 
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_enable_kinsoku];
				if (odMod != null) 
					return (ddKinsokuTypes)odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.Kinsoku;

				return ddKinsokuTypes.Auto;
			}
			set 
			{
				AddModifier(eCSSProperty.Text_enable_kinsoku, (int) value);
			}
		}

		public ddVerticalAlignTypes VerticalAlign
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Vertical_align];
				if (odMod != null)
					return (ddVerticalAlignTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.VerticalAlign;

				return ddVerticalAlignTypes.Inherit;
			}
			set
			{
				AddModifier(eCSSProperty.Vertical_align, (int) value);
			}
		}

		public ddTextDecorationTypes TextDecoration
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_decoration];
				if (odMod != null)
					return (ddTextDecorationTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.TextDecoration;

				return ddTextDecorationTypes.Inherit;
			}
			set
			{
				//font needs to be rebuild in the next access
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Text_decoration, (int) value);
			}
		}

		public ddTextAlignTypes TextAlign
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_align];
				if (odMod != null)
					return (ddTextAlignTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.TextAlign;

				return ddTextAlignTypes.Inherit;
			}
			set
			{
				AddModifier(eCSSProperty.Text_align, (int) value);
			}
		}

		public ddTextJustifyTypes TextJustify
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Text_justify];
				if (odMod != null)
					return (ddTextJustifyTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.TextJustify;

				return ddTextJustifyTypes.Auto;
			}
			set
			{
				AddModifier(eCSSProperty.Text_justify, (int) value);
			}
		}

		public System.Drawing.Color ForeColor
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Color];
				if (odMod != null)
					return odMod.m_color;

				if (m_parentStyle != null)
					return m_parentStyle.ForeColor;
				
				return Color.Black;
			}
			set
			{
                // Color.Empty removes the override from both the table and the parsed declaration.
                // Otherwise CSSText would still emit the old color from the declaration.
                if (Color.Empty == value) //empty color means set no color
                {
                    m_modifiersTable[(int)eCSSProperty.Color] = null;
                    if (m_declaration != null) m_declaration.Remove((int)eCSSProperty.Color);
                    ResetCachedData();
                    return;
                }
				else
				{
					string sTemp;
					// SystemColors.HotTrack is stored under a fixed name rather than through
					// ColorTranslator.ToHtml.
					if(value == SystemColors.HotTrack)
					{
						//we have to use the name 'HotTrack' instead of 'Hot Track'
						sTemp = "Hottrack";
					}
					else
					{
						sTemp = ColorTranslator.ToHtml(value);
					}
					this.AddModifier(eCSSProperty.Color, value, sTemp);				
				}
			}
		}

		public ddFontWeightTypes FontWeight
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Font_weight];
				if (odMod != null)
					return (ddFontWeightTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.FontWeight;

				return ddFontWeightTypes.Inherit;
			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Font_weight, (int) value);
			}
		}

		public ddFontStyleTypes FontStyle
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Font_style];
				if (odMod != null)
					return (ddFontStyleTypes) odMod.m_int;

				if (m_parentStyle != null)
					return m_parentStyle.FontStyle;

				return ddFontStyleTypes.Inherit;

			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Font_style, (int) value);
			}
		}
	
		public float FontSize
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Font_size];
				if (odMod != null)
					return odMod.m_float;

				if (m_parentStyle != null)
					return m_parentStyle.FontSize;

				// Default_FontSize is parsed with the invariant culture, so a resource value such
				// as "10.5" reads the same on systems that use a comma as the decimal separator.
				return float.Parse (CSSResources.Default_FontSize, System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				//save the new font size
				this.AddModifier(eCSSProperty.Font_size, value, StyleHelper.GetCssUnit(this.FontUnit));
			}
		}
		/// <summary>
		/// There is no separate unit slot. The unit lives in the Font_size modifier, so it is read
		/// and written together with the size.
		/// </summary>
		public GraphicsUnit FontUnit {
            get
            {
                var odMod = m_modifiersTable[(int)eCSSProperty.Font_size];
                if (odMod != null)
                    return StyleHelper.GetGraphicsUnit(odMod.m_unit);

                if (m_parentStyle != null)
                    return m_parentStyle.FontUnit;

                return GraphicsUnit.Point;
            }
            set
            {
                //set IsDirty to the next time font is requested
                //set internal member only, since no CSS properties refers to that property.
                m_isFontDirty = true;

                //save the new font size
                this.AddModifier(eCSSProperty.Font_size, this.FontSize, StyleHelper.GetCssUnit(value));
            }
        }	
		public string FontFamily
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Font_family];
				if (odMod != null)
					return odMod.m_string;

				if (m_parentStyle != null)
					return m_parentStyle.FontFamily;

				return string.Empty;
			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Font_family, value);
			}
		}

		public string DdCharset
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Ddo_char_set];
                if (odMod != null)
                    return odMod.m_string;

                // Unlike the other getters, this tests for a missing parent first. The result is
                // the same: an empty string when there is no parent.
                if (m_parentStyle == null) return string.Empty;
                return m_parentStyle.DdCharset;

			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Ddo_char_set, value); 
			}
		}

		public ddVerticalFontStyles DdVerticalFont
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Ddo_font_vertical];
                if (odMod != null)
                    return (ddVerticalFontStyles) odMod.m_int;

                if (m_parentStyle != null)
                    return m_parentStyle.DdVerticalFont;

                return ddVerticalFontStyles.Inherit;

			}
			set
			{
				//set IsDirty to the next time font is requested
				m_isFontDirty = true;
				AddModifier(eCSSProperty.Ddo_font_vertical, (int) value); 
			}
		}

		public CSSDeclaration Declaration
		{
			get { return m_declaration;}			
		}
		public string ClassName
		{
			get
			{
				if (m_parentStyle != null) return m_parentStyle.ClassName;
                return "Normal";
			}
			// An empty name or an unknown name falls back to the "Normal" rule. This needs
			// SetStyleSheet or ParentStyleSheet to have been called first.
			set
			{
				//empty string means 'Normal'
				if (String.Empty == value) 
					m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");
				else
				{
					m_parentStyle = m_parentStyleSheet.GetRuleByClassName(value);
					//classname not available in parent stylesheet
					if(m_parentStyle == null)
						m_parentStyle = m_parentStyleSheet.GetRuleByClassName("Normal");

				}
				ResetCachedData();
				//repaint the style when needed
				m_isFontDirty = true;
			}
		}
		public Color BackColor
		{
			get
			{
				ModifierData odMod = m_modifiersTable[(int) eCSSProperty.Background_color];
				if (odMod != null)
					return odMod.m_color;

				if (m_parentStyle != null) 
					return m_parentStyle.BackColor;
				
				return Color.Transparent;
			}
			// Transparent is treated like Empty: the override is removed rather than stored. With
			// no parent, the getter's default is already Transparent.
			set
			{
				//empty and transparent will always return a <empty> 
				if (System.Drawing.Color.Empty == value
					|| Color.Transparent == value)
				{
					if(m_declaration != null) m_declaration.Remove((int)eCSSProperty.Background_color);
					m_modifiersTable[(int) eCSSProperty.Background_color] = null;
					ResetCachedData();
				}
				else
				{
					string sTemp;
					if(value == SystemColors.HotTrack)
					{
						//we have to use the name 'HotTrack' instead of 'Hot Track'
						sTemp = "Hottrack";
					}
					else
					{
						sTemp = ColorTranslator.ToHtml(value);
					}
					this.AddModifier(eCSSProperty.Background_color, value, sTemp);
				}
			}
		}
		
		/// <summary>
		/// Replacing the parent marks the font dirty, so the next read rebuilds it from the new
		/// parent's inherited settings.
		/// </summary>
		public IStyleSheetRule ParentStyleSheetRule
		{
			get{ return m_parentStyle;}
			set
			{
				m_parentStyle = value;
				m_isFontDirty = true;
				ResetCachedData();
			}
		}

		/// <summary>
		/// The text is rebuilt from the table on the first read after any change and then cached.
		/// Every set modifier is appended again, so a declaration that outside code edited gets its
		/// overrides back.
		/// </summary>
		public string CSSText
		{
			get
			{		
				//cached value, calculated last time
				if (null != _cachedCssValue)
					return _cachedCssValue;

				// The declaration is created lazily here, because only CSSText and the color
				// setters use it.
				if(m_declaration == null)
				{
					m_declaration = new CSSDeclaration();
					m_declaration.Reset();
				}
            
				for (int i = 0; i < m_modifiersTable.Count; i++)
				{
					//external code might have removed this modifier from
					//the declaration, therefor we need to check
					//to potentially add it back
					eCSSProperty currProp = (eCSSProperty)i;
				
					ModifierData odMod = m_modifiersTable[i];
					if (odMod != null)
					{
						switch (currProp)
						{
							//background color has to be hex or held'
							case eCSSProperty.Background_color:
								// The stored string (a hex code or a name such as "Hottrack" or
								// "Transparent") is passed along with the Color, so the CSS output
								// keeps the original spelling.
								m_declaration.AppendValue(currProp,
									new CSSValue(eCSSUnit.Color_Hex,
									odMod.m_color,
									odMod.m_string));
								break;

							case eCSSProperty.Font_family:
								m_declaration.AppendValue(currProp, 
									new CSSValue(odMod.m_string, eCSSUnit.String));
								break;
							case eCSSProperty.Font_size:
								m_declaration.AppendValue(currProp, new CSSValue(odMod.m_float, odMod.m_unit));							
								break;
							case eCSSProperty.Font_style:
								//convert the value to CSS
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromFontStyle((ddFontStyleTypes)odMod.m_int));
								break;
							case eCSSProperty.Font_weight:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromFontWeight((ddFontWeightTypes)odMod.m_int));
								break;
							case eCSSProperty.Ddo_font_vertical:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromFontVertical((ddVerticalFontStyles)odMod.m_int));
								break;
							case eCSSProperty.Color:
								string sTemp = ColorTranslator.ToHtml(odMod.m_color);
								//used the string values, if it is generated by the UI
								m_declaration.AppendValue(currProp,
									new CSSValue(eCSSUnit.Color_Hex,
									odMod.m_color,
									odMod.m_string));
								break;
							case eCSSProperty.Text_align:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromTextAlign((ddTextAlignTypes)odMod.m_int));
								break;
							case eCSSProperty.Text_justify:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromTextJustify((ddTextJustifyTypes)odMod.m_int));
								break;
							case eCSSProperty.Text_decoration:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromTextDecoration((ddTextDecorationTypes)odMod.m_int));
								break;
							case eCSSProperty.Vertical_align:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromVerticalAlign((ddVerticalAlignTypes)odMod.m_int));
								break;
							case eCSSProperty.White_space:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromWhiteSpace((ddWhiteSpaceTypes)odMod.m_int));
								break;
							case eCSSProperty.Ddo_char_set:
								m_declaration.AppendValue(currProp, new CSSValue(odMod.m_string, eCSSUnit.String));
								break;
							case eCSSProperty.Text_shrink_to_fit:
								m_declaration.AppendValue(currProp, new CSSValue(odMod.m_int, eCSSUnit.Enumerated));
								break;
							case eCSSProperty.Text_wrap_mode:
								m_declaration.AppendValue(currProp, StyleHelper.CSSValueFromWrapMode((ddWrapModeTypes)odMod.m_int));
								break;
							case eCSSProperty.Text_enable_kinsoku:
								m_declaration.AppendValue(currProp, 
									new CSSValue(odMod.m_int, 
									eCSSUnit.Enumerated));
								break;
						}
					}
				}
            
				//cache it
				return _cachedCssValue = m_declaration.ToString();
			}
			// The setter replaces everything. The cache, the declaration and all modifiers are
			// cleared before parsing, so properties missing from the new text go back to being
			// inherited.
			set
			{
				//we need to reparse the font settings next time
				//they are requested
				m_isFontDirty = true;
				
				if(m_declaration == null)
					m_declaration = new CSSDeclaration();

				//reset all the modifications
				this.ResetCachedData();

				m_declaration.Reset();

				for (int i = 0; i < m_modifiersTable.Count; i++) m_modifiersTable[i] = null;

				CSSParser cssParser = new CSSParser();

				//parse all CSS properties first
				cssParser.ParseDeclarationBlock(value, m_declaration);
            
				//now we set the local CSS flags for every property we got
				var alCSSOrder = m_declaration.m_alOrder;
				// Modifiers are applied in the order the parser met them. Properties not listed in
				// the switch stay unset in the table but remain in the declaration.
				for (int i = 0; i < alCSSOrder.Count; i++)
				{
					eCSSProperty eCurrProp = (eCSSProperty)alCSSOrder[i];

					//only handle properties we know atm
					//attributes we don't know are ignored and thus
					//set back to the default behaviour.
					switch (eCurrProp)
					{
						case eCSSProperty.Background_color:
							CSSValue val = m_declaration.GetValue(eCurrProp);
							Color color = StyleHelper.BackColorFromCSSValue(val);
							this.AddModifier(eCurrProp, color, 
								color == Color.Transparent ? "Transparent":val.GetStringValue());
							break;
						case eCSSProperty.Font_family:
							this.AddModifier(eCurrProp, StyleHelper.FontFamilyFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Font_size:
							this.AddModifier(eCurrProp, 
								StyleHelper.FontSizeFromCSSValue(m_declaration.GetValue(eCurrProp), m_parentStyle),
								StyleHelper.FontUnitFromCSSValue(m_declaration.GetValue(eCurrProp), m_parentStyle));
							break;
						case eCSSProperty.Font_style:
							this.AddModifier(eCurrProp, (int)StyleHelper.FontStyleFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Font_weight:
							this.AddModifier(eCurrProp, (int)StyleHelper.FontWeightFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Ddo_font_vertical:
							this.AddModifier(eCurrProp, (int)StyleHelper.FontVerticalFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;

						case eCSSProperty.Color:
							CSSValue cPropVal = m_declaration.GetValue(eCurrProp);
							this.AddModifier(eCurrProp, StyleHelper.ForeColorFromCSSValue(cPropVal), 
								cPropVal.GetStringValue());
							break;
						case eCSSProperty.Text_align:
							this.AddModifier(eCurrProp, (int) StyleHelper.TextAlignFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Text_justify: 
							this.AddModifier(eCurrProp, (int) StyleHelper.TextJustifyFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Text_decoration:
							this.AddModifier(eCurrProp, (int) StyleHelper.TextDecorationFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Vertical_align:
							this.AddModifier(eCurrProp, (int) StyleHelper.VerticalAlignFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.White_space: 
							this.AddModifier(eCurrProp, (int) StyleHelper.WhiteSpaceFromCSSValue(m_declaration.GetValue(eCurrProp)));
							break;
						case eCSSProperty.Ddo_char_set:
							this.AddModifier(eCurrProp, m_declaration.GetValue(eCurrProp).GetStringValue());
							break;
						case eCSSProperty.Text_shrink_to_fit:
							this.AddModifier(eCurrProp, m_declaration.GetValue(eCurrProp).GetIntValue());
							break;
						case eCSSProperty.Text_wrap_mode:
                            this.AddModifier(eCurrProp, (int)StyleHelper.WrapModeFromCSSValue(m_declaration.GetValue(eCurrProp)));                            
							break;
						case eCSSProperty.Text_enable_kinsoku:
							this.AddModifier(eCurrProp, m_declaration.GetValue(eCurrProp).GetIntValue());
							break;
					}
				}
			}
		}

		public StyleSheet ParentStyleSheet
		{
			get{ return m_parentStyleSheet;}
			set
			{
				m_parentStyleSheet = value;
				ResetCachedData();
			}
		}

		/// <summary>
		/// Builds the cached font object from the local attributes.
		/// </summary>
		private void rebuildFontObject()
		{
			string strName = this.FontFamily;
			float fSize;
			try
			{
				fSize = this.FontSize;
			}
			catch (System.Exception)
			{
				// If the size cannot be resolved, for example because the parent throws, the
				// resource default is used instead.
				fSize = float.Parse(CSSResources.Default_FontSize, System.Globalization.CultureInfo.InvariantCulture); // load just a default font size.				
			}

			//now get the font styles.
			System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
			//get a font style for italics						
			if(ddFontStyleTypes.Italic == this.FontStyle)
				fontStyle |= System.Drawing.FontStyle.Italic;

			//get font styles for decoration
			ddTextDecorationTypes textDeco = this.TextDecoration;
			// Text decoration is a flag set, so line-through and underline can both be active at
			// once.
			if((textDeco & ddTextDecorationTypes.LineThrough) != 0)
				fontStyle |= System.Drawing.FontStyle.Strikeout;
			if((textDeco & ddTextDecorationTypes.Underline) != 0)
				fontStyle |= System.Drawing.FontStyle.Underline;

			//get the font style for bold
			var fontWeight = (ddFontWeightTypes)this.FontWeight;
			switch (fontWeight)
			{
				case ddFontWeightTypes.Bold:
				case ddFontWeightTypes.Bolder:
					fontStyle |= System.Drawing.FontStyle.Bold;
					break;
				case ddFontWeightTypes.Lighter:
				case ddFontWeightTypes.Normal:   
					break;

				//here we get something between 100 and 900,
				//where 400 would be the normal font style
				default:
					// Numeric weights are mapped to bold from 700 upward. For example, 600 gives
					// regular and 700 gives bold. Lighter and Normal never turn on bold.
					if ((int)fontWeight >= 700)
						fontStyle |= System.Drawing.FontStyle.Bold;
					break;
			}

			byte useCharSet;
			// An empty or non-numeric charset, or one that does not fit in a byte (more than 255),
			// falls back to charset 1.
			if(!byte.TryParse(this.DdCharset, out useCharSet))
				useCharSet = 1;
					
			// The flag is cleared before building, so a failed build still counts as clean, and
			// m_font may stay null until a setter marks it dirty again.
			m_isFontDirty = false;

			//using punctuation check as Regex on each string is more expensive
			//than Split on each value even if the input is malformed
			string tempFontFamily = strName;
			// Only the first entry of a CSS family list is used. For example, "'Arial',
			// sans-serif" gives "Arial" once the quotes and spaces are trimmed.
			string[] fonts = tempFontFamily.Split(',');
			if (fonts.Length>0)
				strName = fonts[0];

			//trimming all the unwanted characters
			strName = strName.Trim(new char[] { '\'','"',' '}); // 0x27 is a single quote, 0x22 is a double quote			
			if(string.IsNullOrEmpty(strName))
				strName = System.Drawing.FontFamily.GenericSansSerif.Name;
			try
			{
				// If this family cannot be created, the resource default family is tried with
				// charset 1. If that also fails, the font ends up null.
				m_font = new System.Drawing.Font(strName, fSize, fontStyle,
					this.FontUnit , useCharSet );
			}
			catch(Exception)
			{
				try
				{
					m_font = new System.Drawing.Font(CSSResources.Default_FontFamily, fSize, fontStyle,
						this.FontUnit , 1);
				}
				catch (Exception)
				{
					m_font = null;
				}
              
			}
		}
		#endregion  
	}

    /// <summary>
    /// detailed modification of a local class temporarily allocated for this specific
    /// RDLObject
    /// </summary>
    internal sealed class ModifierData
    {
            // local variables for a class modifier
            public Color m_color;
            public int m_int;
            public float m_float;
            public string m_string;
            public eCSSUnit m_unit;

            public ModifierData()
            {

            }
            public ModifierData(string value)
            {
                this.m_string = value;
            }

    }


}
