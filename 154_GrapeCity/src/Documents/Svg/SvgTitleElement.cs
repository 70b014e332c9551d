/*
 * Represents the SVG title element. Its static attribute table holds only the common SVG
 * attributes from InitAttributeCreators_SVGAttribute and is shared by parsing and writing, and
 * CreateCopy clones into a new title element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/struct.html#TitleElement

	internal class SvgTitleElement : SvgElement
	{
		public const string SvgName = "title";

		public SvgTitleElement()
			: base(SvgElementType.Title)
		{ }

		public override string ElementName => SvgName;

		private static readonly Dictionary<string, Func<SvgAttribute>> attributeCreators;

		static SvgTitleElement()
		{
			attributeCreators = BuildAttributeMap();
		}

		internal override void ParseAttributes(XmlReader r, GcSvgDocument doc)
		{
			ProcessXmlAttributes(r, doc, attributeCreators);
		}

		internal override void WriteAttributes()
		{
			SaveXmlAttributes(attributeCreators);
		}

		internal override SvgElement CreateCopy()
		{
			return CloneTo(new SvgTitleElement());
		}

		internal static Dictionary<string, Func<SvgAttribute>> BuildAttributeMap()
		{
			return InitAttributeCreators_SVGAttribute();
		}
	}
}
