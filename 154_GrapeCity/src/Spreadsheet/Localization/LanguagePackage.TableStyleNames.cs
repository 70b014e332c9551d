namespace GrapeCity.Spreadsheet.Localization
{
    public partial class LanguagePackage
    {
        /// <summary>
        /// Neither package holds localized table style names: null, and the style's own name is
        /// shown.
        /// </summary>
        internal string GetBuiltInTableStyleName(BuiltInTableStyles style) => null;
    }
}
