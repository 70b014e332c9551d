/*
 * Holds a color style method value either as a known enum member or, when the text names none, as
 * the raw string, so values outside the enum survive being read and written back. Parse and ToXLSX
 * only forward to the Internal methods.
 */
using System;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_ColorStyleMethod
    {
        private ST_ColorStyleMethodEnum? _value1;
        private string _value2;

        public ST_ColorStyleMethodEnum? Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        public string Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        #region Parse

        internal static ST_ColorStyleMethod Parse(string attributeValue)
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

        internal static ST_ColorStyleMethod ParseInternal(string attributeValue)
        {
            ST_ColorStyleMethod result = new ST_ColorStyleMethod();

            ST_ColorStyleMethodEnum enumValue;
            // The match ignores case, so "CYCLE" is stored as cycle and later written as "cycle".
            // Enum.TryParse also accepts numeric text such as "7" even when no member has that
            // value, and ToString then writes it back as "7".
            if (Enum.TryParse<ST_ColorStyleMethodEnum>(attributeValue, true, out enumValue))
            {
                result.Value1 = enumValue;
            }
            else
            {
                // Null input fails TryParse and lands here, giving an object whose two values are
                // both null.
                result.Value2 = attributeValue;
            }

            return result;
        }

        internal string ToXLSXInternal()
        {
            // Value1 takes priority; Value2 is returned only when no enum member is held.
            if (!this.Value1.HasValue)
            {
                return Value2;
            }

            return this.Value1.Value.ToString();
        }
    }
}
