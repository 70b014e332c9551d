using System;
using System.Collections.Specialized;
using System.IO;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    /// <summary>
    /// Extends IHttpMessage, so a request exposes Body, Encoding and Headers as well as the members
    /// below, including a separate InputStream.
    /// </summary>
    internal interface IHttpRequest : IHttpMessage
    {
        /// <summary>Gets the HTTP method used by the client.
        /// </summary>
        string HttpMethod { get; }

        /// <summary>Gets the information about the URL of the current request.
        /// </summary>
        Uri Url { get; }

        /// <summary>Gets the HTTP query string.
        /// </summary>
        NameValueCollection QueryString { get; }

        /// <summary>Gets the MIME type of the incoming request.
        /// </summary>
        string ContentType { get; }

        /// <summary>Gets a stream that represents the contents of the incoming request.
        /// </summary>
        Stream InputStream { get; }
    }
}
