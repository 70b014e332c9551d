/*
 * Holds one style reference modifier either as a known enum member or as the raw text it was
 * parsed from, so unrecognised tokens are kept and written back unchanged. It is the element type
 * of ST_StyleReferenceModifierList, and Parse and ToXLSX only forward to the Internal methods.
 */
using System;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_StyleReferenceModifier
    {
        private ST_StyleReferenceModifierEnum? _value1;
        private string _value2;

        public ST_StyleReferenceModifierEnum? Value1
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

        internal static ST_StyleReferenceModifier Parse(string attributeValue)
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

        internal static ST_StyleReferenceModifier ParseInternal(string attributeValue)
        {
            ST_StyleReferenceModifier result = new ST_StyleReferenceModifier();

            ST_StyleReferenceModifierEnum enumValue;
            // Case is ignored and numeric text is accepted too, so the written form uses the
            // enum's member-name casing, not the input's.
            if (Enum.TryParse<ST_StyleReferenceModifierEnum>(attributeValue, true, out enumValue))
            {
                result.Value1 = enumValue;
            }
            else
            {
                // Null or unmatched text is stored verbatim; for null both values end up null and
                // ToXLSX returns null.
                result.Value2 = attributeValue;
            }

            return result;
        }

        /// <summary>
        /// The enum value takes priority over the stored text.
        /// </summary>
        internal string ToXLSXInternal()
        {
            if (Value1.HasValue)
            {
                return Value1.Value.ToString();
            }

            return Value2;
        }
    }
}
