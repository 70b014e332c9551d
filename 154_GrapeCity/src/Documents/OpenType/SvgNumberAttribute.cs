/*
 * Stores one float for an attribute. When the constructor allows it, the keyword "none" is kept as
 * NaN. WriteTo maps that NaN back to "none" and writes every other value through
 * SvgParsing.ToNiceString.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgNumberAttribute : SvgAttribute
    {
        private float _value;
        private readonly bool _noneAllowed;

        internal SvgNumberAttribute(SvgAttributeType type, bool noneAllowed)
            : base(type)
        {
            _noneAllowed = noneAllowed;
        }

        internal override SvgAttribute Clone()
        {
            return new SvgNumberAttribute(AttributeType, _noneAllowed)
            {
                _value = _value,
            };
        }

        /// <summary>
        /// Reports whether "none" is accepted by Parse and written back by WriteTo.
        /// </summary>
        internal bool AllowNone => _noneAllowed;

        public float Number
        {
            get { return _value; }
            internal set { _value = value; }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            attributeValue = attributeValue.Trim();
            int len = attributeValue.Length;
            // Blank text returns false and adds nothing.
            if (len > 0)
            {
                // "none" is matched case-insensitively and is accepted only when allowed;
                // otherwise it falls through to number parsing and throws.
                if (_noneAllowed && StringEqualsCaseInsensitive(attributeValue, "none"))
                {
                    _value = float.NaN;
                    GetAttributeAddPoint(ref attributes).Add(this);
                    return true;
                }
                if (SvgParsing.TryParseFloat(attributeValue, out _value))
                {
                    GetAttributeAddPoint(ref attributes).Add(this);
                    return true;
                }
                // Non-empty text that is neither an accepted "none" nor a number throws rather
                // than returning false.
                throw SvgException.ParseValue(attributeValue, "SvgNumberAttribute");
            }
            return false;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            var s = _noneAllowed && float.IsNaN(_value) ? "none" : SvgParsing.ToNiceString(_value);
            writer.WriteAttributeString(AttributeName, s);
        }
    }
}
