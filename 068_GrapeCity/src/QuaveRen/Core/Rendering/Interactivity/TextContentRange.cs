/*
 * Marks a span of characters in a node's Value by start index and length; Text slices the node's
 * current string on each read.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Represents a range of text within an element.
	/// </summary>
	internal class TextContentRange : ContentRangeBase
	{
		readonly int startIndex;
		int length;

		public TextContentRange(XmlText element, int textStartIndex, int textLength) : base(element)
		{
			startIndex = textStartIndex;
			length = textLength;
		}

		public TextContentRange(XmlNode element, int textStartIndex, int textLength) : base(element)
		{
			startIndex = textStartIndex;
			length = textLength;
		}

		public int TextStartIndex
		{
			get { return startIndex; }
		}

		public int TextLength
		{
			get { return length; }
			// Only the length can change after construction, so a range grows or shrinks at its
			// end.
			set { length = value; }
		}

		public virtual string Text
		{
			// Substring throws ArgumentOutOfRangeException if the span runs past the end of
			// Element.Value.
			get { return Element.Value.Substring(TextStartIndex, TextLength); }
		}

		public XmlText ElementAsXmlText => (XmlText)Element;

		public override string ToString()
		{
			return "TextContentRange {" + Text + "}";
		}
	}
}
