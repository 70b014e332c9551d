/*
 * Declares request processing on a context, with the outcome returned as a bool.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpHandler
    {
        bool ProcessRequest(HttpContext context);
    }
}
