/*
 * Represents one theme extension entry carrying a fixed extension id and a ThemeReference.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class ThemeExtension
    {
        public readonly string ExtensionId;

        public ThemeReference Relation;

        public ThemeExtension()
        {
            this.Relation = new ThemeReference();
            // ExtensionId is readonly and set only here, so every instance, clones included,
            // carries this same id.
            ExtensionId = "{05A4C25C-085E-4340-85A3-A5531E510DB2}";
        }

        public ThemeExtension Clone()
        {
            // Relation is deep-copied, while ExtensionId comes from the new instance's
            // constructor.
            return new ThemeExtension { Relation = this.Relation.Clone() };
        }
    }
}
