/*
 * Parses a whitespace-separated list of floats, stores it and adds this instance to the attribute
 * list. WriteTo writes the numbers back through SvgParsing.ToNiceString, joined by single spaces.
 * Unlike the length list, this list does not restrict the sign of its values.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgNumberListAttribute : SvgAttribute
    {
        private List<float> _values;

        internal SvgNumberListAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgNumberListAttribute(AttributeType)
            {
                _values = _values,
            };
        }

        public List<float> Numbers
        {
            get { return _values; }
            internal set { _values = value; }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            var values = SvgParsing.SplitWhitespace(attributeValue);
            int num = values.Length;
            var list = new List<float>(num);
            for (int i = 0; i < num; i++)
            {
                float value;
                // Any entry that fails to parse throws for the whole value; negative numbers are
                // accepted.
                if (!SvgParsing.TryParseFloat(values[i], out value))
                {
                    throw SvgException.ParseValue(attributeValue, "SvgNumberListAttribute");
                }
                list.Add(value);
            }
            // The stored list is replaced only after every entry has parsed, and Parse always
            // returns true when it does not throw.
            _values = list;
            GetAttributeAddPoint(ref attributes).Add(this);
            return true;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            var values = _values;
            int num = values.Count;
            // An empty list writes no attribute.
            if (num > 0)
            {
                writer.WriteStartAttribute(null, AttributeName, null);
                // The first number is written without a separator and each later one after a
                // single space, which is the form Parse splits on.
                writer.WriteString(SvgParsing.ToNiceString(values[0]));
                for (int i = 1; i < num; i++)
                {
                    writer.WriteString(" ");
                    writer.WriteString(SvgParsing.ToNiceString(values[i]));
                }
                writer.WriteEndAttribute();
            }
        }
    }
}
