/*
 * Holds one style entry modifier either as a known enum member or, failing that, as the raw text,
 * so unrecognised tokens are written back unchanged. It is the element type that
 * ST_StyleEntryModifierList parses and joins.
 */
using System;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_StyleEntryModifier
    {
        private ST_StyleEntryModifierEnum? _value1;
        private string _value2;

        public ST_StyleEntryModifierEnum? Value1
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

        internal static ST_StyleEntryModifier Parse(string attributeValue)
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

        internal static ST_StyleEntryModifier ParseInternal(string attributeValue)
        {
            ST_StyleEntryModifier result = new ST_StyleEntryModifier();

            ST_StyleEntryModifierEnum enumValue;
            // Matching ignores case and also accepts numeric text. ToXLSX later writes the enum's
            // own member name, so the input's casing is replaced by the member's declared casing.
            if (Enum.TryParse<ST_StyleEntryModifierEnum>(attributeValue, true, out enumValue))
            {
                result.Value1 = enumValue;
            }
            else
            {
                // Null input fails TryParse and leaves both values null, so ToXLSX returns null.
                result.Value2 = attributeValue;
            }

            return result;
        }

        /// <summary>
        /// An enum value wins over the stored text when both are set.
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
