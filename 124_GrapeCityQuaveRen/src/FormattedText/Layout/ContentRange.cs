using System;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	/// <summary>
	/// Contains reference to a XmlElement
	///   Source Element: reference for underling DOM structure (which for now is placed under a Canvas)
	/// </summary>
	internal class ContentRange
	{
		private XmlNode mNode;

		/// <summary>
		/// Create a new ContentXmlRange
		/// </summary>
		/// <param name="element">Element</param>
		public ContentRange(XmlNode element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			mNode = element;
		}

		/// <summary>
		/// Get the current element
		/// </summary>
		public virtual XmlNode Element
		{
			get { return mNode; }
		}


		public override string ToString()
		{
			return "ContentRange {Element:<" + Element.LocalName + ">" + Element.Value + "</" + Element.LocalName + ">}";
		}

		/// <summary>
		/// Create a new content range; simular to 'Text' or 'Image'...
		/// </summary>
		public static ContentRange Create(XmlNode element)
		{
			// Checked before the XmlText test, so any node whose local name is "img", in any case,
			// becomes an ImageContentRange.
			if ("img".Equals(element.LocalName, StringComparison.InvariantCultureIgnoreCase))
			{
				// The "as" cast yields null for an "img" node that is not a CssXmlElement.
				return new ImageContentRange(element as SharpVectors.Dom.Css.CssXmlElement);
			}
			else if (element is XmlText)
			{
				// The range covers the whole text, from 0 to the value's length.
				return new TextContentRange(element as XmlText, 0, element.Value.Length);
			}

			// Comments, processing instructions and other elements fall back to a plain range over
			// the node.
			return new ContentRange(element);
		}

	}
}
