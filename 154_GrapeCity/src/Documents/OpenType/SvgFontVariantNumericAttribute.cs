/*
 * Parses the font-variant-numeric value into the numeric flags of the list's shared
 * SvgFontVariantAttribute, adding a new one when the list has none and returning true only then.
 * Only the numeric sub-value is reset and rebuilt; caps, east-asian, ligatures and position are
 * left as they were.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgFontVariantNumericAttribute : SvgKeywordAttribute
    {
        internal SvgFontVariantNumericAttribute()
            : base(SvgAttributeType.FontVariantNumeric)
        {
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            attributeValue = attributeValue.Trim().ToLowerInvariant();
            if (attributeValue.Length == 0)
            {
                attributeValue = "initial";
            }
            else if (attributeValue == "inherit")
            {
                // "inherit" returns false and leaves the list unchanged.
                return false;
            }
            bool written = false;
            var value = (SvgFontVariantAttribute)(GetAttribute(attributes, SvgAttributeType.FontVariant));
            if (value == null)
            {
                value = new SvgFontVariantAttribute();
                GetAttributeAddPoint(ref attributes).Add(value);
                written = true;
            }

            // Reset first. Because "none" is also treated as normal below, there is no separate
            // no-numeric state.
            value.Numeric = SvgFontVariantNumeric.Normal;

            if (attributeValue == "normal" || attributeValue == "initial" || attributeValue == "none")
                return written;

            var keywords = KEYWORDS_FONT_VARIANT_NUMERIC;
            var values = SvgParsing.SplitWords(attributeValue);
            // Words OR their flags together, so order and repeats do not matter. Any unknown word
            // throws, and the exception reports the whole value.
            foreach (var attrVal in values)
            {
                bool parsed = false;
                for (int i = 1; i < keywords.Length; i++)
                {
                    if (keywords[i] == attrVal)
                    {
                        value.Numeric |= SVG_FONT_VARIANT_NUMERIC[i];
                        parsed = true;
                        break;
                    }
                }
                if (!parsed)
                {
                    throw SvgException.ParseValue(attributeValue, AttributeName);
                }
            }

            return written;
        }
    }
}
