/*
 * Hides FieldOptions' string Label with a bool and its bool Required with an int;
 * FieldOptions-typed references still reach the originals.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PaddingOptions : FieldOptions
    {
        public bool Label
        {
            get { return this.hasPadding; }
            set { this.hasPadding = value; }
        }
        private bool hasPadding;

        public int Required
        {
            get { return this.padding; }
            set { this.padding = value; }
        }
        private int padding;

    }
}
