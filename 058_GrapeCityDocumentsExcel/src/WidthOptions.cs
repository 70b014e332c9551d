/*
 * Hides FieldOptions' string Label with an int; FieldOptions-typed references still see the
 * string.
 */
namespace GrapeCity.Documents.Excel
{
    internal class WidthOptions : FieldOptions
    {
        public int Label
        {
            get { return this.width; }
            set { this.width = value; }
        }
        private int width;

    }
}
