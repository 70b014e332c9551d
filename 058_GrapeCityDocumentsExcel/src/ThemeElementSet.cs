/*
 * Groups a name and an identifier with a set of format style lists.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ThemeElementSet
    {
        public string Name;

        public string Identifier;

        public FormatStyleLists Styles;

        public ThemeElementSet Clone()
        {
            // Styles is copied by reference, so the original and the clone share the same
            // FormatStyleLists.
            return new ThemeElementSet
            {
                Name = this.Name,
                Identifier = this.Identifier,
                Styles = this.Styles
            };
        }
    }
}
