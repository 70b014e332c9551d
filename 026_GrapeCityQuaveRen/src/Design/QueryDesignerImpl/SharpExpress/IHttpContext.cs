/*
 * Bundles the request and the response of a single HTTP exchange.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpContext
    {
        IHttpRequest Request { get; }
        IHttpResponse Response { get; }
    }
}
