/*
 * A text value paired with an optional integer index, compared by value.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class IndexedValue
    {
        private string textField;
        private System.Nullable<int> indexField;
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
        public System.Nullable<int> Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }
        /// <summary>
        /// Both fields must match. Index uses lifted equality, so null equals null but null does
        /// not equal 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            IndexedValue other = obj as IndexedValue;
            return other != null &&
                Text == other.Text &&
                Index == other.Index;
        }
        /// <summary>
        /// A null Text adds 0, and a null Index also adds 0 because Nullable GetHashCode returns 0
        /// without a value. Index null and Index 0 therefore add the same term while still being
        /// unequal in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 215746606;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + Index.GetHashCode();
            return hashCode;
        }
    }
}
