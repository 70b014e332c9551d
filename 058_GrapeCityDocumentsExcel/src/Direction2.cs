/*
 * Direction choice: V is 0, H is 1 and None is 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum Direction2
    {
        V = 0,
        H = 1,
        None = 2
    }
}
