/*
 * Base for keyword attributes such as SvgFontVariantCapsAttribute, which keep their parsed value
 * in a different attribute object. Clone returns null, and WriteTo writes nothing.
 */
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class SvgKeywordAttribute : SvgAttribute
    {
        protected SvgKeywordAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return null;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
        }
    }
}
