/*
 * Whether a search match must cover the whole value or only part of it.
 */
namespace GrapeCity.Documents.Excel
{
    public enum LookAt
    {
        Part,
        Whole
    }
}
