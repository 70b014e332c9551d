/*
 * Adds one CheckMarkStyle Format to ElementStyle, starting at that type's default value.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ElementBinding : ElementStyle
    {
        public CheckMarkStyle Format
        {
            get { return format; }
            set { format = value; }
        }
        private CheckMarkStyle format;

    }
}
