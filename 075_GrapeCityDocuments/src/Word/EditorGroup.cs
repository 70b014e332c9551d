/*
 * Codes editor groups 0 to 6. The members are declared out of numeric order, with None as 0.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EditorGroup
    {
        Administrators = 2,
        Contributors = 3,
        Current = 6,
        Editors = 4,
        Everyone = 1,
        None = 0,
        Owners = 5,
    }
#pragma warning restore 1591
}
