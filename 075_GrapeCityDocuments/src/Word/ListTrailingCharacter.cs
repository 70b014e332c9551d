/*
 * Codes what follows a list number. Zero, the default, is Tab.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ListTrailingCharacter
    {
        Tab = 0,
        Space = 1,
        Nothing = 2,
    }
#pragma warning restore 1591
}
