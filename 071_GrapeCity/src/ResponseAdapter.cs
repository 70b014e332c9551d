/*
 * Exposes an ASP.NET HttpResponse through IHttpResponse. Status code, content type and body pass
 * straight through to the wrapped response, and headers are wrapped on first use in a
 * HeaderCollectionAdapter.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;

internal class ResponseAdapter : IHttpResponse
{
   private readonly HttpResponse _response;
   private IHeaderCollection _headers;

   public ResponseAdapter(HttpResponse response)
   {
      _response = response;
   }

   public int StatusCode 
   {
      set => _response.StatusCode = value;
      get => _response.StatusCode;
   }

   public string ContentType
   {
      set => _response.ContentType = value;
      get => _response.ContentType;
   }

   public Stream Body { get => _response.OutputStream; }

   public Task WriteAsync(string serializeObject)
   {
      // Encoding.UTF8.GetBytes emits no byte-order mark, so only the string's bytes are written.
      byte[] buffer = System.Text.Encoding.UTF8.GetBytes(serializeObject);
      return _response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
   }

   public IHeaderCollection Headers { get => _headers ?? ( _headers = new HeaderCollectionAdapter(_response.Headers)); }
}
