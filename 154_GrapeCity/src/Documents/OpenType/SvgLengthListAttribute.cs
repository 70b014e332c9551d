/*
 * Parses a whitespace-separated list of non-negative SVG lengths, stores it and adds this instance
 * to the attribute list. WriteTo writes the lengths back, separated by single spaces.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgLengthListAttribute : SvgAttribute
    {
        private List<SvgLength> _values;

        internal SvgLengthListAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgLengthListAttribute(AttributeType)
            {
                _values = _values,
            };
        }

        public List<SvgLength> Lengths
        {
            get { return _values; }
            internal set { _values = value; }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            var values = SvgParsing.SplitWhitespace(attributeValue);
            int num = values.Length;
            var list = new List<SvgLength>(num);
            for (int i = 0; i < num; i++)
            {
                var value = SvgLength.TryParse(values[i]);
                // A single unparsable or negative entry throws for the whole value, so the stored
                // list is never partly filled.
                if (value == null || !value.Value.IsNonNegative())
                {
                    throw SvgException.ParseValue(attributeValue, "SvgLengthListAttribute");
                }
                list.Add(value.Value);
            }
            // The stored list is replaced only after every entry has parsed, and Parse returns
            // true whenever it does not throw.
            _values = list;
            GetAttributeAddPoint(ref attributes).Add(this);
            return true;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            var values = _values;
            int num = values.Count;
            // An empty list writes no attribute at all rather than an empty one.
            if (num > 0)
            {
                writer.WriteStartAttribute(null, AttributeName, null);
                // The first length is written without a separator, and each later one is preceded
                // by a single space.
                writer.WriteString(values[0].ToString());
                for (int i = 1; i < num; i++)
                {
                    writer.WriteString(" ");
                    writer.WriteString(values[i].ToString());
                }
                writer.WriteEndAttribute();
            }
        }
    }
}
