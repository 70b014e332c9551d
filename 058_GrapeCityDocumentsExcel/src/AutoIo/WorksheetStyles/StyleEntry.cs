/*
 * Associates a string key with a StyleRecord, with value equality over both.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class StyleEntry
    {
        private string keyField;
        private StyleRecord recordField;
        public string Key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }
        public StyleRecord Record
        {
            get
            {
                return this.recordField;
            }
            set
            {
                this.recordField = value;
            }
        }
        /// <summary>
        /// Record is compared through StyleRecord.Equals, which compares its NameValuePair and
        /// ExtendedStyleData by value.
        /// </summary>
        public override bool Equals(object obj)
        {
            StyleEntry other = obj as StyleEntry;
            return other != null &&
                Key == other.Key &&
                EqualityComparer<StyleRecord>.Default.Equals(Record, other.Record);
        }
        /// <summary>
        /// Same seed and multiplier as StyleDefinitionEntry; a null Key or a null Record each
        /// contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1965784780;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<StyleRecord>.Default.GetHashCode(Record);
                return hashCode;
            }
        }
    }
}
