/*
 * Models an HTTP reply for the designer API as a status code, plus a body for the JSON and file
 * variants, and writes it to an OWIN response. The constructor is private, so results come only
 * from the factory methods and the two shared instances. WriteTo sets the status and then picks
 * the body format by checking the runtime subtype.
 */
using System;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Owin;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    internal class ApiResult
    {
        private readonly HttpStatusCode statusCode;

        private ApiResult(HttpStatusCode statusCode)
        {
            this.statusCode = statusCode;
        }

        public static ApiResult Json(object result)
        {
            return new JsonResult(HttpStatusCode.OK, result);
        }

        public static ApiResult File(byte[] bytes, string mimeType)
        {
            return new FileResult(bytes, mimeType);
        }

        /// <summary>
        /// These shared instances carry no state besides the status. WriteTo writes no body or
        /// content type for them, because neither matches a case in the switch.
        /// </summary>
        public static readonly ApiResult NotFound = new ApiResult(HttpStatusCode.NotFound);
        public static readonly ApiResult BadRequest = new ApiResult(HttpStatusCode.BadRequest);

        /// <summary>
        /// Writes result to response
        /// </summary>
        public async Task WriteTo(IOwinResponse response)
        {
            response.StatusCode = (int)statusCode;

            // A type pattern switch picks the body instead of virtual methods. A new subclass
            // would get only its status code written unless a case is added here.
            switch (this)
            {
                case JsonResult jsonResult:
                    response.ContentType = "application/json";
                    // Serialization uses the shared JsonDefaults options rather than the
                    // System.Text.Json defaults.
                    await response.WriteAsync(JsonSerializer.Serialize(jsonResult.Result, JsonDefaults.JsonSerializerOptions));
                    return;

                case FileResult fileResult:
                    response.ContentType = fileResult.MimeType;

                    using (var stream = new System.IO.MemoryStream(fileResult.Bytes))
                    {
                        await stream.CopyToAsync(response.Body);
                    }
                    break;
            }
        }

        private class FileResult : ApiResult
        {
            private readonly byte[] bytes;
            private readonly string mimeType;
            public byte[] Bytes => bytes;
            public string MimeType => mimeType;

            /// <summary>
            /// File results are always 200 OK, and the byte array is written to the body as given.
            /// </summary>
            public FileResult(byte[] bytes, string mimeType) : base(HttpStatusCode.OK)
            {
                this.bytes = bytes;
                this.mimeType = mimeType;
            }
        }

        private class JsonResult : ApiResult
        {
            public readonly object Result;

            public JsonResult(HttpStatusCode statusCode, object result) : base(statusCode)
            {
                Result = result;
            }
        }
    }
}
