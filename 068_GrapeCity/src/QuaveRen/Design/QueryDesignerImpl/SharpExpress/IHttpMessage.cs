/*
 * Gives the common shape of HTTP messages: a body stream, a settable text encoding and a
 * name-value collection of headers.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpMessage
    {
        Stream Body { get; }
        Encoding Encoding { get; set; }
        NameValueCollection Headers { get; }
    }
}
