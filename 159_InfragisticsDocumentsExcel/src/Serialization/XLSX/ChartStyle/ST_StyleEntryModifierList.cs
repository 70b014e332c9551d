/*
 * Holds a list attribute of style entry modifiers. ParseInternal takes the substrings returned by
 * XmlNamespaceDefinitionBase.ParseList, parses each into an ST_StyleEntryModifier and keeps them
 * in order. ToXLSXInternal writes them back joined by single spaces. When ParseList gives null,
 * the list stays null and writing returns null, whereas an empty list is written as "".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class ST_StyleEntryModifierList
    {
        /// <summary>
        /// Null until ParseInternal receives a non-null list from ParseList or a caller assigns
        /// one.
        /// </summary>
        private List<ST_StyleEntryModifier> _list;

        public List<ST_StyleEntryModifier> List
        {
            get { return _list; }
            set { _list = value; }
        }

        #region Parse

        internal static ST_StyleEntryModifierList Parse(string attributeValue)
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

        internal static ST_StyleEntryModifierList ParseInternal(string attributeValue)
        {
            ST_StyleEntryModifierList result = new ST_StyleEntryModifierList();

            // The delegate returns each substring unchanged, so the conversion to modifiers
            // happens in the loop below, not inside ParseList.
            List<string> substrings = XmlNamespaceDefinitionBase.ParseList<string>(attributeValue, delegate(string substring)
            {
                return substring;
            });

            if (substrings != null)
            {
                // Capacity is taken from the substring count, since each substring yields one
                // entry.
                result.List = new List<ST_StyleEntryModifier>(substrings.Count);
                foreach (string substring in substrings)
                {
                    ST_StyleEntryModifier entry = ST_StyleEntryModifier.Parse(substring);
                    if (entry != null)
                    {
                        result.List.Add(entry);
                    }
                }
            }

            return result;
        }

        internal string ToXLSXInternal()
        {
            // A null list yields null, so the caller can tell an absent value from an empty list.
            if (this.List == null)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            // For an empty list endIndex is -1, so the loop does not run and the result is "".
            int endIndex = this.List.Count - 1;
            for (int i = 0; i <= endIndex; ++i)
            {
                ST_StyleEntryModifier entry = this.List[i];
                sb.Append(entry.ToXLSX());

                // A space goes between entries but not after the last, so two entries x and y give
                // "x y".
                if (i < endIndex)
                {
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }
    }
}
