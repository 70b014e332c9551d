/*
 * A writable HTTP response: its status fields and content type are settable, output goes out as
 * text or bytes, and it offers Flush and End.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface IHttpResponse : IHttpMessage
    {
        string Status { get; set; }
        int StatusCode { get; set; }
        int SubStatusCode { get; set; }
        string StatusDescription { get; set; }
        string ContentType { get; set; }
        TextWriter Output { get; }
        Stream OutputStream { get; }

        void Write(string data);
        void Flush();
        void End();
    }
}
