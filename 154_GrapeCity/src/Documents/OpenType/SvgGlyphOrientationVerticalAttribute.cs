/*
 * Translates the glyph-orientation-vertical value into the text-orientation attribute instead of
 * storing a value of its own. "auto", "initial" and "none" become Mixed, "0" or "0deg" become
 * Upright, and "90" or "90deg" become Sideways. The result is written into an existing
 * text-orientation attribute in the list, or into a new one that is then added.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    // This is a presentation attribute that syncs with text-orientation.
    internal class SvgGlyphOrientationVerticalAttribute : SvgKeywordAttribute
    {
        internal SvgGlyphOrientationVerticalAttribute()
            : base(SvgAttributeType.GlyphOrientationVertical)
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
                // "inherit" removes any text-orientation attribute, because that attribute is
                // where this value is kept.
                SvgAttribute.RemoveAttributeForInheritedValue(attributes, SvgAttributeType.TextOrientation);
                return false;
            }

            SvgTextOrientation value;
            if (attributeValue == "auto" || attributeValue == "initial" || attributeValue == "none")
            {
                value = SvgTextOrientation.Mixed;
            }
            else if (attributeValue == "0deg" || attributeValue == "0")
            {
                value = SvgTextOrientation.Upright;
            }
            else if (attributeValue == "90deg" || attributeValue == "90")
            {
                value = SvgTextOrientation.Sideways;
            }
            else
            {
                // Any other value, such as "180deg", is ignored: false is returned and the list is
                // left unchanged.
                return false;
            }

            bool written = false;
            // The text-orientation entry is held as
            // PushButtonAppearanceRenderer<SvgTextOrientation>. A new one is built from the
            // text-orientation keyword table, value table and default.
            var attr = (PushButtonAppearanceRenderer<SvgTextOrientation>)(GetAttribute(attributes, SvgAttributeType.TextOrientation));
            if (attr == null)
            {
                attr = new PushButtonAppearanceRenderer<SvgTextOrientation>(SvgAttributeType.TextOrientation,
                    KEYWORDS_TEXT_ORIENTATION, SVG_TEXT_ORIENTATION, TEXT_ORIENTATION_DEFAULT);
                GetAttributeAddPoint(ref attributes).Add(attr);
                written = true;
            }
            // Assigned after the lookup, so an existing entry is overwritten. The return value is
            // true only when the entry was newly added.
            attr.Value = value;
            return written;
        }
    }
}
