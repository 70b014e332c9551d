/*
 * NotSet is 0, which is distinct from None at 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum StrikeMode
    {
        NotSet,
        Strike = 1,
        None = 2,
    }
}
