/*
 * Editing behaviors a language package can choose; Default is zero, so an unset value selects it.
 */
namespace GrapeCity.Spreadsheet.Localization
{
    public enum LanguagePackageEditingBehaviors
    {
        Default = 0,
        UseCellPercentageFormat = 1,
    }
}
