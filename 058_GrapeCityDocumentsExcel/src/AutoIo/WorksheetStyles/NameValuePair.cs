/*
 * A name and a value string compared by value; StyleRecord keeps one of these and exposes only its
 * Value.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class NameValuePair
    {
        private string nameField;
        private string valueField;
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
        /// <summary>
        /// Both strings compare ordinally. A pair with both fields null equals another such pair,
        /// but not a null reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            NameValuePair other = obj as NameValuePair;
            return other != null &&
                Name == other.Name &&
                Value == other.Value;
        }
        /// <summary>
        /// Null strings add 0 each through the default comparer, and unchecked keeps the arithmetic
        /// wrapping on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 1123514946;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
                return hashCode;
            }
        }
    }
}
