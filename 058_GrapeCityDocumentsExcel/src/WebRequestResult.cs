namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds a web request's status code, connection-failure flag and response body bytes.
    /// </summary>
    public class WebRequestResult
    {
        public int StatusCode { get; set; }

        public bool IsConnectionFailed { get; set; }

        public byte[] ResponseContent { get; set; }
    }
}
