namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An QuaveRen section report object that represents a CSS rule.
	/// </summary>
	public class Style
	{
		/// <summary>
		/// The wrapped rule is shared, so every setter here writes straight into it rather than
		/// into a copy held by this object.
		/// </summary>
		readonly MivoVia.IStyleSheetRule m_rule;

		// Declare it as internal.
		internal Style(MivoVia.IStyleSheetRule rule) 
			=> this.m_rule = rule;

	// Property(s)...
		/// <summary>
		/// Gets the parent style of the current <see cref="Style"/> instance.
		/// </summary>
		public Style Parent
		{ 
			// A new wrapper is built on each read, so two reads of Parent give distinct Style
			// objects over the same rule.
			get 
			{
				if(m_rule.ParentStyleSheetRule != null)
					return new Style(m_rule.ParentStyleSheetRule); 
				return null;
			}
		}
		/// <summary>
		/// Gets the name of the current <see cref="Style"/> instance.
		/// </summary>
		public string Name// It'll be forbidden to set it.
			=> m_rule.ClassName; 
		/// <summary>
		/// Gets or sets the value of the current <see cref="Style"/> instance.
		/// </summary>
		public string Value  
		{ 
			// Reading this after any property setter returns text that reflects that setter's
			// change, because both act on the same rule.
			get => m_rule.CSSText;
			set => m_rule.CSSText = value;
		}

		/// <summary>
		/// Gets or sets the font name of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontName  
		{ 
			// For every nullable property here, null means "inherit from the parent rule", not
			// "empty value".
			get
			{
				// The cast to the concrete StyleSheetRule is needed because the inherit flags are
				// not on the interface, so any other implementation of it throws here.
				if(((MivoVia.StyleSheetRule)m_rule).InheritsFontFamily)
					return null;
				return m_rule.FontFamily;
			}
			// A value that is not a string is stored as null, not rejected.
			set => m_rule.FontFamily = value as string;
		}
		/// <summary>
		/// Gets or sets the font size of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontSize 
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsFontSize)
					return null;
				return m_rule.FontSize;
			}
			// A non-null value must be a boxed float; a boxed int or double throws on the unboxing
			// cast.
			set 
			{
				if(value != null)
					m_rule.FontSize = (float)value;
				else
					((MivoVia.StyleSheetRule)m_rule).InheritsFontSize = true;
			}
		}
		/// <summary>
		/// Gets or sets the font weight of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontBold  
		{ 
			get 
			{ 
				if(((MivoVia.StyleSheetRule)m_rule).InheritsFontWeight)
					return null;
				var fontWeight = m_rule.FontWeight;
				// Any weight other than Bold reads as false, so intermediate weights are not kept
				// when read back.
				return fontWeight == MivoVia.ddFontWeightTypes.Bold ?
					true as object : false as object;
			}
			set 
			{
				if(value == null)
					((MivoVia.StyleSheetRule)m_rule).FontWeight = MivoVia.ddFontWeightTypes.Inherit;
				else
					((MivoVia.StyleSheetRule)m_rule).FontWeight = (bool)value ?
						MivoVia.ddFontWeightTypes.Bold : MivoVia.ddFontWeightTypes.Normal;
			}
		}
		/// <summary>
		/// Gets or sets the font style of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontItalic  
		{ 
			get 
			{ 
				if(((MivoVia.StyleSheetRule)m_rule).InheritsFontStyle)
					return null;
				var fontStyle = m_rule.FontStyle;
				// Italic is tested as a flag, so the style can carry other bits and still read as
				// italic.
				return (fontStyle & MivoVia.ddFontStyleTypes.Italic) != 0 ?
					true as object : false as object;
			}
			set 
			{
				if(value == null)
					((MivoVia.StyleSheetRule)m_rule).FontStyle = MivoVia.ddFontStyleTypes.Inherit;
				else
					((MivoVia.StyleSheetRule)m_rule).FontStyle = (bool)value ?
						MivoVia.ddFontStyleTypes.Italic : MivoVia.ddFontStyleTypes.Normal;
			}
		}
		/// <summary>
		/// Gets or sets the font decoration underline of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontUnderline
		{ 
			// Underline and line-through share one decoration value and one inherit flag, so both
			// become null together.
			get 
			{ 
				if(((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
					return null;
				var style = m_rule.TextDecoration;
				return (style & MivoVia.ddTextDecorationTypes.Underline) != 0 ?
					true as object : false as object;
			}
			set 
			{ 
				if(value == null)
					((MivoVia.StyleSheetRule)m_rule).TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
				else
				{
					var style = m_rule.TextDecoration;
					// The chosen flag is rebuilt from NoDecoration, and only line-through is
					// carried over, so other decoration bits are dropped. For example, setting
					// false on underline plus line-through leaves only line-through.
					var decoration = (MivoVia.ddTextDecorationTypes)((bool)value ?
						MivoVia.ddTextDecorationTypes.Underline : MivoVia.ddTextDecorationTypes.NoDecoration);
					// The existing line-through is kept here; without this, turning underline on
					// or off would clear strikethrough.
					if((style & MivoVia.ddTextDecorationTypes.Linethrough) != 0)
						decoration |= MivoVia.ddTextDecorationTypes.Linethrough;
					((MivoVia.StyleSheetRule)m_rule).TextDecoration = decoration;
				}
			}
		}
		/// <summary>
		/// Gets or sets the line-through of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontStrikeThrough 
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
					return null;
				var style = m_rule.TextDecoration;
				return (style & MivoVia.ddTextDecorationTypes.Linethrough) != 0 ?
					true as object : false as object;
			}
			set 
			{ 
				if(value == null)
					((MivoVia.StyleSheetRule)m_rule).TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
				else
				{
					var style = m_rule.TextDecoration;
					var decoration = (MivoVia.ddTextDecorationTypes)((bool)value ?
						MivoVia.ddTextDecorationTypes.Linethrough : MivoVia.ddTextDecorationTypes.NoDecoration);
					// This mirrors FontUnderline: the existing underline is kept, so setting
					// strikethrough does not clear it.
					if((style & MivoVia.ddTextDecorationTypes.Underline) != 0)
						decoration |= MivoVia.ddTextDecorationTypes.Underline;
					((MivoVia.StyleSheetRule)m_rule).TextDecoration = decoration;
				}
			}
		}
		/// <summary>
		/// Gets or sets the font vertical of the current <see cref="Style"/> instance.
		/// </summary>
		public object FontVertical  
		{ 
			get 
			{ 
				if(((MivoVia.StyleSheetRule)m_rule).InheritsFontVertical)
					return null;
				var style = m_rule.DdVerticalFont;
				return style == MivoVia.ddVerticalFontStyles.True ?
					true as object : false as object;
			}
			set 
			{ 
				if(value == null)
					((MivoVia.StyleSheetRule)m_rule).DdVerticalFont = MivoVia.ddVerticalFontStyles.Inherit;
				else
					((MivoVia.StyleSheetRule)m_rule).DdVerticalFont = (bool)value ?
						MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
			}
		}
		/// <summary>
		/// Gets or sets the background color of the current <see cref="Style"/> instance.
		/// </summary>
		public object BackColor 
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsBackColor)
					return null;
				return m_rule.BackColor;
			}
			// Null maps to Color.Empty, not to an explicit inherit flag. Any non-null value must
			// be a boxed Color or the cast throws.
			set => m_rule.BackColor = value == null ? System.Drawing.Color.Empty : (System.Drawing.Color)value;
		}
		/// <summary>
		/// Gets or sets the foreground color of the current <see cref="Style"/> instance.
		/// </summary>
		public object ForeColor 
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsForeColor)
					return null;
				return m_rule.ForeColor;
			}
			set => m_rule.ForeColor = value == null ? System.Drawing.Color.Empty : (System.Drawing.Color)value;
		}

		/// <summary>
		/// Gets or sets the alignment of the current <see cref="Style"/> instance.
		/// </summary>
		public object Alignment  
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsTextAlign)
					return null;
				// Any value other than Center, Right or Justify, including values with no case
				// here, reads back as Left.
				switch(m_rule.TextAlign)
				{
					case MivoVia.ddTextAlignTypes.Center:
						return GrapeCity.QuaveRen.Document.Section.TextAlignment.Center as object;
					case MivoVia.ddTextAlignTypes.Right:
						return GrapeCity.QuaveRen.Document.Section.TextAlignment.Right as object;
					case MivoVia.ddTextAlignTypes.Justify:
						return GrapeCity.QuaveRen.Document.Section.TextAlignment.Justify as object;
					default:
						return GrapeCity.QuaveRen.Document.Section.TextAlignment.Left as object;
				}
			}
			set 
			{
				if(value == null)
					m_rule.TextAlign = MivoVia.ddTextAlignTypes.Inherit;
				else
				{
					// A TextAlignment value with no case here leaves the rule unchanged, with no
					// error.
					switch((GrapeCity.QuaveRen.Document.Section.TextAlignment)value)
					{
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Left:
							m_rule.TextAlign = MivoVia.ddTextAlignTypes.Left;
							break;
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Right:
							m_rule.TextAlign = MivoVia.ddTextAlignTypes.Right;
							break;
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Center:
							m_rule.TextAlign = MivoVia.ddTextAlignTypes.Center;
							break;
						case GrapeCity.QuaveRen.Document.Section.TextAlignment.Justify:
							m_rule.TextAlign = MivoVia.ddTextAlignTypes.Justify;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the current <see cref="Style"/> instance.
		/// </summary>
		public object VerticalAlignment   
		{ 
			get 
			{
				if(((MivoVia.StyleSheetRule)m_rule).InheritsVerticalAlign)
					return null;
				// Anything other than Middle or Bottom reads back as Top.
				switch(m_rule.VerticalAlign)
				{
					case MivoVia.ddVerticalAlignTypes.Middle:
						return GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Middle as object;
					case MivoVia.ddVerticalAlignTypes.Bottom:
						return GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Bottom as object;
					default:
						return GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top as object;
				}
			}
			set 
			{
				if(value == null)
					m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Inherit;
				else
				{
					// A VerticalTextAlignment value with no case here leaves the rule unchanged.
					switch((GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment)value)
					{
						case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top:
							m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Top;
							break;
						case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Middle:
							m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Middle;
							break;
						case GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Bottom:
							m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Bottom;
							break;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the font character set of the current <see cref="Style"/> instance.
		/// </summary>
		public object CharacterSet   
		{ 
			get
			{ 
				// The character set is stored as decimal text. Text that is empty or does not
				// parse as a byte reads back as the fixed fallback rather than failing.
				if(!byte.TryParse(((MivoVia.StyleSheetRule)m_rule).DdCharset, out byte ch))
					ch = 0x01;
				return ch;
			}
			set
			{ 
				// Null is ignored, so the character set cannot be reset to inherit through this
				// property. A non-null value must be a boxed byte.
				if(value != null) {
					int _ = (byte)value;
					m_rule.DdCharset = _.ToString();
				}
			}
		}
	}
}
