/*
 * An HTTP request adds the method, URL, parsed query string, content type and an input stream to
 * the shared message members.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpRequest : IHttpMessage
    {
        String HttpMethod { get; }
        Uri Url { get; }
        NameValueCollection QueryString { get; }
        String ContentType { get; }
        Stream InputStream { get; }
    }
}
