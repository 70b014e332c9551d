/*
 * Sort direction for an ordering; None is the zero value, so it is the default.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal enum OrderByDirection
    {
        None,
        Ascending,
        Descending
    }
}
