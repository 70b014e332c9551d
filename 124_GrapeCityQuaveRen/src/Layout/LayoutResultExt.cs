/*
 * Counts a result as having content when it neither failed nor is a page break.
 */
namespace GrapeCity.QuaveRen.Layout
{
    internal static class LayoutResultExt
    {
        public static bool IsNotEmpty<T>(this IResult<T> lr)
        {
            return !lr.IsFailed && !lr.IsPageBreak;
        }
    }
}
