/*
 * Stores one SVG length for an attribute and checks it against the unit flags given at
 * construction. Parse goes through the Length setter, so a parsed length whose units the mode does
 * not allow throws instead of returning false. WriteTo either writes the length as an XML
 * attribute or, when the mode carries the Overridable flag, hands the text to the owning element.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgLengthAttribute : SvgAttribute
    {
        private readonly SvgUnitFlags _mode;

        internal SvgLengthAttribute(SvgAttributeType type, SvgUnitFlags mode)
            : base(type)
        {
            _mode = mode;
        }

        internal override SvgAttribute Clone()
        {
            // The clone copies the field directly and skips validation, because the value already
            // passed it when it was set.
            return new SvgLengthAttribute(AttributeType, _mode)
            {
                _value = _value,
            };
        }

        private SvgLength _value;
        public SvgLength Length
        {
            get { return _value; }
            internal set
            {
                // Every assignment through this setter is checked; a rejected length throws and
                // leaves the old value in place.
                if (!value.Validate(_mode))
                    throw SvgException.LengthNotAllowed(value, this.AttributeType.ToString());

                _value = value;
            }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            // Unparsable text returns false and adds nothing. A parsed value is stored through the
            // validating setter, and this instance is added.
            var value = SvgLength.TryParse(attributeValue);
            if (value != null)
            {
                Length = value.Value;
                GetAttributeAddPoint(ref attributes).Add(this);
                return true;
            }
            return false;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            if ((_mode & SvgUnitFlags.Overridable) == 0)
            {
                writer.WriteStartAttribute(null, AttributeName, null);
                writer.WriteString(_value.ToString());
                writer.WriteEndAttribute();
            }
            else
            {
                // work around to support overridable attributes
                owner.SetOverrideAttributeValue(AttributeName, _value.ToString());
            }
        }
    }
}
