/*
 * Object display: Content is 0 (the default) and Icon is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ObjectDisplayMode
    {
        Content = 0,
        Icon = 1
    }
}
