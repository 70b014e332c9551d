/*
 * Holds a style color value in one of three forms, tried in order when parsing: an unsigned
 * number, a known enum name, or the raw text. ParseInternal sets only one form. ToXLSXInternal
 * writes back whichever is set, preferring the number, then the enum, then the text.
 */
using System;
using System.Globalization;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_StyleColorVal
    {
        private uint? _value1;
        private ST_StyleColorEnum? _value2;
        private string _value3;

        public uint? Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        public ST_StyleColorEnum? Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        public string Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }

        #region Parse

        internal static ST_StyleColorVal Parse(string attributeValue)
        {
            return ParseInternal(attributeValue);
        }

        #endregion Parse

        #region ToXLSX

        internal string ToXLSX()
        {
            return ToXLSXInternal();
        }

        #endregion ToXLSX

        internal static ST_StyleColorVal ParseInternal(string attributeValue)
        {
            ST_StyleColorVal result = new ST_StyleColorVal();

            uint uintValue;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " +5 "
            // parses to 5 and is written back as "5". The null provider means the current
            // culture's sign symbols are used.
            if (uint.TryParse(attributeValue, NumberStyles.Integer, null, out uintValue))
            {
                result.Value1 = uintValue;
            }
            else
            {
                ST_StyleColorEnum enumValue;
                // Text that is not a uint is tried as an enum name, ignoring case.
                if (Enum.TryParse<ST_StyleColorEnum>(attributeValue, true, out enumValue))
                {
                    result.Value2 = enumValue;
                }
                else
                {
                    // Anything else, including null or an empty string, is kept as given.
                    result.Value3 = attributeValue;
                }
            }

            return result;
        }

        internal string ToXLSXInternal()
        {
            if (!this.Value1.HasValue)
            {
                if (!this.Value2.HasValue)
                {
                    return this.Value3;
                }

                return this.Value2.Value.ToString();
            }

            // Invariant culture gives plain digits, e.g. 5 is written as "5".
            return this.Value1.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
