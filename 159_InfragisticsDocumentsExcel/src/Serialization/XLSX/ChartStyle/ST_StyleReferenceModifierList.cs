/*
 * Holds a list attribute of style reference modifiers. ParseInternal turns each substring from
 * XmlNamespaceDefinitionBase.ParseList into an ST_StyleReferenceModifier, in order. ToXLSXInternal
 * writes each entry's text followed by one space. A null result from ParseList leaves the list
 * null, which ToXLSXInternal reports as null rather than an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_StyleReferenceModifierList
    {
        /// <summary>
        /// Null until ParseInternal gets substrings or a caller assigns a list.
        /// </summary>
        private List<ST_StyleReferenceModifier> _list;

        public List<ST_StyleReferenceModifier> List
        {
            get { return _list; }
            set { _list = value; }
        }

        #region Parse

        internal static ST_StyleReferenceModifierList Parse(string attributeValue)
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

        internal static ST_StyleReferenceModifierList ParseInternal(string attributeValue)
        {
            ST_StyleReferenceModifierList result = new ST_StyleReferenceModifierList();

            // The identity delegate leaves each substring as text; the loop below does the
            // conversion.
            List<string> substrings = XmlNamespaceDefinitionBase.ParseList<string>(attributeValue, delegate(string substring)
            {
                return substring;
            });

            if (substrings != null)
            {
                // Sized to the substring count, one entry per substring.
                result.List = new List<ST_StyleReferenceModifier>(substrings.Count);
                foreach (string substring in substrings)
                {
                    ST_StyleReferenceModifier entry = ST_StyleReferenceModifier.Parse(substring);
                    if (entry != null)
                    {
                        if (result.List == null)
                        {
                            result.List = new List<ST_StyleReferenceModifier>();
                        }

                        result.List.Add(entry);
                    }
                }
            }

            return result;
        }

        internal string ToXLSXInternal()
        {
            // A null list gives null; an empty list gives "" because the loop never runs.
            if (this.List == null)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            int endIndex = this.List.Count - 1;
            for (int i = 0; i <= endIndex; ++i)
            {
                ST_StyleReferenceModifier entry = this.List[i];
                sb.Append(entry.ToXLSX());
                // The space is appended after every entry, including the last, so two entries x
                // and y give "x y " with a trailing space, unlike ST_StyleEntryModifierList, which
                // omits it.
                sb.Append(" ");
            }

            return sb.ToString();
        }
    }
}
