/*
 * Parses an opacity number, clamps it to the range 0 to 1 and writes it back as a number. Parse
 * updates an attribute of the same type already in the list when there is one, and only otherwise
 * adds this instance. The constructor's type argument lets this one class serve several attribute
 * types, each with its own entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgOpacityAttribute : SvgAttribute
    {
        private float _value;

        internal SvgOpacityAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgOpacityAttribute(AttributeType)
            {
                _value = _value,
            };
        }

        public float Opacity
        {
            get { return _value; }
            // Clamps to the range 0 to 1: 1.5 becomes 1, and -0.2 becomes 0.
            internal set { _value = Math.Max(0, Math.Min(1, value)); }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            attributeValue = attributeValue.Trim();
            if (attributeValue.Length == 0)
            {
                // Blank text counts as "initial", which sets full opacity below.
                attributeValue = "initial";
            }
            else if (StringEqualsCaseInsensitive(attributeValue, "inherit"))
            {
                // "inherit" removes any attribute of this type from the list and adds nothing.
                RemoveAttributeForInheritedValue(attributes, AttributeType);
                return false;
            }

            bool written = false;
            // The lookup uses this instance's own AttributeType, so each attribute type built with
            // this class keeps a separate entry.
            var value = (SvgOpacityAttribute)(GetAttribute(attributes, AttributeType));
            if (value == null)
            {
                value = this;
                GetAttributeAddPoint(ref attributes).Add(this);
                written = true;
            }

            // "initial" and "none" both mean opacity 1, and both are matched case-insensitively.
            if (StringEqualsCaseInsensitive(attributeValue, "initial") ||
                StringEqualsCaseInsensitive(attributeValue, "none"))
            {
                value.Opacity = 1;
                return written;
            }

            float number;
            // Returns true only when this instance was the one added; updating an existing entry
            // returns false.
            if (SvgParsing.TryParseFloat(attributeValue, out number))
            {
                value.Opacity = number;
                return written;
            }

            // Text that is neither a keyword nor a number throws.
            throw SvgException.ParseValue(attributeValue, "SvgOpacityAttribute");
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            writer.WriteAttributeString(AttributeName, SvgParsing.ToNiceString(_value));
        }
    }
}
