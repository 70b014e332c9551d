/*
 * Picks which documents to cover: reports, templates, or all of them.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
    internal enum ReportDomain
    {
        Reports,
        Templates,
        All
    }
}
