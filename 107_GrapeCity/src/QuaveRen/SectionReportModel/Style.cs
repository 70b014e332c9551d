/*
 * Wraps a style sheet rule so report code can read and write its font, color, alignment and
 * character-set settings as loosely typed objects, where null usually means the value is inherited
 * from the parent rule. The only state is the wrapped rule: every getter reads it and every setter
 * writes it at once, so two Style objects over the same rule see each other's changes. Most
 * getters check the rule's matching Inherits flag first and return null in that case. Setters turn
 * null into the rule's Inherit value and map report enums onto the rule's own enums.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using MivoVia;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// An instance of the Style class represents a collection of property and value pairs that define 
    /// style attributes that can be applied to the fields in the report.
    /// </summary>
    public class Style
    {
        /// <summary>
        /// The wrapped rule. Most accessors cast it to StyleSheetRule, so a rule of any other
        /// IStyleSheetRule type makes them throw InvalidCastException.
        /// </summary>
        private readonly IStyleSheetRule m_rule;

        internal Style(IStyleSheetRule rule)
        {
            m_rule = rule;
        }

        /// <summary>
        /// Indicates the parent style or null if this style has no parent.
        /// </summary>
        public Style Parent
        {
            get
            {
                // Builds a new wrapper on every read, so two reads of Parent never return the same
                // reference, even though both wrap the same parent rule.
                if (m_rule.ParentStyleSheetRule != null)
                    return new Style(m_rule.ParentStyleSheetRule);
                else
                    return null;
            }
        }
        /// <summary>
        /// Property to get Name of Style
        /// </summary>
        public string Name
        {
            get { return m_rule.ClassName; }
        }
        /// <summary>
        /// Property to get/set style attributes that can make changes to fields.
        /// </summary>
        public string Value
        {
            // Raw CSS text of the rule. Setting it replaces the whole declaration at once, rather
            // than one attribute at a time as the typed properties below do.
            get { return m_rule.CSSText; }
            set { m_rule.CSSText = value; }
        }
        /// <summary>
        /// Property to get/set FontName of the style
        /// </summary>
        public object FontName
        {
            get
            {
                // A null result means the family comes from the parent, not that no font is set.
                if (((StyleSheetRule)m_rule).InheritsFontFamily)
                {
                    return null;
                }
                else
                {
                    return m_rule.FontFamily;
                }
            }

            set
            {
                // The `as` cast turns any non-string value, such as a Font object, into null
                // before it is stored.
                m_rule.FontFamily = value as string;
            }
        }
        /// <summary>
        /// Property to get/set FontSize of the style
        /// </summary>
        public object FontSize
        {
            get
            {
                if (((StyleSheetRule)m_rule).InheritsFontSize)
                {
                    return null;
                }
                else
                {
                    return m_rule.FontSize;
                }
            }

            set
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                // Null marks the size as inherited and leaves the stored size as it is.
                if (value == null)
                {
                    r.InheritsFontSize = true;
                }
                else
                {
                    // Unboxing requires a boxed float: a boxed double such as 10.0 throws
                    // InvalidCastException, while 10f works.
                    m_rule.FontSize = (float)value;
                }
            }
        }
        /// <summary>
        /// Property to get/set FontBold of the style
        /// </summary>
        public object FontBold
        {
            get
            {
                if (((StyleSheetRule)m_rule).InheritsFontWeight)
                {
                    return null;
                }
                else
                {
                    // Only an exact Bold weight reads as true. Any other explicit weight reads as
                    // false.
                    if (m_rule.FontWeight == ddFontWeightTypes.Bold)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            set
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                if (value == null)
                {
                    // Null stores the Inherit weight, which the getter then reports as null again.
                    r.FontWeight = ddFontWeightTypes.Inherit;
                }
                else
                {
                    r.FontWeight = (ddFontWeightTypes)((bool)value ? ddFontWeightTypes.Bold : ddFontWeightTypes.Normal);
                }
            }
        }
        /// <summary>
        /// Property to get/set FontItalic of the style
        /// </summary>
        public object FontItalic
        {
            get
            {
                if (((StyleSheetRule)m_rule).InheritsFontStyle)
                {
                    return null;
                }
                else
                {
                    // Italic is tested as a flag bit, so it reads as true even when other style
                    // bits are set beside it.
                    if ((m_rule.FontStyle & ddFontStyleTypes.Italic) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            set
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                if (value == null)
                {
                    r.FontStyle = ddFontStyleTypes.Inherit;
                }
                else
                {
                    // False stores Normal, which clears every style bit, not just Italic.
                    r.FontStyle = (ddFontStyleTypes)((bool)value ? ddFontStyleTypes.Italic : ddFontStyleTypes.Normal);
                }
            }
        }

        /// <summary>
        /// Returns null either when the decoration is inherited or when this rule's setting for the
        /// flag matches the parent's. Only a real difference from the parent comes back as true or
        /// false.
        /// </summary>
        private bool? GetTextDecoration(ddTextDecorationTypes textDecorationType)
        {
            StyleSheetRule r = (StyleSheetRule)m_rule;
            if (r.InheritsTextDecoration)
            {
                return null;
            }
            else
            {
                bool res = (m_rule.TextDecoration & textDecorationType) != 0;
                // The comparison uses lifted nullable semantics. For example, res false with par
                // null gives par != res as true, so false is returned. Res true with par true
                // returns null.
                bool? par = r.GetParentTextDecoration(textDecorationType);
                if (par != res)
                {
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets one decoration flag and keeps only the other named flag. Any further decoration
        /// bits already on the rule are dropped when the new value is written.
        /// </summary>
        private void SetTextDecoration(bool? value, ddTextDecorationTypes textDecorationType, ddTextDecorationTypes otherTextDecorationType)
        {
            StyleSheetRule r = (StyleSheetRule)m_rule;
            if (value == null)
            {
                r.TextDecoration = ddTextDecorationTypes.Inherit;
            }
            else
            {
                // Example: if the rule holds Linethrough and Underline is set to true, v becomes
                // Underline and then Underline | Linethrough. Setting Underline to false instead
                // leaves just Linethrough.
                ddTextDecorationTypes v = value.Value ? textDecorationType : ddTextDecorationTypes.None;
                if ((m_rule.TextDecoration & otherTextDecorationType) != 0)
                {
                    v = v | otherTextDecorationType;
                }
                r.TextDecoration = v;
            }
        }
        /// <summary>
        /// Property to get/set FontUnderline of the style
        /// </summary>
        public object FontUnderline
        {
            get { return GetTextDecoration(ddTextDecorationTypes.Underline); }
            // Casting to bool? accepts a boxed bool or null. Any other type throws
            // InvalidCastException.
            set { SetTextDecoration((bool?)value, ddTextDecorationTypes.Underline, ddTextDecorationTypes.Linethrough); }
        }
        /// <summary>
        /// Property to get/set FontStrikeThrough of the style
        /// </summary>
        public object FontStrikeThrough
        {
            get { return GetTextDecoration(ddTextDecorationTypes.Linethrough); }
            set { SetTextDecoration((bool?)value, ddTextDecorationTypes.Linethrough, ddTextDecorationTypes.Underline); }
        }
        /// <summary>
        /// Property to get/set FontVertical of the style
        /// </summary>
		public object FontVertical
		{
			get 
			{
				if (((StyleSheetRule)m_rule).InheritsFontVertical)
				{
					return null;
				}
				else
				{
                    // Only the True style reads as true. Any other non-inherited value reads as
                    // false.
                    if (m_rule.DdVerticalFont == ddVerticalFontStyles.True)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			set 
			{
                StyleSheetRule r = (StyleSheetRule)m_rule;
				if (value == null)
				{
					r.DdVerticalFont = ddVerticalFontStyles.Inherit;
				}
				else
				{

                    // False is stored as the explicit False style, not as Inherit, so the getter
                    // reports it as false rather than null.
                    r.DdVerticalFont = (ddVerticalFontStyles)((bool)value ? ddVerticalFontStyles.True : ddVerticalFontStyles.False);
				}
			}
		}
        /// <summary>
        /// Property to get/set BackColor of the style
        /// </summary>
        public object BackColor
        {
            get
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                // When the color is not inherited, it is returned as a boxed Color, so callers
                // must unbox to Color.
                if (r.InheritsBackColor)
                    return null;
                Color c = r.BackColor;
                return c;
            }
            set
            {
                // Null is stored as Color.Empty instead of an Inherit marker, unlike the
                // enum-backed properties. A non-null value must be a boxed Color or the cast
                // throws.
                m_rule.BackColor = value == null ? Color.Empty : (Color)value;
            }
        }
        /// <summary>
        /// Property to get/set ForeColor of the style
        /// </summary>
        public object ForeColor
        {
            get
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                if (r.InheritsForeColor)
                    return null;
                return r.ForeColor;
            }
            set
            {
                // Same null handling as BackColor: null becomes Color.Empty.
                m_rule.ForeColor = value == null ? Color.Empty : (Color)value;
            }
        }

        /// <summary>
        /// Property to get/set Alignment of the style
        /// </summary>
        public object Alignment
        {
            get
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                if (r.InheritsTextAlign)
                    return null;
                ddTextAlignTypes type = r.TextAlign;
                switch (type)
                {
                    case ddTextAlignTypes.Left:
                    // Any rule value outside the four listed cases, other than Inherit, which is
                    // handled above, reads as Left.
                    default:
                        return TextAlignment.Left;
                    case ddTextAlignTypes.Center:
                        return TextAlignment.Center;
                    case ddTextAlignTypes.Right:
                        return TextAlignment.Right;
                    case ddTextAlignTypes.Justify:
                        return TextAlignment.Justify;

                }
            }
            set
            {
                if (value == null)
                {
                    m_rule.TextAlign = ddTextAlignTypes.Inherit;
                    return;
                }
                // A non-null value must be a boxed TextAlignment. An undefined member falls to the
                // default branch and leaves the rule unchanged.
                TextAlignment t = (TextAlignment)value;
                switch (t)
                {
                    default:
                        return;
                    case TextAlignment.Left:
                        m_rule.TextAlign = ddTextAlignTypes.Left;
                        break;
                    case TextAlignment.Right:
                        m_rule.TextAlign = ddTextAlignTypes.Right;
                        break;
                    case TextAlignment.Center:
                        m_rule.TextAlign = ddTextAlignTypes.Center;
                        break;
                    case TextAlignment.Justify:
                        m_rule.TextAlign = ddTextAlignTypes.Justify;
                        break;
                }
            }
        }
        /// <summary>
        /// Property to get/set VerticalAlignment of the style
        /// </summary>
        public object VerticalAlignment
        {
            get
            {
                StyleSheetRule r = (StyleSheetRule)m_rule;
                if (r.InheritsVerticalAlign)
                    return null;
                ddVerticalAlignTypes type = r.VerticalAlign;
                switch (type)
                {
                    case ddVerticalAlignTypes.Top:
                    // Any rule value other than Middle and Bottom reads as Top.
                    default:
                        return VerticalTextAlignment.Top;
                    case ddVerticalAlignTypes.Middle:
                        return VerticalTextAlignment.Middle;
                    case ddVerticalAlignTypes.Bottom:
                        return VerticalTextAlignment.Bottom;
                }
            }
            set
            {
                if (value == null)
                {
                    m_rule.VerticalAlign = ddVerticalAlignTypes.Inherit;
                    return;
                }
                // An undefined VerticalTextAlignment member leaves the rule unchanged, as in
                // Alignment.
                VerticalTextAlignment t = (VerticalTextAlignment)value;
                switch (t)
                {
                    default:
                        return;
                    case VerticalTextAlignment.Top:
                        m_rule.VerticalAlign = ddVerticalAlignTypes.Top;
                        break;
                    case VerticalTextAlignment.Middle:
                        m_rule.VerticalAlign = ddVerticalAlignTypes.Middle;
                        break;
                    case VerticalTextAlignment.Bottom:
                        m_rule.VerticalAlign = ddVerticalAlignTypes.Bottom;
                        break;
                }
            }
        }
        /// <summary>
        /// Property to get/set character set of Style
        /// </summary>
        public object CharacterSet
        {
            get
            {
                byte num;
                // The character set is kept on the rule as text. When that text fails to parse as
                // a byte, including null or out-of-range text such as "300", the getter returns 1.
                if (!byte.TryParse(((StyleSheetRule)m_rule).DdCharset, out num))
                    num = 1;
                return num;
            }
            set
            {
                // Null is ignored and keeps the current value. Otherwise the value must be a boxed
                // byte and is stored as its decimal text, so (byte)128 becomes "128".
                if (value != null)
                    m_rule.DdCharset = ((byte)value).ToString();
            }
        }
    }
}
