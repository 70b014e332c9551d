using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using Microsoft.Owin;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    /// <summary>
    /// API response.
    /// </summary>
    internal class Response
    {
        /// <summary>
        /// Response code.
        /// </summary>
        private readonly int _statusCode;
        /// <summary>
        /// Private so every response is one of the nested kinds or a shared status instance.
        /// </summary>
        private Response(int statusCode)
        {
            _statusCode = statusCode;
        }

        /// <summary>
        /// Shared instances carry only a status code; WriteTo writes no body for them.
        /// </summary>
        public static readonly Response NotFound = new Response(404);
        public static readonly Response Success = new Response(200);

        /// <summary>
        /// Write a stream to the response.
        /// </summary>
        /// <param name="write">Callback to write the stream. The stream provider takes stream settings for file name and mime type.</param>
        /// <param name="printOnOpen">Should the print dialog show after opening this file?</param>
        /// <returns>A Response object.</returns>
        public static Response WriteStream(
            Action<Func<StreamSettings, Stream>> write,
            bool printOnOpen
        )
        {
            return new WriteStreamResponse(write, printOnOpen);
        }

        /// <summary>
        /// Write a json result with given code.
        /// </summary>
        /// <param name="code">The http response code.</param>
        /// <param name="result">The value to serialize as JSON.</param>
        /// <returns>A Response object.</returns>
        public static Response Json(int code, object result)
        {
            return new JsonResponse(code, result);
        }

        /// <summary>
        /// Write a json result with 200 response code.
        /// </summary>
        /// <param name="result">The value to serialize as JSON.</param>
        /// <returns>A Response object.</returns>
        public static Response Json(object result)
        {
            return new JsonResponse(200, result);
        }

        /// <summary>
        /// Write a json result with error and details of exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <returns>A Response object.</returns>
        public static Response Error(Exception ex)
        {
            // The body carries only the exception message; the stack trace stays on the server.
            return new JsonResponse(500, new { error = ex.Message, details = ex.Message });
        }

        /// <summary>
        /// The status code is set before any body is written because it cannot change once the body
        /// starts. acceptDeflate only matters for the deflated file response.
        /// </summary>
        public async Task WriteTo(IOwinResponse response, bool acceptDeflate = false)
        {
            response.StatusCode = _statusCode;
            switch (this)
            {
                case JsonResponse jsonResponse:
                    response.ContentType = "application/json";
                    await response.WriteAsync(JsonConvert.SerializeObject(jsonResponse.Result));
                    break;
                case DeflatedFileStreamResponse dfsResponse:
                    response.ContentType = dfsResponse.MimeType;
                    Stream s = null;
                    // The deflated source is asked for only when the client accepts deflate; a
                    // null result falls back to the uncompressed stream.
                    if (acceptDeflate)
                        s = dfsResponse.GetDeflatedStream();
                    // Content-Encoding is set only when the deflated stream is actually sent, so
                    // the client never inflates plain data.
                    if (s!=null)
                        response.Headers["Content-Encoding"] = "deflate";
                    else
                        s = dfsResponse.GetStream();
                    // When neither stream is available the status becomes 404; this works only
                    // because nothing has been written to the body yet.
                    if (s==null)
                        {
                        await NotFound.WriteTo(response);
                        break;
                    }
                    using (s)
                        await s.CopyToAsync(response.Body);
                    break;
                case FileStreamResponse fInfo:
                    response.ContentType = fInfo.MimeType;
                    // The stream is disposed only after a successful copy; if the copy throws it
                    // stays open.
                    await fInfo.Stream.CopyToAsync(response.Body);
                    fInfo.Stream.Dispose();
                    break;
                case WriteStreamResponse writeStream:
                    // Headers are set inside the callback, right before the body stream is handed
                    // out, so they go out with the file's own name and mime type.
                    writeStream.Write(streamSettings =>
                    {
                        var disposition = writeStream.PrintOnOpen ? "inline" : "attachment";
                        // The same escaped name fills both filename and filename*, keeping
                        // non-ASCII names readable by clients that honour either form.
                        var filenameEscaped = HttpUtility.UrlPathEncode(streamSettings.ResourceName);
                        response.Headers.Add("Content-Disposition", new []{ $"{disposition}; filename=\"{filenameEscaped}\";filename*=UTF-8''{filenameEscaped}" });
                        response.ContentType = streamSettings.MimeType;
                        return response.Body;
                    });
                    break;
            }
        }

        /// <summary>
        /// Writes contents of a file stream to client.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/>.</param>
        /// <param name="mimeType">The mime type to use.</param>
        /// <returns>A <see cref="Response"/>.</returns>
        public static Response FileStream(
            Stream stream, string mimeType
        )
        {
            return new FileStreamResponse(stream, mimeType);
        }

        /// <summary>
        /// Writes contents of a file stream to client.
        /// </summary>
        /// <param name="deflatedStream">The deflated file <see cref="Stream"/>. Optional.</param>
        /// <param name="fallbackStream">The file <see cref="Stream"/> used if client does not support compression. Required.</param>
        /// <param name="mimeType">The mime type to use.</param>
        /// <returns>A <see cref="Response"/>.</returns>
        public static Response FileStream(Func<Stream> deflatedStream, Func<Stream> fallbackStream, string mimeType)
        {
            return new DeflatedFileStreamResponse(deflatedStream, fallbackStream, mimeType);
        }

        private class FileStreamResponse : Response
        {
            public Stream Stream { get; }

            public string MimeType { get; }

            public FileStreamResponse(Stream stream, string mimeType) : base(200)
            {
                this.Stream = stream;
                this.MimeType = mimeType;
            }
        }

        /// <summary>
        /// Both sources are factories, so streams are opened only when the response is written, and
        /// at most the one sent needs disposing.
        /// </summary>
        private class DeflatedFileStreamResponse : Response
        {
            private readonly Func<Stream> _deflatedStream;
            private readonly Func<Stream> _fallbackStream;

            public Stream GetStream()
            {
                return _fallbackStream();
            }

            public Stream GetDeflatedStream()
            {
                return _deflatedStream();
            }

            public string MimeType { get; }

            public DeflatedFileStreamResponse(Func<Stream> deflatedStream, Func<Stream> fallbackStream, string mimeType) : base(200)
            {
                this._deflatedStream = deflatedStream;
                this._fallbackStream = fallbackStream;
                this.MimeType = mimeType;
            }
        }

        private class JsonResponse : Response
        {
            public readonly object Result;
            public JsonResponse(int statusCode, object result) : base(statusCode)
            {
                Result = result;
            }
        }

        private class WriteStreamResponse : Response
        {
            public readonly Action<Func<StreamSettings, Stream>> Write;
            public readonly bool PrintOnOpen;

            public WriteStreamResponse(Action<Func<StreamSettings, Stream>> write, bool printOnOpen) : base(200)
            {
                Write = write;
                PrintOnOpen = printOnOpen;
            }
        }
    }
}
