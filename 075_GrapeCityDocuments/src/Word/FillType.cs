/*
 * Codes fill kinds 0 to 4, and an unset value is NoFill.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FillType
    {
        NoFill = 0,
        Solid = 1,
        Pattern = 2,
        Gradient = 3,
        Image = 4,
    }
#pragma warning restore 1591
}
