/*
 * Hides FieldOptions' string Label with an int; FieldOptions-typed references still reach the
 * string.
 */
namespace GrapeCity.Documents.Excel
{
    internal class IndexOptions : FieldOptions
    {
        public int Label
        {
            get { return index; }
            set { index = value; }
        }
        private int index;

    }
}
