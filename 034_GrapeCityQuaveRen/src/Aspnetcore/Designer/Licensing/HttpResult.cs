using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Utilities;
using Microsoft.AspNetCore.Http;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    /// <summary>
    ///     Represents an action result.
    /// </summary>
    internal class HttpResult
    {
        /// <summary>
        /// Shared result that writes only a 404 status with no body, since it matches neither case
        /// in WriteTo.
        /// </summary>
        public static readonly HttpResult
            NotFound = new HttpResult(HttpStatusCode
                .NotFound);

        /// <summary>
        /// Shared result that writes only a 400 status with no body, since it matches neither case
        /// in WriteTo.
        /// </summary>
        public static readonly HttpResult
            BadRequest = new HttpResult(HttpStatusCode
                .BadRequest);

        private readonly HttpStatusCode statusCode;

        /// <summary>
        ///     Initializes a new instance of the <see cref="HttpResult" /> class.
        /// </summary>
        /// <param name="statusCode">The <see cref="HttpStatusCode" />.</param>
        private HttpResult(HttpStatusCode statusCode)
        {
            this.statusCode = statusCode;
        }

        /// <summary>
        /// Always sends 200 with the raw bytes and the given content type.
        /// </summary>
        private class FileResult : HttpResult
        {
            private readonly byte
                [] bytes;

            private readonly string
                mimeType;

            /// <summary>
            ///     Gets the file content.
            /// </summary>
            public byte[] Bytes => bytes;

            /// <summary>
            ///     Gets the file content mime type.
            /// </summary>
            public string MimeType => mimeType;

            /// <summary>
            ///     Initializes a new instance of the <see cref="FileResult" /> class.
            /// </summary>
            /// <param name="bytes">The file content.</param>
            /// <param name="mimeType">The file mime type.</param>
            public FileResult(byte[] bytes,
                string
                    mimeType) : base(HttpStatusCode.OK)
            {
                this.bytes = bytes;
                this.mimeType = mimeType;
            }
        }

        /// <summary>
        /// Carries any object to be serialized with the shared JSON options at write time.
        /// </summary>
        private class JsonResult : HttpResult
        {
            public readonly object
                Result;

            public JsonResult(HttpStatusCode
                    statusCode,
                object
                    result) : base(
                statusCode)
            {
                Result = result;
            }
        }

        /// <summary>
        ///     Creates a JSON <see cref="HttpResult" />.
        /// </summary>
        /// <param name="result">The json.</param>
        /// <returns>The <see cref="HttpResult" />.</returns>
        public static HttpResult Json
            (object
                result)
        {
            return
                new JsonResult(
                    HttpStatusCode
                        .OK,
                    result);
        }

        /// <summary>
        ///     Creates a file <see cref="HttpResult" />.
        /// </summary>
        /// <param name="bytes">The file contents.</param>
        /// <param name="mimeType">The file mime type.</param>
        /// <returns></returns>
        public static HttpResult File(byte[] bytes,
            string
                mimeType)
        {
            return
                new FileResult(
                    bytes,
                    mimeType);
        }

        /// <summary>
        ///     Writes this <see cref="HttpResult" /> to <see cref="HttpResponse" />.
        /// </summary>
        /// <param name="response">The <see cref="HttpResponse" />.</param>
        public async Task
            WriteTo(
                HttpResponse
                    response)
        {
            // The status is set before any body is written, because the response starts once body
            // bytes are sent.
            response.StatusCode = (int)statusCode;

            // The runtime type picks the body format. Base instances fall through and send no
            // body.
            switch (this)
            {
                case JsonResult json:
                    response.ContentType =
                        "application/json";
                    // Serialization happens on every write, so the result object may still change
                    // after Json() until WriteTo runs.
                    await
                        response.WriteAsync(
                            JsonSerializer.
                                Serialize(
                                    json
                                        .Result,
                                    JsonOptions
                                        .
                                        JsonSerializerOptions));
                    break;
                case FileResult file:
                    response.ContentType =
                        file
                            .MimeType;
                    // Wrapping the array in a stream lets CopyToAsync write it to the body
                    // asynchronously.
                    using (var
                        memoryStream = new
                            MemoryStream(
                                file
                                    .Bytes))
                        await
                            memoryStream
                                .CopyToAsync(
                                    response
                                        .Body);
                    break;
            }
        }
    }
}
