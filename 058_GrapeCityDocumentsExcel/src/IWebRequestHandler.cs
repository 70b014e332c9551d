/*
 * Contract for fetching a URI asynchronously; the returned task yields a WebRequestResult.
 */
namespace GrapeCity.Documents.Excel
{
    public interface IWebRequestHandler
    {
        System.Threading.Tasks.Task<WebRequestResult> GetAsync(string requestUri);
    }
}
