/// <summary>
/// Adapts a System.Web.HttpResponse to ResponseBase by passing status code, content type and output
/// stream straight through to the wrapped response. Text is written as UTF-8 bytes to that stream
/// asynchronously. Headers go through a HeaderCollectionWrapper over the response's header
/// collection, created on first access.
/// </summary>
internal class ResponseWrapper : ResponseBase
{
    private readonly System.Web.HttpResponse response;

    /// <summary>
    /// Stays null until Headers is first read, then caches the wrapper.
    /// </summary>
    private HeaderCollectionBase headers;

    public ResponseWrapper(System.Web.HttpResponse response)
    {
        this.response = response;
    }

    public int StatusCode
    {
        get
        {
            return this.response.StatusCode;
        }

        set
        {
            this.response.StatusCode = value;
        }
    }

    public string ContentType
    {
        get
        {
            return this.response.ContentType;
        }

        set
        {
            this.response.ContentType = value;
        }
    }

    public System.IO.Stream OutputStream
    {
        get
        {
            return this.response.OutputStream;
        }
    }

    public System.Threading.Tasks.Task WriteTextAsync(string s)
    {
        // Encoding.UTF8.GetBytes adds no byte-order mark, so only the text's bytes are written.
        var bytes = System.Text.Encoding.UTF8.GetBytes(s);
        return this.response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
    }

    public HeaderCollectionBase Headers
    {
        get
        {
            // Later reads return the same wrapper instance.
            return this.headers ?? (this.headers = new HeaderCollectionWrapper(this.response.Headers));
        }
    }
}

internal class HeaderCollectionWrapper : HeaderCollectionBase
{
    private readonly System.Collections.Specialized.NameValueCollection collection;

    public HeaderCollectionWrapper(System.Collections.Specialized.NameValueCollection nameValueCollection)
    {
        this.collection = nameValueCollection;
    }

    /// <summary>
    /// Sets the indexer's metadata name to "si".
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("si")]
    public string this[string key]
    {
        get
        {
            return this.collection[key];
        }

        set
        {
            this.collection[key] = value;
        }
    }

    public void Set(string name, string[] values)
    {
        // Stores all values as one header joined by semicolons, replacing any earlier value:
        // ["a","b"] becomes "a;b".
        this.collection[name] = string.Join(";", values);
    }
}
