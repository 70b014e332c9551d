/*
 * Holds the five font-variant sub-values (caps, east-asian, ligatures, numeric and position) as
 * one shorthand attribute. It parses a whitespace-separated keyword value into those sub-values
 * and writes them back as a single attribute string. Parse either reuses a font-variant attribute
 * already in the list or adds this instance, then resets every sub-value before applying the
 * keywords. Each word goes through the private Parse helpers in a fixed order, and the Write
 * helpers rebuild the text from the same keyword and value tables, so those tables must line up by
 * index for a value to survive a round trip. The single sub-property attributes such as
 * SvgFontVariantCapsAttribute also edit this shared object instead of storing their own value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Caps and Position hold one value each, while EastAsian, Ligatures and Numeric are combined
    /// with bitwise OR, so each of those three can carry several keywords at once.
    /// </summary>
    internal class SvgFontVariantAttribute : SvgAttribute
    {
        internal SvgFontVariantAttribute()
            : base(SvgAttributeType.FontVariant)
        {
        }

        /// <summary>
        /// Shared instance built with the parameterless constructor, so every sub-value holds its
        /// enum type's default.
        /// </summary>
        internal static readonly SvgFontVariantAttribute Default = new SvgFontVariantAttribute();

        private SvgFontVariantCaps _caps;
        private SvgFontVariantEastAsian _eastAsian;
        private SvgFontVariantLigatures _ligatures;
        private SvgFontVariantNumeric _numeric;
        private SvgFontVariantPosition _position;

        /// <summary>
        /// Copies all five sub-values into a new instance; the clone is not added to any attribute
        /// list.
        /// </summary>
        internal override SvgAttribute Clone()
        {
            return new SvgFontVariantAttribute()
            {
                _caps = _caps,
                _eastAsian = _eastAsian,
                _ligatures = _ligatures,
                _numeric = _numeric,
                _position = _position,
            };
        }

        internal SvgFontVariantCaps Caps
        {
            get
            {
                return _caps;
            }
            set
            {
                _caps = value;
            }
        }

        internal SvgFontVariantEastAsian EastAsian
        {
            get
            {
                return _eastAsian;
            }
            set
            {
                _eastAsian = value;
            }
        }

        internal SvgFontVariantLigatures Ligatures
        {
            get
            {
                return _ligatures;
            }
            set
            {
                _ligatures = value;
            }
        }

        internal SvgFontVariantNumeric Numeric
        {
            get
            {
                return _numeric;
            }
            set
            {
                _numeric = value;
            }
        }

        internal SvgFontVariantPosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        /// <summary>
        /// Returns true only when this instance was newly added to the list. When a font-variant
        /// attribute already exists, that attribute is updated in place and false is returned. An
        /// empty value is treated as "initial".
        /// </summary>
        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            // Lower-casing here lets every keyword comparison below be a plain string equality.
            attributeValue = attributeValue.Trim().ToLowerInvariant();
            if (attributeValue.Length == 0)
            {
                attributeValue = "initial";
            }
            else if (attributeValue == "inherit")
            {
                // For "inherit", the base helper removes any font-variant attribute from the list,
                // and nothing is added.
                SvgAttribute.RemoveAttributeForInheritedValue(attributes, SvgAttributeType.FontVariant);
                return false;
            }
            bool written = false;
            // The shorthand and the single sub-property attributes share one font-variant entry
            // per list, so an existing entry is the one that gets modified.
            var value = (SvgFontVariantAttribute)(GetAttribute(attributes, SvgAttributeType.FontVariant));
            if (value == null)
            {
                value = this;
                GetAttributeAddPoint(ref attributes).Add(this);
                written = true;
            }

            // The shorthand resets every sub-value before applying its words, so a value holding
            // only a caps keyword also clears any ligatures, numeric, east-asian or position
            // settings on the shared entry.
            value._caps = SvgFontVariantCaps.Normal;
            value._eastAsian = SvgFontVariantEastAsian.Normal;
            value._ligatures = SvgFontVariantLigatures.Normal;
            value._numeric = SvgFontVariantNumeric.Normal;
            value._position = SvgFontVariantPosition.Normal;

            // "normal" and "initial" leave all five sub-values at Normal after the reset above.
            if (attributeValue == "normal" || attributeValue == "initial")
                return written;
            // "none" changes only the ligatures; the other four sub-values stay Normal.
            if (attributeValue == "none")
            {
                value._ligatures = SvgFontVariantLigatures.None;
                return written;
            }
            // Words may come in any order. Caps and Position keep the last matching word, while
            // the flag groups accumulate every match.
            var words = SvgParsing.SplitWords(attributeValue);
            foreach (var word in words)
            {
                // Each word is tried against the caps, east-asian, ligatures, numeric and position
                // tables in that order, and the first group that recognises it wins. A keyword
                // present in two tables is therefore always credited to the earlier group.
                if (!ParseCaps(value, word) &&
                    !ParseEastAsian(value, word) &&
                    !ParseLigatures(value, word) &&
                    !ParseNumeric(value, word) &&
                    !ParsePosition(value, word))
                {
                    // The exception reports the whole value, not just the word that failed to
                    // match.
                    throw SvgException.ParseValue(attributeValue, AttributeName);
                }
            }
            return written;
        }

        private static bool ParseCaps(SvgFontVariantAttribute attribute, string value)
        {
            var keywords = KEYWORDS_FONT_VARIANT_CAPS;
            // Index 0 is skipped, so the first table entry is never matched by a single word here.
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == value)
                {
                    // Assigns rather than ORs, so with two caps words the later one wins. The same
                    // index selects from the keyword table and the value table, so the two tables
                    // must stay parallel.
                    attribute.Caps = SVG_FONT_VARIANT_CAPS[i];
                    return true;
                }
            }
            return false;
        }

        private static bool ParseEastAsian(SvgFontVariantAttribute attribute, string value)
        {
            var keywords = KEYWORDS_FONT_VARIANT_EAST_ASIAN;
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == value)
                {
                    // OR-ing lets several east-asian words combine, and a repeated word changes
                    // nothing.
                    attribute.EastAsian |= SVG_FONT_VARIANT_EAST_ASIAN[i];
                    return true;
                }
            }
            return false;
        }

        private static bool ParseLigatures(SvgFontVariantAttribute attribute, string value)
        {
            var keywords = KEYWORDS_FONT_VARIANT_LIGATURES;
            // Starts at index 2, so the first two ligature table entries are never matched word by
            // word; "none" is handled only as the whole value in Parse.
            for (int i = 2; i < keywords.Length; i++)
            {
                if (keywords[i] == value)
                {
                    attribute.Ligatures |= SVG_FONT_VARIANT_LIGATURES[i];
                    return true;
                }
            }
            return false;
        }

        private static bool ParseNumeric(SvgFontVariantAttribute attribute, string value)
        {
            var keywords = KEYWORDS_FONT_VARIANT_NUMERIC;
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == value)
                {
                    attribute.Numeric |= SVG_FONT_VARIANT_NUMERIC[i];
                    return true;
                }
            }
            return false;
        }

        private static bool ParsePosition(SvgFontVariantAttribute attribute, string value)
        {
            var keywords = KEYWORDS_FONT_VARIANT_POSITION;
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == value)
                {
                    // As with caps, a later position word replaces an earlier one.
                    attribute.Position = SVG_FONT_VARIANT_POSITION[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Emits a single keyword when it can: "normal" when all five sub-values are Normal, and
        /// "none" when only the ligatures differ and equal None. Otherwise the keywords of each
        /// non-normal group are joined with single spaces.
        /// </summary>
        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            string s = null;
            if (_caps == SvgFontVariantCaps.Normal &&
                _eastAsian == SvgFontVariantEastAsian.Normal &&
                _numeric == SvgFontVariantNumeric.Normal &&
                _position == SvgFontVariantPosition.Normal)
            {
                if (_ligatures == SvgFontVariantLigatures.Normal)
                {
                    s = "normal";
                }
                else if (_ligatures == SvgFontVariantLigatures.None)
                {
                    s = "none";
                }
            }

            // Groups are written in a fixed order (caps, east-asian, ligatures, numeric,
            // position), regardless of the order in which the words were parsed.
            if (s == null)
            {
                var sb = new StringBuilder();
                WriteCaps(sb);
                WriteEastAsian(sb);
                WriteLigatures(sb);
                WriteNumeric(sb);
                WritePosition(sb);
                s = sb.ToString();
            }

            writer.WriteStartAttribute(null, AttributeName, null);
            writer.WriteString(s);
            writer.WriteEndAttribute();
        }

        private void WriteCaps(StringBuilder sb)
        {
            var value = _caps;
            if (value != SvgFontVariantCaps.Normal)
            {
                // A separator is added only after an earlier keyword, so the result never starts
                // with a space.
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                // Indexes the keyword table by the enum's integer value. SVG_FONT_VARIANT_CAPS[i]
                // must therefore cast to i for a parsed caps word to be written back as the same
                // keyword. The same rule holds for position.
                sb.Append(KEYWORDS_FONT_VARIANT_CAPS[(int)value]);
            }
        }

        private void WriteEastAsian(StringBuilder sb)
        {
            var value = _eastAsian;
            if (value != SvgFontVariantEastAsian.Normal)
            {
                var flags = SVG_FONT_VARIANT_EAST_ASIAN;
                // Writes one keyword for each table entry whose flag shares any bit with the
                // value, in table order. For example, words matching entries 3 and 1 are written
                // back as entry 1 followed by entry 3.
                for (int i = 1; i < flags.Length; i++)
                {
                    if ((value & flags[i]) != 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(' ');
                        }
                        sb.Append(KEYWORDS_FONT_VARIANT_EAST_ASIAN[i]);
                    }
                }
            }
        }

        private void WriteLigatures(StringBuilder sb)
        {
            var value = _ligatures;
            if (value != SvgFontVariantLigatures.Normal)
            {
                var flags = SVG_FONT_VARIANT_LIGATURES;
                // Starts at index 2 to mirror ParseLigatures, so only flags that word parsing can
                // set are written.
                for (int i = 2; i < flags.Length; i++)
                {
                    if ((value & flags[i]) != 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(' ');
                        }
                        sb.Append(KEYWORDS_FONT_VARIANT_LIGATURES[i]);
                    }
                }
            }
        }

        private void WriteNumeric(StringBuilder sb)
        {
            var value = _numeric;
            if (value != SvgFontVariantNumeric.Normal)
            {
                var flags = SVG_FONT_VARIANT_NUMERIC;
                for (int i = 1; i < flags.Length; i++)
                {
                    if ((value & flags[i]) != 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(' ');
                        }
                        sb.Append(KEYWORDS_FONT_VARIANT_NUMERIC[i]);
                    }
                }
            }
        }

        private void WritePosition(StringBuilder sb)
        {
            var value = _position;
            if (value != SvgFontVariantPosition.Normal)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(KEYWORDS_FONT_VARIANT_POSITION[(int)value]);
            }
        }

    }
}
