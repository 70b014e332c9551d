/*
 * Wraps one SvgPaint for an attribute. Parse stores the result of SvgPaint.TryParse and adds this
 * instance to the list. WriteTo writes the paint's ToString text.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgPaintAttribute : SvgAttribute
    {
        private SvgPaint _value;

        internal SvgPaintAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgPaintAttribute(AttributeType)
            {
                _value = _value,
            };
        }

        public SvgPaint Paint
        {
            get { return _value; }
            internal set { _value = value; }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            var value = SvgPaint.TryParse(attributeValue);
            // A null parse result returns false and leaves both the list and the stored paint
            // unchanged.
            if (value != null)
            {
                _value = value;
                GetAttributeAddPoint(ref attributes).Add(this);
                return true;
            }
            return false;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            writer.WriteAttributeString(AttributeName, _value.ToString());
        }
    }
}
