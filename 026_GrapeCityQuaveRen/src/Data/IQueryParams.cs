/*
 * Exposes a single read-only string, ParamQuery, and nothing else.
 */
namespace GrapeCity.QuaveRen.Data
{
    internal interface IQueryParams
    {
        string ParamQuery { get; }
    }
}
