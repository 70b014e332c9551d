/*
 * Groups the five fields of a number editor: sign prefix, integer part, decimal separator, decimal
 * part and sign suffix, each a wrapper built over the inner field at the matching index of
 * NumberEditor.Fields. The indexer, the named properties, Count and the enumerator all return the
 * same five objects in that order, and none of them can be replaced. SetFields parses either one
 * format string or a pattern plus four sign strings, applies the digit limits and group sizes to
 * the integer and decimal parts and sets the sign patterns on prefix and suffix. The
 * ShouldSerialize methods tell the designer which parts hold data worth writing out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Threading;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Implements only the non-generic IEnumerable and has no add or remove; its size is fixed at
    /// five.
    /// </summary>
    [TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.NumberFieldsTypeConverter))]
    public sealed class NumberFields : System.Collections.IEnumerable
    {
        #region Private field

        /// <summary>
        /// Prefix and suffix share the NumberSignField wrapper type but wrap different inner types,
        /// a prefix field and a suffix field.
        /// </summary>
        private NumberSignField _signPrefix;
        private NumberIntegerPartField _integerPart;
        private NumberDecimalSeparatorField _decimalSeparator;
        private NumberDecimalPartField _decimalPart;
        private NumberSignField _signSuffix;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The five inner fields are expected at indexes 0 to 4 in the order below; an inner field
        /// of another type makes its as cast yield null.
        /// </summary>
        internal NumberFields(NumberEditor owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _signPrefix = new NumberSignField(owner.Fields[0] as GrapeCity.Win.Views.NumberSignPrefixField);
            _integerPart = new NumberIntegerPartField(owner.Fields[1] as GrapeCity.Win.Views.NumberIntegerPartField);
            _decimalSeparator = new NumberDecimalSeparatorField(owner.Fields[2] as GrapeCity.Win.Views.NumberDecimalSeparatorField);
            _decimalPart = new NumberDecimalPartField(owner.Fields[3] as GrapeCity.Win.Views.NumberDecimalPartField);
            _signSuffix = new NumberSignField(owner.Fields[4] as GrapeCity.Win.Views.NumberSignSuffixField);
        }

        #endregion

        #region パブリックプロパティ

        // NumberFieldコレクションのインデクサ
        public NumberField this[int index]
        {
            get
            {
                // The index order matches the constructor, so this[i] wraps owner.Fields[i]. Any
                // other index, negative ones included, throws with 5 given as the upper bound.
                switch (index)
                {
                    case 0:
                        return _signPrefix;
                    case 1:
                        return _integerPart;
                    case 2:
                        return _decimalSeparator;
                    case 3:
                        return _decimalPart;
                    case 4:
                        return _signSuffix;
                    default:
                        throw new ArgumentOutOfRangeException("NumberField", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "NumberField", index.ToString(), "5"));
                }
            }
        }

        // NumberFieldコレクションのプロパティ
        [
        SRDescription("NumberFields.SignPrefix"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true)
        ]
        public NumberSignField SignPrefix
        {
            // Get-only properties: with Content serialization visibility the designer writes the
            // field's own properties instead of assigning a new object.
            get
            {
                return _signPrefix;
            }

        }

        [
        SRDescription("NumberFields.IntegerPart"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true)
        ]
        public NumberIntegerPartField IntegerPart
        {
            get
            {
                return _integerPart;
            }

        }

        [
        SRDescription("NumberFields.DecimalSeparator"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true)
        ]
        public NumberDecimalSeparatorField DecimalSeparator
        {
            get
            {
                return _decimalSeparator;
            }

        }

        [
        SRDescription("NumberFields.DecimalPart"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true)
        ]
        public NumberDecimalPartField DecimalPart
        {
            get
            {
                return _decimalPart;
            }

        }

        [
        SRDescription("NumberFields.SignSuffix"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter)),
        NotifyParentProperty(true)
        ]
        public NumberSignField SignSuffix
        {
            get
            {
                return _signSuffix;
            }

        }

        #endregion

        #region プロパティをシリアライズするかどうかを確認

        internal bool ShouldSerializeSignSuffix()
        {
            // The suffix is written if the field reports its own changes, if its positive pattern
            // is non-empty, or if its negative pattern needs serializing.
            return this._signSuffix.ShouldSerializeSelf() || this._signSuffix.PositivePattern != string.Empty || this._signSuffix.ShouldSerializeNegativePattern();
        }

        internal bool ShouldSerializeSignPrefix()
        {
            // Same three conditions as the suffix, tested in a different order.
            return this._signPrefix.ShouldSerializeSelf() || this._signPrefix.ShouldSerializeNegativePattern() || this._signPrefix.PositivePattern != string.Empty;
        }

        internal bool ShouldSerializeDecimalPart()
        {
            // The remaining three parts rely only on their own ShouldSerializeSelf.
            return _decimalPart.ShouldSerializeSelf();
        }

        internal bool ShouldSerializeDecimalSeparator()
        {
            return _decimalSeparator.ShouldSerializeSelf();
        }

        internal bool ShouldSerializeIntegerPart()
        {
            return _integerPart.ShouldSerializeSelf();
        }
        #endregion

        public void SetFields(string format)
        {
            // Null or empty is refused before the try block, so it surfaces as
            // ArgumentNullException rather than being wrapped.
            if (string.IsNullOrEmpty(format))
                throw new ArgumentNullException("format");

            try
            {
                // The separator is the first character of the current thread culture's list
                // separator, so the same string can parse differently under another culture.
                char separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];

                // The last four pieces are the sign strings and everything before them is the
                // pattern, which may itself contain the separator. Example with ',':
                // "#,##0.00,,,-," splits into six pieces; the loop joins "#" and "##0.00" back to
                // "#,##0.00", positive prefix and suffix are empty, negative prefix is "-" and
                // negative suffix is empty. The sign strings therefore cannot contain the
                // separator.
                string[] tempStrs = format.Split(separator);
                // 書式要素数を確認
                if (tempStrs.Length >= 5)
                {
                    StringBuilder builder = new StringBuilder();
                    for (int i = 0; i < tempStrs.Length - 5; i++)
                    {
                        builder.Append(tempStrs[i]);
                        builder.Append(separator);
                    }
                    builder.Append(tempStrs[tempStrs.Length - 5]);

                    SetFields(
                        builder.ToString(),
                        tempStrs[tempStrs.Length - 4],
                        tempStrs[tempStrs.Length - 3],
                        tempStrs[tempStrs.Length - 2],
                        tempStrs[tempStrs.Length - 1]);
                }
                else
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "NumberFields", format));
            }
            catch (Exception ex)
            {
                // Every failure inside, including a FormatException for fewer than five pieces and
                // errors from the five-argument overload, becomes an ArgumentException carrying
                // the same message and the original as inner exception.
                throw new ArgumentException(ex.Message, ex);
            }
        }

        public void SetFields(string pattern, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
        {
            // 整数部の必要桁数,許容最大桁数,小数部の締めて比較するので
            // 小数部を無効確認できるように0,0を代入しておく
            if (!string.IsNullOrEmpty(pattern))
            {
                int minInteger = -1;
                int maxInteger = -1;
                int[] groupSizes = null;
                bool hasDecimalPart = false;
                int minDecimal = -1;
                int maxDecimal = -1;
                // ParsePattern fills all six outputs; the -1 starting values are overwritten by
                // it.
                NumberPatternParser.ParsePattern(pattern, out minInteger, out maxInteger, out groupSizes, out hasDecimalPart, out minDecimal, out maxDecimal);

                // The integer digit limits are set before the group sizes.
                IntegerPart.LimitMinMaxDigits(minInteger, maxInteger);
                IntegerPart.GroupSizes = groupSizes;

                if (hasDecimalPart)
                {
                    DecimalPart.LimitMinMaxDigits(minDecimal, maxDecimal);
                }
                else
                {
                    // A pattern without a decimal part limits the decimal part to zero digits.
                    DecimalPart.LimitMinMaxDigits(0, 0);
                }
            }

            // The sign strings are assigned whether or not a pattern was given, so an empty
            // pattern changes only the signs.
            SignPrefix.PositivePattern = positivePrefix;
            SignPrefix.NegativePattern = negativePrefix;
            SignSuffix.PositivePattern = positiveSuffix;
            SignSuffix.NegativePattern = negativeSuffix;
        }
        #region IEnumerableインターフェイス実装用メンバ

        [Browsable(false)]
        public int Count
        {
            get
            {
                // Constant, matching the five cases of the indexer; the enumerator stops at this
                // bound.
                return 5;
            }
        }

        // IEnumerableインターフェイス実装用メソッド
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The struct enumerator is boxed on return, so each GetEnumerator call starts its own
            // pass at index 0.
            return new NumberFieldsEnumerator(this);
        }

        // NumberFieldsの内部列挙子
        private struct NumberFieldsEnumerator : System.Collections.Generic.IEnumerator<NumberField>
        {
            /// <summary>
            /// Holds a reference to the owning NumberFields and reads the fields through its
            /// indexer, not through a copy.
            /// </summary>
            private NumberFields _fields;
            private NumberField _current;
            private int _index;

            public NumberFieldsEnumerator(NumberFields fields)
            {
                _fields = fields;
                _current = null;
                _index = 0;
            }

            // IEnumeratorのCurrentプロパティ実装
            public object Current
            {
                get
                {
                    // Null before the first MoveNext and after the last one.
                    return _current;
                }
            }

            // IEnumeratorインターフェイスの必須メンバ
            public bool MoveNext()
            {
                // Steps through indexes 0 to 4 through the indexer; the index is advanced after
                // reading, so _index is always the next one to return.
                if (_index < _fields.Count)
                {
                    _current = _fields[_index];
                    _index++;
                    return true;
                }

                // Past the end the index is set beyond Count, so later calls keep returning false
                // until Reset.
                _index = _fields.Count + 1;
                _current = null;
                return false;
            }
            // IEnumeratorインターフェイスの必須メンバ
            public void Reset()
            {
                // Reset starts again at index 0 with no current item.
                _index = 0;
                _current = null;
            }

            // 明示的なインターフェイスメンバの実装
            NumberField IEnumerator<NumberField>.Current
            {
                get
                {
                    return _current;
                }
            }

            /// <summary>
            /// No resources are held, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }
        #endregion
    }
}
