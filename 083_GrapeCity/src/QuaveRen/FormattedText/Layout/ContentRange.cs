/*
 * Wraps one XML node as a piece of content for layout. Create picks the kind of range: an element
 * named img, in any letter case, gives an ImageContentRange; a text node gives a TextContentRange
 * spanning its whole value; anything else gives a plain ContentRange.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	internal class ContentRange
	{
		private XmlNode mNode;

		public ContentRange(XmlNode element)
		{
			// Null is rejected, so Element is never null for this class.
			if (element == null)
				throw new ArgumentNullException("element");
			mNode = element;
		}

		public override string ToString()
		{
			return "ContentRange {Element:<" +
				Element.LocalName +
				">" + Element.Value + "</" + Element.LocalName + ">}";
		}

		public static ContentRange Create(XmlNode element)
		{
			if (string.Compare("img", element.LocalName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				return new ImageContentRange(element as CssXmlElement);
			if (element is XmlText)
				return new TextContentRange(element as XmlText, 0, element.Value.Length);
			return new ContentRange(element);
		}

		public virtual XmlNode Element
		{
			get { return mNode; }
		}
	}
}
