/*
 * Internal contract that exposes a read-only parameter query string.
 */
namespace GrapeCity.QuaveRen.Data
{
    internal interface IQueryParams
    {
        string ParamQuery { get; }
    }
}
