/*
 * A text range over a separately held string rather than the node's value; the node is kept only
 * as the range's element.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Represents a range of text within an element.
	/// </summary>
	internal class UnboundTextContentRange : TextContentRange
	{
		readonly string unboundText;

		public UnboundTextContentRange(string text, int textStartIndex, int textLength, XmlNode element) 
			: base(element, textStartIndex, textLength)
		{
			unboundText = text;
		}
		public override string Text
		{
			// Indexes into the stored string, not Element.Value, so start and length refer to that
			// string.
			get { return unboundText.Substring(TextStartIndex, TextLength); }
		}

		public string FullText => unboundText;

		public override string ToString()
		{
			return "UnboundTextContentRange {" + Text + "}";
		}
	}
}
