/*
 * Three-way mode choice; Automatic is 0, so it is the default value.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum AutoOrNoneMode
    {
        Automatic = 0,
        None = 1,
        Middle = 2
    }
}
