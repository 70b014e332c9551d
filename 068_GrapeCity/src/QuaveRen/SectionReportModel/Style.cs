using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// Thin view over one style sheet rule. Every getter returns null when the rule inherits that
	/// property, and setting null restores inheritance.
	/// </summary>
	public class Style {
		private readonly MivoVia.IStyleSheetRule m_rule;

		/// <summary>
		/// Keeps the rule by reference, so every setter changes the rule inside the owning style
		/// sheet.
		/// </summary>
		internal Style( MivoVia.IStyleSheetRule rule ) {
			m_rule = rule;
		}

		/// <summary>
		/// Gets a reference to the parent of the existing style, or a null reference.
		/// </summary>
		public Style Parent {
			get {
				if( m_rule.ParentStyleSheetRule != null ) {
					// A new wrapper is made on each access, so two reads are not the same object.
					return new Style( m_rule.ParentStyleSheetRule );
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the name of the style to be created.
		/// </summary>
		public string Name {
			get {
				return m_rule.ClassName;
			}
		}

		/// <summary>
		/// Gets or sets the style value.
		/// </summary>
		public string Value {
			get {
				return m_rule.CSSText;
			}
			set {
				m_rule.CSSText = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the font name of the style.
		/// </summary>
		public object FontName {
			get {
				// The cast assumes the rule is the concrete StyleSheetRule and throws
				// InvalidCastException for any other implementation.
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsFontFamily ) {
					return null;
				}

				return m_rule.FontFamily;
			}
			set {
				// A value that is not a string becomes null.
				m_rule.FontFamily = value as string;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the font size value.
		/// </summary>
		public object FontSize {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsFontSize ) {
					return null;
				}

				return m_rule.FontSize;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.InheritsFontSize = true;
					return;
				}

				// Needs a boxed float; a boxed double or int throws InvalidCastException.
				m_rule.FontSize = (float)value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the style is Bold.
		/// </summary>
		public object FontBold {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsFontWeight ) {
					return null;
				}

				// Any weight other than Bold reads as false.
				return m_rule.FontWeight == MivoVia.ddFontWeightTypes.Bold ? true : false;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.FontWeight = MivoVia.ddFontWeightTypes.Inherit;
					return;
				}

				rule.FontWeight = (bool)value == true ? MivoVia.ddFontWeightTypes.Bold : MivoVia.ddFontWeightTypes.Normal;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the style is Italic.
		/// </summary>
		public object FontItalic {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsFontStyle ) {
					return null;
				}

				return ( m_rule.FontStyle & MivoVia.ddFontStyleTypes.Italic ) != 0 ? true : false;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.FontStyle = MivoVia.ddFontStyleTypes.Inherit;
					return;
				}

				rule.FontStyle = (bool)value == true ? MivoVia.ddFontStyleTypes.Italic : MivoVia.ddFontStyleTypes.Normal;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the style is Underline.
		/// </summary>
		public object FontUnderline {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration ) {
					return null;
				}

				return ( m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Underline ) != 0 ? true : false;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
					return;
				}

				// Underline and line-through share one decoration flag set, so the other flag is
				// read first and carried over.
				MivoVia.ddTextDecorationTypes prevVal = m_rule.TextDecoration;
				MivoVia.ddTextDecorationTypes val = (bool)value == true ?
					MivoVia.ddTextDecorationTypes.Underline :
					MivoVia.ddTextDecorationTypes.None;
				// Keeps strike-through when underline is changed; for example,
				// Underline|Linethrough set to false leaves Linethrough.
				if( ( prevVal & MivoVia.ddTextDecorationTypes.Linethrough ) != 0 ) {
					val |= MivoVia.ddTextDecorationTypes.Linethrough;
				}

				// Null clears both underline and strike-through back to inherit, since they share
				// one field.
				rule.TextDecoration = val;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the style is StrikeThrough.
		/// </summary>
		public object FontStrikeThrough {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration ) {
					return null;
				}

				return ( m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Linethrough ) != 0 ? true : false;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
					return;
				}

				MivoVia.ddTextDecorationTypes prevVal = m_rule.TextDecoration;
				MivoVia.ddTextDecorationTypes val = (bool)value == true ?
					MivoVia.ddTextDecorationTypes.Linethrough :
					MivoVia.ddTextDecorationTypes.None;
				// Keeps underline when strike-through is changed.
				if( ( prevVal & MivoVia.ddTextDecorationTypes.Underline ) != 0 ) {
					val |= MivoVia.ddTextDecorationTypes.Underline;
				}

				rule.TextDecoration = val;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the style is Font Vertical.
		/// </summary>
		public object FontVertical {
			get {
				if( ((MivoVia.StyleSheetRule)m_rule).InheritsFontVertical ) {
					return null;
				}
				return m_rule.DdVerticalFont == MivoVia.ddVerticalFontStyles.True ? true : false;
			}
			set {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( value == null ) {
					rule.DdVerticalFont = MivoVia.ddVerticalFontStyles.Inherit;
					return;
				}

				rule.DdVerticalFont = (bool)value == true ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
			}
		}


		/// <summary>
		/// Gets or sets the BackColor of an object.
		/// </summary>
		public object BackColor {
			get {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( rule.InheritsBackColor ) {
					return null;
				}
				return rule.BackColor;
			}
			set {
				// Null sets Color.Empty rather than an inherit flag; whether that counts as
				// inheriting depends on the rule.
				m_rule.BackColor = value == null ? Color.Empty : (Color)value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the TextColor of an object.
		/// </summary>
		public object ForeColor {
			get {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( rule.InheritsForeColor ) {
					return null;
				}
				return rule.ForeColor;
			}
			set {
				m_rule.ForeColor = value == null ? Color.Empty : (Color)value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the alignment of a text.
		/// </summary>
		public object Alignment {
			get {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( rule.InheritsTextAlign ) {
					return null;
				}

				// Any other stored value reads as Left.
				switch( rule.TextAlign ) {
					case MivoVia.ddTextAlignTypes.Center:
						return TextAlignment.Center;
					case MivoVia.ddTextAlignTypes.Right:
						return TextAlignment.Right;
					case MivoVia.ddTextAlignTypes.Left:
						return TextAlignment.Left;
					case MivoVia.ddTextAlignTypes.Justify:
						return TextAlignment.Justify;
				}
				return TextAlignment.Left;
			}
			set {
				if( value == null ) {
					m_rule.TextAlign = MivoVia.ddTextAlignTypes.Inherit;
					return;
				}

				// Needs a boxed TextAlignment; other values are ignored and keep the old
				// alignment.
				switch( (TextAlignment)value ) {
					case TextAlignment.Left:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Left;
						break;
					case TextAlignment.Right:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Right;
						break;
					case TextAlignment.Center:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Center;
						break;
					case TextAlignment.Justify:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Justify;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the vertical alignment of a text.
		/// </summary>
		public object VerticalAlignment {
			get {
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if( rule.InheritsVerticalAlign ) {
					return null;
				}

				// Any other stored value reads as Top.
				switch( rule.VerticalAlign ) {
					case MivoVia.ddVerticalAlignTypes.Middle:
						return VerticalTextAlignment.Middle;
					case MivoVia.ddVerticalAlignTypes.Bottom:
						return VerticalTextAlignment.Bottom;
					case MivoVia.ddVerticalAlignTypes.Top:
						return VerticalTextAlignment.Top;

				}
				return VerticalTextAlignment.Top;
			}
			set {
				if( value == null ) {
					m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Inherit;
					return;
				}

				switch( (VerticalTextAlignment)value ) {
					case VerticalTextAlignment.Top:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Top;
						break;
					case VerticalTextAlignment.Middle:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Middle;
						break;
					case VerticalTextAlignment.Bottom:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Bottom;
						break;
				}
			}
		}

		public object CharacterSet
		{
			get 
			{
				byte charset;
				// When the stored charset is missing or not a byte, the getter returns 1.
				if(!byte.TryParse(((MivoVia.StyleSheetRule)m_rule).DdCharset, out charset))
				charset = 1;
				return charset;
			}
			set 
			{
				// Needs a boxed byte; null is ignored and leaves the stored charset as it is.
				if(value!=null)
				m_rule.DdCharset=((int)((byte)value)).ToString();
			}
		}
	}
}
