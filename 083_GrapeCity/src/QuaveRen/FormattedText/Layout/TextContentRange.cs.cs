/*
 * Marks a slice of an XML node's text by a start index and a length, and builds the substring when
 * asked. The unbound subclass slices its own stored string instead, while still passing a node to
 * the base range.
 */
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	internal class TextContentRange:ContentRange
	{
		#region Fields
		int mTextStartIndex;
		int mTextLength;
		#endregion

		#region Constructor
		public TextContentRange( XmlText element, int textStartIndex, int textLength):base(element)
		{
			mTextStartIndex=textStartIndex;
			mTextLength=textLength;
		}

		public TextContentRange( System.Xml.XmlNode element, int textStartIndex, int textLength):base(element)
		{
			mTextStartIndex=textStartIndex;
			mTextLength=textLength;
		}
		#endregion

		#region Methods
		public int TextStartIndex { get { return this.mTextStartIndex; } }
		public int TextLength { get { return this.mTextLength; } set { this.mTextLength = value; } }

		public virtual String Text
		{
			get
			{
				// Substring throws ArgumentOutOfRangeException when start plus length runs past
				// the end of the node's value. For example, start 3 with length 4 on a 5-character
				// value throws.
				return this.Element.Value.Substring(TextStartIndex,TextLength);
			}
		}

		public XmlText ElementAsXmlText
		{
			get
			{
				// Throws InvalidCastException when the range was built through the XmlNode
				// overload with a node that is not XmlText.
				return (XmlText)this.Element;
			}
		}

		public override string ToString()
		{
			return "TextContentRange {"+Text+"}";
		}
		#endregion
	}
	
	/// <summary>
	/// This class is designed for inserting unbound text into bound text
	/// </summary>
	internal class UnboundTextContentRange: TextContentRange
	{
		#region Fields
		private String _Text;
		#endregion

		#region Constructor
		public UnboundTextContentRange(	String text, int textStartIndex, int textLength, XmlNode element):
			base(element, textStartIndex, textLength)
		{
			_Text = text;
		}
		#endregion

		#region Methods
		public override string Text
		{
			get
			{
				// Slices the string given to the constructor, so the node's value is not read
				// here.
				return _Text.Substring(TextStartIndex,TextLength);
			}
		}

		public string FullText { get { return _Text; } }

		public override string ToString()
		{
			return "UnboundTextContentRange {"+Text+"}";
		}
		#endregion
	}
}
