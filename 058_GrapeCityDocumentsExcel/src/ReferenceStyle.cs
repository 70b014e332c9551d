/*
 * Cell reference style, A1 or R1C1, with short as its underlying type.
 */
namespace GrapeCity.Documents.Excel
{
    public enum ReferenceStyle : short
    {
        A1,
        R1C1
    }
}
