/*
 * Holds a theme's name, title and description as plain strings, and Clone copies all three.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ThemeInfo
    {
        public string Name;

        public string Title;

        public string Description;

        public ThemeInfo Clone()
        {
            return new ThemeInfo
            {
                Name = this.Name,
                Title = this.Title,
                Description = this.Description
            };
        }
    }
}
