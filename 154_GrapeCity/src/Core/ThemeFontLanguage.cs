/*
 * Selects which of three script groups a theme font applies to.
 */
namespace GrapeCity.Core
{
    public enum ThemeFontLanguage
    {
        Latin,
        ComplexScript,
        EastAsian
    }
}
