using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// The settings of a number cell's five fields, in display order: sign prefix, integer part,
    /// decimal separator, decimal part, sign suffix. The cell type copies them onto the five fields
    /// of its editing control (<see cref="NumberFields"/>).
    /// </summary>
    [Serializable]
    public sealed class NumberFieldsInfo : IEnumerable<NumberFieldInfo>, ICloneable
    {
        private NumberSignFieldInfo _signPrefix;
        private NumberIntegerPartFieldInfo _integerPart;
        private NumberDecimalSeparatorFieldInfo _decimalSeparator;
        private NumberDecimalPartFieldInfo _decimalPart;
        private NumberSignFieldInfo _signSuffix;

        public NumberFieldsInfo()
        {
            _signPrefix = new NumberSignFieldInfo();
            _integerPart = new NumberIntegerPartFieldInfo();
            _decimalSeparator = new NumberDecimalSeparatorFieldInfo();
            _decimalPart = new NumberDecimalPartFieldInfo();
            // as the editor's sign suffix: no text for either sign
            _signSuffix = new NumberSignFieldInfo { NegativePattern = string.Empty };
        }

        public NumberFieldInfo this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return _signPrefix;
                    case 1: return _integerPart;
                    case 2: return _decimalSeparator;
                    case 3: return _decimalPart;
                    case 4: return _signSuffix;
                    default:
                        throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "NumberField", index.ToString(), "5"));
                }
            }
        }

        public int Count
        {
            get { return 5; }
        }

        public NumberSignFieldInfo SignPrefix
        {
            get { return _signPrefix; }
        }

        public NumberIntegerPartFieldInfo IntegerPart
        {
            get { return _integerPart; }
        }

        public NumberDecimalSeparatorFieldInfo DecimalSeparator
        {
            get { return _decimalSeparator; }
        }

        public NumberDecimalPartFieldInfo DecimalPart
        {
            get { return _decimalPart; }
        }

        public NumberSignFieldInfo SignSuffix
        {
            get { return _signSuffix; }
        }

        /// <summary>
        /// Sets the fields from "pattern sep posPrefix sep posSuffix sep negPrefix sep negSuffix",
        /// sep being the culture's list separator, as <see cref="NumberFields.SetFields(string)"/> reads it.
        /// </summary>
        public void SetFields(string format)
        {
            if (string.IsNullOrEmpty(format))
                throw new ArgumentNullException("format");
            try
            {
                char separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
                string[] parts = format.Split(separator);
                if (parts.Length < 5)
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "NumberFields", format));
                StringBuilder pattern = new StringBuilder();
                for (int i = 0; i < parts.Length - 5; i++)
                {
                    pattern.Append(parts[i]);
                    pattern.Append(separator);
                }
                pattern.Append(parts[parts.Length - 5]);
                SetFields(pattern.ToString(), parts[parts.Length - 4], parts[parts.Length - 3], parts[parts.Length - 2], parts[parts.Length - 1]);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(ex.Message, ex);
            }
        }

        /// <summary>Sets the digits and groups from a pattern such as "#,##0.00" and the four sign texts.</summary>
        public void SetFields(string pattern, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                NumberPatternParser.ParsePattern(pattern, out int minInteger, out int maxInteger, out int[] groupSizes,
                    out bool hasDecimalPart, out int minDecimal, out int maxDecimal);
                // the maximum first, so that the minimum always fits under it
                _integerPart.MinDigits = 0;
                _integerPart.MaxDigits = maxInteger;
                _integerPart.MinDigits = minInteger;
                _integerPart.GroupSizes = groupSizes;
                _decimalPart.MinDigits = 0;
                _decimalPart.MaxDigits = hasDecimalPart ? maxDecimal : 0;
                _decimalPart.MinDigits = hasDecimalPart ? minDecimal : 0;
            }
            _signPrefix.PositivePattern = positivePrefix;
            _signPrefix.NegativePattern = negativePrefix;
            _signSuffix.PositivePattern = positiveSuffix;
            _signSuffix.NegativePattern = negativeSuffix;
        }

        public IEnumerator<NumberFieldInfo> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public object Clone()
        {
            NumberFieldsInfo clone = (NumberFieldsInfo)MemberwiseClone();
            clone._signPrefix = (NumberSignFieldInfo)_signPrefix.Clone();
            clone._integerPart = (NumberIntegerPartFieldInfo)_integerPart.Clone();
            clone._decimalSeparator = (NumberDecimalSeparatorFieldInfo)_decimalSeparator.Clone();
            clone._decimalPart = (NumberDecimalPartFieldInfo)_decimalPart.Clone();
            clone._signSuffix = (NumberSignFieldInfo)_signSuffix.Clone();
            return clone;
        }
    }
}
