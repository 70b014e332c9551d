/*
 * Associates a string key with a DrawingStyle and compares by value on both.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class StyleDefinitionEntry
    {
        private string keyField;
        private DrawingStyle definitionField;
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
        public DrawingStyle Definition
        {
            get
            {
                return this.definitionField;
            }
            set
            {
                this.definitionField = value;
            }
        }
        /// <summary>
        /// Definition goes through DrawingStyle.Equals, so two entries with the same key match only
        /// when their styles do, including that method's reference comparison of its backing
        /// objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            StyleDefinitionEntry other = obj as StyleDefinitionEntry;
            return other != null &&
                Key == other.Key &&
                EqualityComparer<DrawingStyle>.Default.Equals(Definition, other.Definition);
        }
        /// <summary>
        /// Uses the same seed as StyleEntry, but the two types never compare equal because the as
        /// cast rejects the other type.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1965784780;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<DrawingStyle>.Default.GetHashCode(Definition);
                return hashCode;
            }
        }
    }
}
