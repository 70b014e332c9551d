/*
 * Represents the SVG style element; it declares no attributes, so parsing and writing attributes
 * do nothing, and copying only creates a new instance through CloneTo.
 */
using System.Xml;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/styling.html#StyleElement

	internal class SvgStyleElement : SvgElement
	{
		public const string SvgName = "style";

		public SvgStyleElement()
			: base(SvgElementType.Style)
		{ }

		public override string ElementName => SvgName;

		internal override void ParseAttributes(XmlReader r, GcSvgDocument doc)
		{
		}

		internal override void WriteAttributes()
		{
		}

		internal override SvgElement CreateCopy()
		{
			return CloneTo(new SvgStyleElement());
		}
	}
}
