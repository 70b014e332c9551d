/*
 * Adapts a System.Web HttpResponse to the response interface: status, content type and output
 * stream pass straight through, text goes to the output stream as UTF-8, and the header wrapper is
 * built on first use and then reused.
 */
using System.Threading.Tasks;

internal partial class ResponseWrapper : __n54f6c2c8befae0d0c8ac7725 {
    public ResponseWrapper(System.Web.HttpResponse e) {
        cf = e;
    }
    public int StatusCode {
        get {
            return cf.StatusCode;
        }
        set {
            cf.StatusCode = value;
        }
    }
    public string ContentType {
        get {
            return cf.ContentType;
        }
        set {
            cf.ContentType = value;
        }
    }
    public System.IO.Stream OutputStream {
        get {
            return cf.OutputStream;
        }
    }
    public Task WriteTextAsync(string e) {
        // GetBytes writes no byte order mark, so only the text's own bytes are sent.
        byte[] @as = System.Text.Encoding.UTF8.GetBytes(e);
        return cf.OutputStream.WriteAsync(@as, 0, @as.Length);
    }
    public IHeaderCollection Headers {
        get {
            return cg ?? (cg = new HeaderCollection(cf.Headers));
        }
    }
}
