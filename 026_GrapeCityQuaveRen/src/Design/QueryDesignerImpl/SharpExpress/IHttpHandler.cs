/*
 * Processes a request from its context and reports a boolean outcome.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpHandler
    {
        bool ProcessRequest(HttpContext context);
    }
}
