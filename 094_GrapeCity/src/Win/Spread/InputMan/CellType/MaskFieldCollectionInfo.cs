/*
 * Converts between a mask format string and an ordered list of field descriptions, and keeps that
 * list as a collection that relays property changes. MaskFieldInfosBuilder.BuildFields tokenizes
 * the format with the mask lexicon. It merges runs of literal text into literal fields, and turns
 * character sets (each with an optional quantifier) and enumeration groups into pattern and
 * enumeration fields. BuildFormatFromFields writes fields back out as format text. The collection
 * subscribes to each field's PropertyChanged when fields are added, unsubscribes on removal and
 * clear, and re-raises changes through FieldPropertyChanged; its initialize methods rebuild a
 * control's field list with one control per stored field, in order.
 */
using C1.Framework.Text.Lexicons;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Manage mask field info collection.
    /// </summary>
    [Serializable]
    [MergableProperty(false)]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.MaskFieldInfoCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
    public class MaskFieldCollectionInfo : NamedObjectCollection<MaskFieldInfo>, ICloneable
    {
        internal MaskFieldCollectionInfo()
        {
        }

        /// <summary>
        /// Add range of mask field by given format.
        /// </summary>
        /// <param name="format">mask format specified by user.</param>
        public void AddRange(string format)
        {
            // A null or empty format passes an empty array, and an invalid format throws
            // ArgumentException from BuildFields before anything is added.
            base.AddRange(MaskFieldInfosBuilder.BuildFields(format));
        }

        /// <summary>
        /// Attaches handler to adding for multiple values.
        /// </summary>
        protected override void OnAddRangeComplete(object[] value)
        {
            base.OnAddRangeComplete(value);
            // Each MaskFieldInfo in the batch ends up with a single subscription, because removing
            // first makes a repeated add of the same instance harmless; elements of other types
            // are skipped.
            for (int i = 0; i < value.Length; i++)
            {
                MaskFieldInfo field = value[i] as MaskFieldInfo;
                if (field != null)
                {
                    field.PropertyChanged -= new PropertyChangedEventHandler(Field_PropertyChanged);
                    field.PropertyChanged += new PropertyChangedEventHandler(Field_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Detaches handlers from all fields.
        /// </summary>
        protected override void OnClear()
        {
            // Handlers are detached before the base clear runs, because afterwards the fields are
            // no longer reachable through this collection and would keep calling back into it.
            for (int i = 0; i < base.Count; i++)
            {
                MaskFieldInfo field = (this[i] as MaskFieldInfo);
                if (field != null)
                {
                    field.PropertyChanged -= new PropertyChangedEventHandler(Field_PropertyChanged);
                }
            }
            base.OnClear();
        }

        /// <summary>
        /// Attaches handler to insertion.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            MaskFieldInfo field = value as MaskFieldInfo;
            if (field != null)
            {
                // Same remove-then-add pairing as in OnAddRangeComplete, so re-inserting an
                // already subscribed field does not double its notifications.
                field.PropertyChanged -= new PropertyChangedEventHandler(Field_PropertyChanged);
                field.PropertyChanged += new PropertyChangedEventHandler(Field_PropertyChanged);
            }
        }

        /// <summary>
        /// Release handler of removing by index.
        /// </summary>
        /// <param name="index">index of field.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            MaskFieldInfo field = value as MaskFieldInfo;
            if (field != null)
            {
                // Unsubscribing stops a removed field from raising FieldPropertyChanged on this
                // collection after it has left.
                field.PropertyChanged -= new PropertyChangedEventHandler(Field_PropertyChanged);
            }
        }

        /// <summary>
        /// Rebuilds the format text from the current fields in order; ArrayList.ToArray with an
        /// element type throws InvalidCastException if any stored item is not a MaskFieldInfo.
        /// </summary>
        public string GetFormatString()
        {
            return MaskFieldInfosBuilder.BuildFormatFromFields((MaskFieldInfo[])this.InnerList.ToArray(typeof(MaskFieldInfo)));
        }

        /// <summary>
        /// Replaces the contents of controlCollection with fresh controls built from the stored
        /// fields, so control i always corresponds to field i here; forText and isGrayScale are
        /// passed through to each field's own setup.
        /// </summary>
        internal void InitializePaintHelper(MaskFieldCollection controlCollection, bool forText, bool isGrayScale)
        {
            if (controlCollection.Count > 0)
            {
                controlCollection.Clear();
            }

            for (int i = 0; i < this.Count; i++)
            {
                MaskFieldInfo mskInfo = this[i];
                Field control = mskInfo.CreateEditingControlObject();
                mskInfo.InitializePaintHelper(control, forText, isGrayScale);
                controlCollection.Add(control as MaskField);
            }
        }

        /// <summary>
        /// Same rebuild as InitializePaintHelper, but each new control is configured for editing
        /// rather than for painting.
        /// </summary>
        internal void InitializeEditingControl(MaskFieldCollection controlCollection)
        {
            if (controlCollection.Count > 0)
            {
                controlCollection.Clear();
            }

            for (int i = 0; i < this.Count; i++)
            {
                MaskFieldInfo mskInfo = this[i];
                Field control = mskInfo.CreateEditingControlObject();
                mskInfo.InitializeEditingControl(control);
                controlCollection.Add(control as MaskField);
            }
        }

        /// <summary>
        /// Deep copy: each field is cloned, so edits to the copy do not reach this instance's
        /// fields, and the copy starts with no FieldPropertyChanged subscribers of its own.
        /// </summary>
        internal MaskFieldCollectionInfo Clone()
        {
            MaskFieldCollectionInfo ret = new MaskFieldCollectionInfo();
            for (int i = 0; i < this.Count; i++)
            {
                ret.Add(this[i].Clone() as MaskFieldInfo);
            }
            return ret;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion ICloneable Members

        #region Event Handler
        internal event FieldPropertyChangeEventHandler FieldPropertyChanged;
        internal delegate void FieldPropertyChangeEventHandler(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// Raises FieldPropertyChanged with the collection as sender, so listeners learn which
        /// property changed from the args but not which field raised it.
        /// </summary>
        protected virtual void OnFieldPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.FieldPropertyChanged != null)
            {
                this.FieldPropertyChanged(this, e);
            }
        }

        private void Field_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnFieldPropertyChanged(e);
        }
        #endregion Event Handler
    }

    /// <summary>
    /// Converts between format text and MaskFieldInfo arrays; all of its working methods are static
    /// and keep no state between calls.
    /// </summary>
    public abstract class MaskFieldInfosBuilder
    {
        protected MaskFieldInfosBuilder()
        {
        }

        /// <summary>
        /// Walks the lexicon matches left to right. Consecutive literal matches are gathered in
        /// char_buf and emitted as one literal field just before the next non-literal token or at
        /// the end. A character subset or defined set becomes a pattern field with bounds 1..1
        /// unless the next match is a quantifier, which is consumed here. For example, tokens
        /// literal "A", literal "-", set, quantifier give a literal field "A-" followed by a
        /// pattern field whose bounds come from FetchMaxMinValue.
        /// </summary>
        public static MaskFieldInfo[] BuildFields(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return new MaskFieldInfo[] { };
            }

            try
            {
                List<MaskFieldInfo> infos = new List<MaskFieldInfo>();
                StringBuilder char_buf = new StringBuilder();
                Lexicon.MatchCollection matches = MaskFormatLexicons.Lexicon.BuildMatches(format);
                for (int i = 0; i < matches.Count; i++)
                {
                    if (matches[i].ID == MaskFormatLexicons.Keywords.Literials)
                    {
                        char_buf.Append(matches[i].Text);
                        continue;
                    }

                    if (char_buf.Length != 0)
                    {
                        MaskLiteralFieldInfo info = new MaskLiteralFieldInfo(char_buf.ToString());
                        char_buf.Remove(0, char_buf.Length);
                        infos.Add(info);
                    }
                    if (matches[i].ID == MaskFormatLexicons.Keywords.CharSubset ||
                        matches[i].ID == MaskFormatLexicons.Keywords.DefinedCharacterSet)
                    {
                        #region Pattern Mask
                        int min = 1;
                        int max = 1;
                        string pattern = matches[i].Text;
                        if (i + 1 < matches.Count &&
                            matches[i + 1].ID == MaskFormatLexicons.Keywords.Quantifier)
                        {
                            FetchMaxMinValue(matches[++i].Text, out min, out max);
                        }
                        MaskPatternFieldInfo info = new MaskPatternFieldInfo(pattern, min, max);
                        infos.Add(info);
                        #endregion Pattern Mask
                    }
                    else if (matches[i].ID == MaskFormatLexicons.Keywords.EnumGroup)
                    {
                        MaskEnumerationFieldInfo info = new MaskEnumerationFieldInfo(FetchEnumItems(matches[i].Text));
                        infos.Add(info);
                    }
                    else
                    {
                        // Any other token kind, such as a quantifier with no set before it, makes
                        // the whole format invalid.
                        throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
                    }
                }

                if (char_buf.Length != 0)
                {
                    MaskLiteralFieldInfo info = new MaskLiteralFieldInfo(char_buf.ToString());
                    char_buf.Remove(0, char_buf.Length);
                    infos.Add(info);
                }

                // An empty result, or one made only of literal fields, is rejected: at least one
                // pattern or enumeration field is required.
                if (infos.Count == 0)
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
                }

                bool hasAllowedChars = false;
                for (int i = 0; i < infos.Count; i++)
                {
                    if (!(infos[i] is MaskLiteralFieldInfo))
                    {
                        hasAllowedChars = true;
                        break;
                    }
                }

                if (!hasAllowedChars)
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
                }

                return infos.ToArray();
            }
            catch (Exception e)
            {
                // Every failure, including the FormatExceptions above, is rethrown as
                // ArgumentException carrying the original message and the original exception as
                // the inner exception.
                throw new ArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// Inverse of BuildFields: each field is turned back into format text and appended in
        /// order, and fields of any other type contribute nothing. A literal "(1)" followed by an
        /// enumeration of "a" and "b" gives "\(1\)(a|b)".
        /// </summary>
        public static string BuildFormatFromFields(MaskFieldInfo[] fields)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < fields.Length; i++)
            {
                MaskFieldInfo field = fields[i];
                if (field is MaskLiteralFieldInfo)
                {
                    sb.Append(EscapeLiteralText((field as MaskLiteralFieldInfo).Text));
                }
                else if (field is MaskPatternFieldInfo)
                {
                    sb.Append(BuildFormatFromPatternField(field as MaskPatternFieldInfo));
                }
                else if (field is MaskEnumerationFieldInfo)
                {
                    sb.Append(BuildFormatFromEnumField(field as MaskEnumerationFieldInfo));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Backslash-escapes ( ) { } [ ] and |, the characters this builder itself writes for
        /// groups, sets, quantifiers and separators; "a|b" becomes "a\|b".
        /// </summary>
        private static string EscapeLiteralText(string text)
        {
            return new StringBuilder(text).Replace("(", "\\(").Replace(")", "\\)").Replace("{", "\\{").Replace("}", "\\}").Replace("[", "\\[").Replace("]", "\\]").Replace("|", "\\|").ToString();
        }

        private static string BuildFormatFromEnumField(MaskEnumerationFieldInfo field)
        {
            StringBuilder sb = new StringBuilder();
            // An enumeration with nothing to serialize produces no text at all rather than an
            // empty group.
            if (!field.ShouldSerializeItems())
            {
                return string.Empty;
            }
            sb.Append("(");
            for (int i = 0; i < field.Items.Length; i++)
            {
                sb.Append(EscapeLiteralText(field.Items[i]));
                if (i < field.Items.Length - 1)
                {
                    sb.Append("|");
                }
            }
            sb.Append(")");
            return sb.ToString();
        }

        private static string BuildFormatFromPatternField(MaskPatternFieldInfo field)
        {
            StringBuilder sb = new StringBuilder();

            // The character set is written first, then the quantifier. A pattern not starting with
            // a backslash is escaped and bracketed. One starting with a backslash is bracketed
            // unchanged if longer than two characters; otherwise it is written bare when it equals
            // one of the converter's standard values, and bracketed when it does not.
            if (!field.Pattern.StartsWith("\\"))
            {
                sb.AppendFormat("[{0}]", EscapeLiteralText(field.Pattern));
            }
            else
            {
                if (field.Pattern.Length > 2)
                {
                    sb.AppendFormat("[{0}]", field.Pattern);
                }
                else
                {
                    TypeConverter.StandardValuesCollection values = new MaskFormatPatternTypeConverter().GetStandardValues() as TypeConverter.StandardValuesCollection;
                    string pattern = field.Pattern.Substring(0, 2);
                    bool found = false;
                    foreach (string item in values)
                    {
                        if (pattern.Equals(item))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        sb.Append(pattern);
                    }
                    else
                    {
                        sb.AppendFormat("[{0}]", pattern);
                    }
                }
            }

            // The quantifier is chosen from the bounds. Equal bounds give {n}, omitted for 1
            // because BuildFields defaults to 1..1; 0..65535 gives *, 1..65535 gives +, 0..1 gives
            // ?, and anything else gives {min,max}. For example, min 2 and max 5 yield "{2,5}",
            // and min 3 and max 3 yield "{3}".
            if (field.MinLength == field.MaxLength)
            {
                if (field.MinLength != 1)
                {
                    sb.AppendFormat("{{{0}}}", field.MinLength);
                }
            }
            else
            {
                if (field.MinLength == 0 && field.MaxLength == 65535)
                {
                    sb.Append("*");
                }
                else if (field.MinLength == 1 && field.MaxLength == 65535)
                {
                    sb.Append("+");
                }
                else if (field.MinLength == 0 && field.MaxLength == 1)
                {
                    sb.Append("?");
                }
                else
                {
                    sb.AppendFormat("{{{0},{1}}}", field.MinLength, field.MaxLength);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads bounds from the quantifier text's own tokens. A number before any separator sets
        /// both min and max; a separator resets max to 65535, and a number after it sets max.
        /// Traces: "3" gives 3..3, "2" separator "5" gives 2..5, "2" separator gives 2..65535,
        /// separator "5" gives 0..5, and empty text gives 0..65535. A second number before the
        /// separator, or a second separator, is rejected.
        /// </summary>
        private static void FetchMaxMinValue(string pattern, out int min, out int max)
        {
            min = 0;
            max = 65535;

            if (string.IsNullOrEmpty(pattern))
            {
                return;
            }

            bool foundMin = false;
            bool foundMax = false;
            bool minGreaterThanMax = false;

            Lexicon.MatchCollection matches = MaskFormatLexicons.QuantifierLexicon.BuildMatches(pattern);
            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].ID == MaskFormatLexicons.Keywords.Literials)
                {
                    if (!foundMax)
                    {
                        if (foundMin)
                        {
                            throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                        }
                        try
                        {
                            // Non-numeric or out-of-range text makes Convert.ToInt32 throw, which
                            // is reported as FormatException.
                            min = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
                            foundMin = true;
                            max = min;
                        }
                        catch
                        {
                            throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                        }
                    }
                    else
                    {
                        if (minGreaterThanMax)
                        {
                            throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                        }
                        try
                        {
                            max = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
                        }
                        catch
                        {
                            throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                        }
                    }
                }
                else if (matches[i].ID == MaskFormatLexicons.Keywords.Separator)
                {
                    if (foundMax)
                    {
                        throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                    }
                    foundMax = true;
                    max = 65535;
                }
                else
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                }
            }

            // Final range check: 0 <= min <= max and max >= 1, so "0" alone (0..0) and "5"
            // separator "2" (5..2) are both rejected.
            if (max < min ||
                min < 0 ||
                max <= 0)
            {
                throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
            }
        }

        /// <summary>
        /// Splits an enumeration group into items. A first pass requires each separator to sit
        /// between two literal matches, so leading, trailing or doubled separators are errors. A
        /// second pass joins runs of literal matches into one item and ends an item at any other
        /// token, so literal, separator, literal gives two items.
        /// </summary>
        private static string[] FetchEnumItems(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                // Because BuildFields calls this inside its try block, this exception reaches
                // callers as ArgumentException.
                throw new ArgumentNullException("pattern");
            }

            Lexicon.MatchCollection matches = MaskFormatLexicons.EnumGroupLexicon.BuildMatches(pattern);
            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].ID == MaskFormatLexicons.Keywords.Separator)
                {
                    if (i == 0 ||
                        matches[i - 1].ID != MaskFormatLexicons.Keywords.Literials)
                    {
                        throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                    }
                    if (i >= matches.Count - 1 ||
                        matches[i + 1].ID != MaskFormatLexicons.Keywords.Literials)
                    {
                        throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
                    }
                }
            }

            List<string> itemList = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].ID == MaskFormatLexicons.Keywords.Literials)
                {
                    sb.Append(matches[i].Text);
                    continue;
                }
                else
                {
                    if (sb.Length != 0)
                    {
                        itemList.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                    }
                    continue;
                }
            }
            if (sb.Length != 0)
            {
                itemList.Add(sb.ToString());
                sb.Remove(0, sb.Length);
            }

            return itemList.ToArray();
        }
    }
}
