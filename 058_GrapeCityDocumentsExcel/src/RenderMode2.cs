/*
 * Rendering choice; Default is 0, so an unset value means Default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum RenderMode2
    {
        Default,

        Enhanced
    }
}
