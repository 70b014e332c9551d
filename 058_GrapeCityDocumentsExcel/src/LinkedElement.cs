/*
 * Adds a Source string, a CheckMarkStyle Format and a BoundValue Binding to ElementStyle; Clone is
 * not overridden here, so a clone shares the source's Binding object.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LinkedElement : ElementStyle
    {
        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }
        private string source;

        public CheckMarkStyle Format
        {
            get { return format; }
            set { format = value; }
        }
        private CheckMarkStyle format;

        public BoundValue Binding
        {
            get { return this.binding; }
            set { this.binding = value; }
        }
        private BoundValue binding;

    }
}
