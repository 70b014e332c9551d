/*
 * Defines SVG attribute types that turn attribute text into typed values, hold those values, clone
 * them and write them back through an XmlWriter: clip, color, free-form custom attributes, dash
 * arrays, enum keywords, the font shorthand and font-family lists. Each TryParse adds an attribute
 * to a caller-owned list, creating the list when it is null, and its return value tells the caller
 * whether a new entry was appended. WriteAttribute later serializes the stored value under
 * AttributeName. The font shorthand parser finds or creates the family, weight, stretch, style,
 * size, size-adjust, kerning and variant attributes in the same list, resets them, then fills them
 * from a character-by-character scan. Clone copies field values, so list and array fields end up
 * shared between an attribute and its clone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Svg;
using static GrapeCity.Documents.Svg.SvgAttribute;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds one clip value produced by SvgClip.Parse; text that SvgClip.Parse rejects makes
    /// TryParse return false and leaves the list as it was.
    /// </summary>
    internal class SvgClipAttribute : SvgAttribute
    {
        private SvgClip clip;

        internal SvgClipAttribute(SvgAttributeType type) : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            // SvgClip is a nullable value type here, so the clone receives its own copy of the
            // clip.
            return new SvgClipAttribute(AttributeType) { clip = clip };
        }

        public SvgClip Clip
        {
            get { return clip; }
            internal set { clip = value; }
        }

        /// <summary>
        /// Does not look for an existing attribute of the same type, so each successful parse
        /// appends this instance to the list again. The list is created only when a value actually
        /// parsed.
        /// </summary>
        internal override bool TryParse(string text, ref List<SvgAttribute> attributes)
        {
            SvgClip? parsed = SvgClip.Parse(text);
            if (parsed != null)
            {
                this.clip = parsed.Value;
                ((attributes == null) ? (attributes = new List<SvgAttribute>()) : attributes).Add(this);
                return true;
            }

            return false;
        }

        internal override void WriteAttribute(XmlWriter writer, SvgElement element)
        {
            // The written text is whatever SvgClip.ToString produces, so a round trip depends on
            // SvgClip.Parse accepting that output.
            writer.WriteAttributeString(AttributeName, this.clip.ToString());
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds one color value produced by SvgColor.Parse, following the same parse, append and write
    /// pattern as the clip attribute.
    /// </summary>
    internal class SvgColorAttribute : SvgAttribute
    {
        private SvgColor color;

        internal SvgColorAttribute(SvgAttributeType type) : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgColorAttribute(AttributeType) { color = color };
        }

        public SvgColor Color
        {
            get { return color; }
            internal set { color = value; }
        }

        internal override bool TryParse(string text, ref List<SvgAttribute> attributes)
        {
            // A null result from SvgColor.Parse means failure: the method returns false, and
            // neither color nor the list is touched.
            SvgColor? parsed = SvgColor.Parse(text);
            if (parsed != null)
            {
                this.color = parsed.Value;
                ((attributes == null) ? (attributes = new List<SvgAttribute>()) : attributes).Add(this);
                return true;
            }

            return false;
        }

        internal override void WriteAttribute(XmlWriter writer, SvgElement element)
        {
            // Serialization relies on SvgColor.ToString producing text that SvgColor.Parse accepts
            // again.
            writer.WriteAttributeString(AttributeName, this.color.ToString());
        }
    }
}

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Carries an arbitrary attribute name, value and optional namespace under AttributeType
    /// Unknown, overriding Namespace and AttributeName so that writing uses its own strings rather
    /// than a known attribute type.
    /// </summary>
    internal class SvgCustomAttribute : SvgAttribute
    {
        private string customNamespace, customName, customValue;

        public SvgCustomAttribute(string attributeName, string attributeValue, string namespaceName = null)
            : base(SvgAttributeType.Unknown)
        {
            if (attributeName == null) throw new ArgumentNullException(nameof(attributeName));
            if (attributeValue == null) throw new ArgumentNullException(nameof(attributeValue));
            // An empty namespace string is stored as null, so Namespace reports null both for ""
            // and for an omitted namespace.
            if (namespaceName != null && namespaceName.Length > 0) customNamespace = namespaceName;
            customName = attributeName;
            customValue = attributeValue;
        }
        /// <summary>
        /// Parameterless constructor for Clone, which copies the three fields directly and so does
        /// not run the null checks again.
        /// </summary>
        private SvgCustomAttribute() : base(SvgAttributeType.Unknown) { }

        internal override SvgAttribute Clone() { return new SvgCustomAttribute() { customNamespace = customNamespace, customName = customName, customValue = customValue }; }

        public override string Namespace => customNamespace;
        public override string AttributeName => customName;
        public string Value { get => customValue; set => customValue = value; }

        /// <summary>
        /// Accepts any text and always succeeds; the raw text is stored untrimmed and this instance
        /// is appended without checking for an earlier entry.
        /// </summary>
        internal override bool TryParse(string text, ref List<SvgAttribute> buf)
        {
            this.customValue = text;
            (buf ?? (buf = new List<SvgAttribute>())).Add(this);
            return true;
        }

        internal override void WriteAttribute(System.Xml.XmlWriter writer, SvgElement element)
        {
            // Uses the XmlWriter overload that takes local name, namespace URI and value in that
            // order, so a null customNamespace writes the attribute without a namespace.
            writer.WriteAttributeString(customName, customNamespace, customValue);
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds a stroke dash pattern as a list of lengths, where an empty list stands for "none".
    /// </summary>
    internal class SvgDashArrayAttribute : SvgAttribute
    {
        private List<SvgLength> dashArray;

        internal SvgDashArrayAttribute(SvgAttributeType type) : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            // The clone gets the same list reference, so changing the list through either
            // attribute affects both.
            return new SvgDashArrayAttribute(AttributeType) { dashArray = dashArray };
        }

        public List<SvgLength> DashArray
        {
            get { return dashArray; }
            internal set { dashArray = value; }
        }

        internal override bool TryParse(string text, ref List<SvgAttribute> attributes)
        {
            // Input is trimmed and lowercased before matching, so " NONE " is treated the same as
            // "none".
            text = text.Trim().ToLowerInvariant();
            if (text.Length == 0 || text == "none")
            {
                // Empty text and "none" both store an empty list, which WriteAttribute writes back
                // as "none".
                this.dashArray = new List<SvgLength>();
                (attributes == null ? (attributes = new List<SvgAttribute>()) : attributes).Add(this);
                return true;
            }

            // Each piece returned by NumberFormatter.l is converted separately; a single bad piece
            // fails the whole attribute.
            string[] splittedAttr = NumberFormatter.l(text);
            int len = splittedAttr.Length;
            List<SvgLength> buf;
            if (len > 0)
            {
                buf = new List<SvgLength>(len);
                for (int i = 0; i < len; ++i)
                {
                    var v = SvgLength.g(splittedAttr[i]);
                    // Throws instead of returning false, so a malformed pattern leaves both
                    // dashArray and the caller's list unchanged.
                    if (!v.HasValue || !v.Value.d())
                        throw SvgException.ParseValue(text, "SvgDashArrayAttribute");
                    buf.Add(v.Value);
                }

                this.dashArray = buf;
                (attributes == null ? (attributes = new List<SvgAttribute>()) : attributes).Add(this);
                return true;
            }

            // When the split yields no pieces, the result is stored as an empty list, just as for
            // "none".
            this.dashArray = new List<SvgLength>();

            (attributes == null ? (attributes = new List<SvgAttribute>()) : attributes).Add(this);
            return true;
        }

        internal override void WriteAttribute(XmlWriter writer, SvgElement element)
        {
            // Expects dashArray to be set, which a successful TryParse or the setter ensures.
            List<SvgLength> buf = this.dashArray;
            int len = buf.Count;
            writer.WriteStartAttribute(null, AttributeName, null);
            if (len == 0)
            {
                writer.WriteString("none");
            }
            else
            {
                // Lengths are joined with single spaces and no commas; for example, two lengths
                // print as their ToString results separated by one space.
                for (int i = 0; i < len; ++i)
                {
                    if (i != 0)
                        writer.WriteString(" ");
                    writer.WriteString(buf[i].ToString());
                }
            }

            writer.WriteEndAttribute();
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Generic keyword attribute for an enum T, driven by three parallel arrays: names and enum
    /// values are used when parsing, names and integer values when writing. Index 0 is the value
    /// used for empty text, "initial" and, when no name matches it, "none".
    /// </summary>
    internal class PushButtonAppearanceRenderer<T> : SvgAttribute where T : Enum
    {
        /// <summary>
        /// Keyword strings; entry i is parsed to enumValues[i] and is written out for intValues[i].
        /// </summary>
        private readonly string[] valueNames;
        private readonly T[] enumValues;
        /// <summary>
        /// Integer forms of the enum values, used by WriteAttribute to find a name; entry i must
        /// equal enumValues[i] converted to int for text to round-trip.
        /// </summary>
        private readonly int[] intValues;

        private T Instance;

        internal PushButtonAppearanceRenderer(SvgAttributeType type, string[] names, T[] values, int[] intVs) : base(type)
        {
            if (names == null)
                throw new ArgumentNullException(nameof(names));
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (intVs == null)
                throw new ArgumentNullException(nameof(intVs));

            int len = values.Length;
            // All three arrays must have the same length as values, otherwise index i would not
            // refer to the same keyword in each array.
            if (names.Length != len)
                throw SvgException.WrongEnumerationCount(len, names);
            if (intVs.Length != len)
                throw SvgException.WrongEnumerationCount(intVs.Length, names);

            valueNames = names;
            enumValues = values;
            intValues = intVs;
        }

        internal override SvgAttribute Clone()
        {
            // Constructs the clone through the constructor, so the length checks run again; the
            // three arrays themselves are shared, not copied.
            return new PushButtonAppearanceRenderer<T>(AttributeType, valueNames, enumValues, intValues) { Instance = this.Instance };
        }

        public T Value
        {
            get { return Instance; }
            internal set { Instance = value; }
        }

        /// <summary>
        /// Returns true only when this instance was appended to buf. When f finds an existing
        /// attribute of this type, that attribute is updated instead and the method returns false.
        /// </summary>
        internal override bool TryParse(string id, ref List<SvgAttribute> buf)
        {
            id = id.Trim();
            if (id.Length == 0)
            {
                // Empty text is handled the same way as "initial".
                id = "initial";
            }
            else if (e(id, "inherit"))
            {
                // For "inherit", g is called with the list and this attribute's type and nothing
                // is appended, so the result is false.
                g(buf, AttributeType);
                return false;
            }

            bool isNew = false;
            PushButtonAppearanceRenderer<T> attr = (PushButtonAppearanceRenderer<T>)f(buf, AttributeType);
            if (attr == null)
            {
                attr = this;
                (buf ?? (buf = new List<SvgAttribute>())).Add(this);
                isNew = true;
            }

            // "initial" always maps to enumValues[0], whatever name is at index 0.
            if (e(id, "initial"))
            {
                attr.Value = enumValues[0];
                return isNew;
            }

            string[] values = this.valueNames;
            // Names are checked before the "none" fallback, so if some entry in valueNames matches
            // "none", that entry's value is used instead of index 0.
            for (int i = 0; i < values.Length; ++i)
            {
                if (e(values[i], id))
                {
                    attr.Value = enumValues[i];
                    return isNew;
                }
            }

            if (e(id, "none"))
            {
                attr.Value = enumValues[0];
                return isNew;
            }

            // When this throws, a new instance may already have been appended to buf, holding its
            // previous Value.
            throw SvgException.ParseValue(id, typeof(T).ToString());
        }

        internal override void WriteAttribute(XmlWriter buf, SvgElement element)
        {
            var ints = this.intValues;
            string name = null;
            // The enum value is converted to int through IConvertible using the invariant culture
            // and then looked up in intValues; the first matching index decides which name is
            // written.
            int current = ((IConvertible)this.Instance).ToInt32(CultureInfo.InvariantCulture);
            for (int i = 0; i < ints.Length; ++i)
            {
                if (ints[i] == current)
                {
                    name = valueNames[i];
                    break;
                }
            }

            // A value that is missing from intValues cannot be written and throws instead of
            // producing an empty attribute.
            if (name == null)
                throw SvgException.ValueToString(this.Instance, typeof(T).ToString());

            // The keyword text is written between d(buf) and WriteEndAttribute.
            d(buf);
            buf.WriteString(name);
            buf.WriteEndAttribute();
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Parses the CSS font shorthand. Rather than storing a value of its own, TryParse distributes
    /// the result over eight separate font attributes in the caller's list, creating any that are
    /// missing.
    /// </summary>
    internal class SvgFontAttribute : SvgKeywordAttribute
    {
        internal SvgFontAttribute() : base(SvgAttributeType.Font)
        {
        }

        internal override bool TryParse(string text, ref List<SvgAttribute> attributes)
        {
            // Keeps the trimmed original text for the scan, because family names must keep their
            // case; the lowercased copy is used only for keyword checks.
            text = text.Trim();
            string lower = text.ToLowerInvariant();
            int len = text.Length;
            if (len == 0)
            {
                lower = "initial";
            }
            else if (lower == "inherit")
            {
                // For "inherit", g is applied to all eight font sub-attribute types, and the
                // method reports false because nothing was appended.
                g(attributes, SvgAttributeType.FontFamily);
                g(attributes, SvgAttributeType.FontWeight);
                g(attributes, SvgAttributeType.FontStretch);
                g(attributes, SvgAttributeType.FontStyle);
                g(attributes, SvgAttributeType.FontSize);
                g(attributes, SvgAttributeType.FontSizeAdjust);
                g(attributes, SvgAttributeType.FontKerning);
                g(attributes, SvgAttributeType.FontVariant);
                return false;
            }

            // Becomes true if any sub-attribute had to be created, and that is what the method
            // returns.
            bool isNew = false;

            var ff = (SvgFontFamilyAttribute)f(attributes, SvgAttributeType.FontFamily);
            if (ff == null)
            {
                ff = new SvgFontFamilyAttribute();
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(ff);
                isNew = true;
            }

            var fw = (PushButtonAppearanceRenderer<SvgFontWeight>)f(attributes, SvgAttributeType.FontWeight);
            if (fw == null)
            {
                // The weight attribute is built from ag, ah and ai, the same tables TryParseWeight
                // reads, so the shorthand and the standalone attribute accept the same weight
                // names.
                fw = new PushButtonAppearanceRenderer<SvgFontWeight>(SvgAttributeType.FontWeight, SvgAttribute.ag,
                    SvgAttribute.ah, SvgAttribute.ai);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fw);
                isNew = true;
            }

            var fs = (PushButtonAppearanceRenderer<SvgFontStretch>)f(attributes, SvgAttributeType.FontStretch);
            if (fs == null)
            {
                fs = new PushButtonAppearanceRenderer<SvgFontStretch>(SvgAttributeType.FontStretch, SvgAttribute.l,
                    SvgAttribute.m, SvgAttribute.n);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fs);
                isNew = true;
            }

            var fs2 = (PushButtonAppearanceRenderer<SvgFontStyle>)f(attributes, SvgAttributeType.FontStyle);
            if (fs2 == null)
            {
                fs2 = new PushButtonAppearanceRenderer<SvgFontStyle>(SvgAttributeType.FontStyle, SvgAttribute.o,
                    SvgAttribute.p, SvgAttribute.q);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fs2);
                isNew = true;
            }

            var fs3 = (SvgLengthAttribute)f(attributes, SvgAttributeType.FontSize);
            if (fs3 == null)
            {
                fs3 = new SvgLengthAttribute(SvgAttributeType.FontSize, SvgUnitFlags.f);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fs3);
                isNew = true;
            }

            var fs4 = (SvgNumberAttribute)f(attributes, SvgAttributeType.FontSizeAdjust);
            if (fs4 == null)
            {
                fs4 = new SvgNumberAttribute(SvgAttributeType.FontSizeAdjust, true);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fs4);
                isNew = true;
            }

            var fk = (PushButtonAppearanceRenderer<SvgFontKerning>)f(attributes, SvgAttributeType.FontKerning);
            if (fk == null)
            {
                fk = new PushButtonAppearanceRenderer<SvgFontKerning>(SvgAttributeType.FontKerning, SvgAttribute.i,
                    SvgAttribute.j, SvgAttribute.k);
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fk);
                isNew = true;
            }

            var fv = (SvgFontVariantAttribute)f(attributes, SvgAttributeType.FontVariant);
            if (fv == null)
            {
                fv = new SvgFontVariantAttribute();
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(fv);
                isNew = true;
            }

            // Before scanning, family, weight, stretch, style, kerning and all variant parts are
            // reset, so a part the text leaves out goes back to its default. Font size and
            // size-adjust are not reset here and keep earlier values unless the text sets a size.
            var buf = new List<SvgFontFamily>();
            ff.FontFamilies = buf;
            fw.Value = SvgFontWeight.Normal;
            fs.Value = SvgFontStretch.Normal;
            fs2.Value = SvgFontStyle.Normal;
            fk.Value = SvgFontKerning.Auto;
            fv.Caps = SvgFontVariantCaps.Normal;
            fv.EastAsian = SvgFontVariantEastAsian.Normal;
            fv.Ligatures = SvgFontVariantLigatures.Normal;
            fv.Numeric = SvgFontVariantNumeric.Normal;
            fv.Position = SvgFontVariantPosition.Normal;
            // Initial, none and the system-font keywords stop after the reset, leaving an empty
            // family list and default values.
            if (lower == "initial" || lower == "none" || lower == "caption" ||
                lower == "icon" || lower == "menu" || lower == "message-box" ||
                lower == "small-caption" || lower == "status-bar")
            {
                return isNew;
            }

            // Scanner state: quotedString is set inside quotes; escaped follows a backslash;
            // sbAppended marks that an escape went into the current name; newNameToken means a
            // token is being collected; slashFound means a '/' was seen and the line-height token
            // is not yet consumed; stop means the leading keyword phase is over;
            // fontSizeSlashFound means a font size has been recognized.
            StringBuilder sb = new StringBuilder();
            bool quotedString = false;
            bool escaped = false;
            bool sbAppended = false;
            bool newNameToken = false;
            bool slashFound = false;
            bool stop = false;
            bool fontSizeSlashFound = false;
            for (int i = 0; i < len; ++i)
            {
                char ch = text[i];

                if (ch == '\'' || ch == '"') // quote
                {
                    // A quote is an error after an unconsumed slash or in the middle of an
                    // unquoted token, for example Ari"al.
                    if (slashFound || newNameToken && !quotedString)
                        throw SvgException.UnexpectedFontQuotes(text);

                    // An opening quote also ends the keyword phase, since only family names can be
                    // quoted. Because of the check above, the else branch is reached only while a
                    // quoted name is open, and there it closes the name.
                    if (!newNameToken)
                    {
                        stop = true;
                        newNameToken = true;
                        quotedString = true;
                    }
                    else if (quotedString)
                    {
                        buf.Add(new SvgFontFamily(sb.ToString(), true));
                        sb.Clear();
                        newNameToken = false;
                        quotedString = false;
                    }
                }
                else if (quotedString)
                {
                    sb.Append(ch);
                }
                else if (escaped)
                {
                    // Checks for a hexadecimal digit: ch < ':' covers '0' to '9', and (ch | 0x20)
                    // folds 'A'-'F' onto 'a'-'f'. Hex escapes are rejected; any other escaped
                    // character is kept literally.
                    if ((ch >= '0' && ch < ':') ||
                        ((ch | 0x20) >= 'a' && (ch | 0x20) < 'g'))
                        throw SvgException.UnsupportedFontEscape(text);
                    sb.Append(ch);
                    sbAppended = true;
                    escaped = false;
                }
                else if (ch == ',')
                {
                    // A comma ends the current unquoted family. After a closed quoted family,
                    // newNameToken is already false and the comma is simply skipped.
                    if (slashFound)
                        throw SvgException.UnexpectedFontComma(text);
                    if (newNameToken)
                    {
                        stop = true;
                        buf.Add(new SvgFontFamily(sb.ToString(), sbAppended));
                        sb.Clear();
                        sbAppended = false;
                        newNameToken = false;
                    }
                }
                else if (ch == '/')
                {
                    // A slash is only valid while the text is still in the keyword phase, directly
                    // after the font size.
                    if (stop)
                        throw SvgException.UnexpectedFontDivide(text);
                    // A token pending right before '/' must be the font size. For example, in
                    // "12px/1.5 Arial" the token "12px" sets fs3 to 12 px when '/' is reached.
                    if (newNameToken)
                    {
                        string fsStr = sb.ToString().Trim();
                        if (!TryParseFontSize(fsStr, out SvgLength fsLen))
                            throw SvgException.UnexpectedFontDivide(text);

                        fs3.Length = fsLen;
                        fontSizeSlashFound = true;
                        sb.Clear();
                        sbAppended = false;
                        newNameToken = false;
                    }

                    stop = true;
                    slashFound = true;
                }
                else if (char.IsWhiteSpace(ch))
                {
                    // A whitespace character ends a token. What happens next depends on whether a
                    // size was already seen, whether the keyword phase is over, and whether a
                    // slash is pending.
                    if (newNameToken) // whitespace
                    {
                        // Once a size has been read, the next word must begin the family name; in
                        // "12px/1.5 Arial", however, the word "1.5" is dropped because slashFound
                        // routes it to the clearing branch below.
                        if (fontSizeSlashFound)
                        {
                            stop = true;
                        }
                        else if (!stop) // check for style adjectives
                        {
                            // Keywords are tried in a fixed order: normal, small-caps, weight,
                            // stretch, style, size. In "bold italic 12px Arial", "bold" sets the
                            // weight, "italic" the style and "12px" the size.
                            string str = sb.ToString().Trim();
                            if (IsNormal(str))
                            {
                                // normal - nop
                            }
                            else if (IsSmallCaps(str)) // small-caps
                            {
                                fv.Caps = SvgFontVariantCaps.SmallCaps;
                            }
                            else if (TryParseWeight(str, out SvgFontWeight wv))
                            {
                                fw.Value = wv; // bold, etc
                            }
                            else if (TryParseStretch(str, out SvgFontStretch sv))
                            {
                                fs.Value = sv; // expanded, etc
                            }
                            else if (TryParseStyle(str, out SvgFontStyle sv2))
                            {
                                fs2.Value = sv2; // italic or oblique
                            }
                            else if (TryParseFontSize(str, out SvgLength sv3))
                            {
                                fs3.Length = sv3; // font size
                                fontSizeSlashFound = true;
                            }
                            else
                            {
                                // name or error, must defer decision
                                stop = true;
                            }
                        }

                        // Once names have begun, the whitespace is kept inside sb so that
                        // multi-word names such as Times New Roman stay together; otherwise the
                        // token is dropped and the line-height slash is cleared.
                        if (stop && !slashFound)
                        {
                            sb.Append(ch);
                        }
                        else
                        {
                            sb.Clear();
                            sbAppended = false;
                            newNameToken = false;
                            slashFound = false;
                        }
                    }
                }
                else if (ch == '\\')
                {
                    escaped = true;
                    // An escape starts or continues a token, just as an ordinary character does.
                    newNameToken = true; // forget previous reservations           
                }
                else
                {
                    sb.Append(ch);
                    newNameToken = true; // forget previous reservations       
                }
            }

            // Handles the token still open at the end of the text, unless it is a line height
            // after an unconsumed slash, which is dropped.
            if (newNameToken && !slashFound)
            {
                // A quote that was opened but never closed is an error.
                if (quotedString)
                    throw SvgException.UnexpectedFontQuotes(text);
                string str = sb.ToString().Trim();
                if (fontSizeSlashFound)
                {
                    stop = true;
                }
                else if (!stop && !IsNormal(str)) // check for style adjectives
                {
                    if (IsSmallCaps(str)) // small-caps
                    {
                        fv.Caps = SvgFontVariantCaps.SmallCaps;
                    }
                    else if (TryParseWeight(str, out SvgFontWeight wv))
                    {
                        fw.Value = wv; // bold, etc
                    }
                    else if (TryParseStretch(str, out SvgFontStretch sv))
                    {
                        fs.Value = sv; // expanded, etc
                    }
                    else if (TryParseStyle(str, out SvgFontStyle sv2))
                    {
                        fs2.Value = sv2; // italic or oblique
                    }
                    else if (TryParseFontSize(str, out SvgLength sv3))
                    {
                        fs3.Length = sv3; // font size
                    }
                    else
                    {
                        stop = true;
                    }
                }

                if (stop)
                {
                    // Only a word that was not taken as a keyword becomes a family; it is trimmed,
                    // and sbAppended is passed as the second SvgFontFamily argument, as at the
                    // other family adds.
                    buf.Add(new SvgFontFamily(str, sbAppended));
                }
            }

            return isNew;
        }

        // "normal" keyword check
        private static bool IsNormal(string text)
        {
            return e(text, "normal");
        }

        // "small-caps" keyword check
        private static bool IsSmallCaps(string text)
        {
            return e(text, "small-caps");
        }

        /// <summary>
        /// Searches from index 1, skipping entry 0, the entry used for "initial"; a bare "normal"
        /// is handled by IsNormal before this method is called. On failure the out value is Normal.
        /// </summary>
        private static bool TryParseWeight(string text, out SvgFontWeight weight)
        {
            string[] values = SvgAttribute.ag;
            for (int i = 1; i < values.Length; ++i)
            {
                if (e(values[i], text))
                {
                    weight = SvgAttribute.ah[i];
                    return true;
                }
            }

            weight = SvgFontWeight.Normal;
            return false;
        }

        /// <summary>
        /// Same scan as TryParseWeight, but over the stretch tables l and m.
        /// </summary>
        private static bool TryParseStretch(string text, out SvgFontStretch stretch)
        {
            string[] values = SvgAttribute.l;
            for (int i = 1; i < values.Length; ++i)
            {
                if (e(values[i], text))
                {
                    stretch = SvgAttribute.m[i];
                    return true;
                }
            }

            stretch = SvgFontStretch.Normal;
            return false;
        }

        /// <summary>
        /// Same scan as TryParseWeight, but over the style tables o and p.
        /// </summary>
        private static bool TryParseStyle(string text, out SvgFontStyle style)
        {
            string[] values = SvgAttribute.o;
            for (int i = 1; i < values.Length; ++i)
            {
                if (e(values[i], text))
                {
                    style = SvgAttribute.p[i];
                    return true;
                }
            }

            style = SvgFontStyle.Normal;
            return false;
        }

        /// <summary>
        /// Accepts an absolute or relative size keyword, or a number with an optional unit suffix.
        /// For example, "12px" strips "px" and parses 12 as pixels, "150%" gives 150 percent, and
        /// "16" stays a plain Number.
        /// </summary>
        private static bool TryParseFontSize(string text, out SvgLength length)
        {
            string aLower = text.ToLowerInvariant();
            switch (aLower)
            {
                case "xx-small":
                    length = SvgLength.XXSmall;
                    return true;
                case "x-small":
                    length = SvgLength.XSmall;
                    return true;
                case "small":
                    length = SvgLength.Small;
                    return true;
                case "medium":
                    length = SvgLength.Medium;
                    return true;
                case "large":
                    length = SvgLength.Large;
                    return true;
                case "x-large":
                    length = SvgLength.XLarge;
                    return true;
                case "xx-large":
                    length = SvgLength.XXLarge;
                    return true;
                case "larger":
                    length = SvgLength.Larger;
                    return true;
                case "smaller":
                    length = SvgLength.Smaller;
                    return true;
            }

            int len = aLower.Length;
            int lenOrg = len;
            var unit = SvgLengthUnits.Number;

            length = SvgLength.Zero;
            // A single character has no room for a suffix and is parsed directly as a number.
            if (len > 1)
            {
                char last = aLower[len - 1];
                if (last == '%')
                {
                    unit = SvgLengthUnits.Percentage;
                    --len;
                }
                else if (last > 'a') //invariant letters only
                {
                    char penultimate = aLower[len - 2];
                    if (penultimate == 'p')
                    {
                        if (last == 'x')
                        {
                            unit = SvgLengthUnits.Pixels;
                        }
                        else if (last == 't')
                        {
                            unit = SvgLengthUnits.Points;
                        }
                        else if (last == 'c')
                        {
                            unit = SvgLengthUnits.Picas;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (last == 'm')
                    {
                        if (penultimate == 'e')
                        {
                            unit = SvgLengthUnits.Em;
                        }
                        else if (penultimate == 'm')
                        {
                            unit = SvgLengthUnits.Millimeters;
                        }
                        else if (penultimate == 'c')
                        {
                            unit = SvgLengthUnits.Centimeters;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (penultimate == 'i' && last == 'n') //"in"
                        {
                            unit = SvgLengthUnits.Inches;
                        }
                        else if (penultimate == 'e' && last == 'x') //"ex"
                        {
                            unit = SvgLengthUnits.Ex;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // Each recognized unit suffix is two characters long and is removed before the
                    // number is parsed.
                    len -= 2;
                }
            }

            // A unit with no number, such as "em" or "%", leaves len at 0 and fails.
            if (len != 0)
            {
                if (len != lenOrg)
                    aLower = aLower.Substring(0, len);
                if (NumberFormatter.o(aLower, out float val))
                {
                    length = new SvgLength(val, unit);
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Holds the font-family list. An empty list means initial or none, and in that case
    /// WriteAttribute writes nothing.
    /// </summary>
    internal class SvgFontFamilyAttribute : SvgAttribute
    {
        private List<SvgFontFamily> fontFamilies;

        internal SvgFontFamilyAttribute() : base(SvgAttributeType.FontFamily)
        {
        }

        internal override SvgAttribute Clone()
        {
            // The clone shares the same list instance.
            return new SvgFontFamilyAttribute() { fontFamilies = fontFamilies };
        }

        public List<SvgFontFamily> FontFamilies
        {
            get { return fontFamilies; }
            internal set { fontFamilies = value; }
        }

        /// <summary>
        /// Like the enum attribute, it updates an existing FontFamily attribute from the list when
        /// f finds one, and appends itself only when none is found, returning true in that case.
        /// </summary>
        internal override bool TryParse(string text, ref List<SvgAttribute> attributes)
        {
            int len = text.Length;
            if (len == 0)
            {
                text = "initial";
            }
            else if (e(text, "inherit"))
            {
                g(attributes, AttributeType);
                return false;
            }

            bool isNew = false;
            var ff = (SvgFontFamilyAttribute)f(attributes, SvgAttributeType.FontFamily);
            if (ff == null)
            {
                ff = this;
                (attributes ?? (attributes = new List<SvgAttribute>())).Add(this);
                isNew = true;
            }

            var fs = new List<SvgFontFamily>();

            if (!(e(text, "initial") || e(text, "none")))
            {
                StringBuilder sb = new StringBuilder();
                bool quoted = false;
                bool escaped = false;
                bool appendQuotes = false;
                // Despite its name, lastWasQuote is set whenever a family name is in progress,
                // quoted or unquoted, and commas use it to decide whether there is a name to end.
                bool lastWasQuote = false;

                for (int i = 0; i < len; ++i)
                {
                    char ch = text[i];

                    if (ch == '\'' || ch == '"') // quote
                    {
                        // A quote with no name in progress opens a quoted name. A quote inside an
                        // unquoted name throws, for example Ari"al.
                        if (!lastWasQuote)
                        {
                            lastWasQuote = true;
                            quoted = true;
                        }
                        else if (quoted)
                        {
                            fs.Add(new SvgFontFamily(sb.ToString(), true));
                            sb.Clear();
                            lastWasQuote = false;
                            quoted = false;
                        }
                        else
                        {
                            throw SvgException.UnexpectedFontQuotes(text);
                        }
                    }
                    else if (quoted)
                    {
                        sb.Append(ch);
                    }
                    else if (escaped)
                    {
                        // The same hexadecimal-digit check as in the shorthand parser; hex escapes
                        // are rejected.
                        if ((ch >= '0' && ch < ':') ||
                            ((ch | 0x20) >= 'a' && (ch | 0x20) < 'g'))
                            throw SvgException.UnsupportedFontEscape(text);
                        sb.Append(ch);
                        // An escape causes the family to be created with true as its second
                        // argument, the same value a quoted name gets.
                        appendQuotes = true;
                        escaped = false;
                    }
                    else if (ch == ',')
                    {
                        if (lastWasQuote)
                        {
                            // Unquoted names are not trimmed here, so "Arial , serif" stores
                            // "Arial " with a trailing space.
                            fs.Add(new SvgFontFamily(sb.ToString(), appendQuotes));
                            sb.Clear();
                            appendQuotes = false;
                            lastWasQuote = false;
                        }
                    }
                    else if (ch == '\\')
                    {
                        escaped = true;
                        lastWasQuote = true;
                    }
                    else if (lastWasQuote)
                    {
                        sb.Append(ch);
                    }
                    else if (!char.IsWhiteSpace(ch))
                    {
                        sb.Append(ch);
                        lastWasQuote = true;
                    }
                }

                // A name still open at the end is added; an unclosed quote throws instead.
                if (lastWasQuote)
                {
                    if (quoted)
                        throw SvgException.UnexpectedFontQuotes(text);
                    fs.Add(new SvgFontFamily(sb.ToString(), appendQuotes));
                }
            }

            ff.FontFamilies = fs;
            return isNew;
        }

        internal override void WriteAttribute(XmlWriter writer, SvgElement element)
        {
            // Families are written as "a, b, c" using each SvgFontFamily's ToString; an empty list
            // writes no attribute at all, unlike the dash array, which writes "none".
            List<SvgFontFamily> fs = this.fontFamilies;
            int len = fs.Count;
            if (len > 0)
            {
                writer.WriteStartAttribute(null, AttributeName, null);
                writer.WriteString(fs[0].ToString());
                for (int i = 1; i < len; ++i)
                {
                    writer.WriteString(", ");
                    writer.WriteString(fs[i].ToString());
                }

                writer.WriteEndAttribute();
            }
        }
    }
}
