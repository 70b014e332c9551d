/*
 * Holds a handler result as an HTTP status plus an optional payload and writes it to an OWIN
 * response. Instances come only from the static members, because the constructor is private.
 * WriteTo sets the status, then serializes a JsonResponse with Json.NET or copies a FileResponse's
 * bytes into the body.
 */
using Microsoft.Owin;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	class Response
	{
		private Response(HttpStatusCode statusCode)
		{
			_statusCode = statusCode;
		}

		private readonly HttpStatusCode _statusCode;

		public static readonly Response NotFound = new Response(HttpStatusCode.NotFound);
		public static readonly Response BadRequest = new Response(HttpStatusCode.BadRequest);

		private class JsonResponse : Response
		{
			public JsonResponse(HttpStatusCode statusCode, object result) : base(statusCode)
			{
				Result = result;
			}

			public readonly object Result;
		}

		private class FileResponse : Response
		{
			public FileResponse(byte[] bytes, string mimeType) : base(HttpStatusCode.OK)
			{
				Bytes = bytes;
				MimeType = mimeType;
			}

			public byte[] Bytes { get; }
			public string MimeType { get; }
		}

		public static Response Json(object result) => new JsonResponse(HttpStatusCode.OK, result);

		public static Response File(byte[] bytes, string mimeType) => new FileResponse(bytes, mimeType);

		public async Task WriteTo(IOwinResponse response)
		{
			response.StatusCode = (int)_statusCode;
			// NotFound and BadRequest are plain Response instances, so neither case matches and
			// only the status code is written, with no body or content type.
			switch (this)
			{
				case JsonResponse jsonResponse:
					response.ContentType = "application/json";
					await response.WriteAsync(JsonConvert.SerializeObject(jsonResponse.Result));
					break;

				case FileResponse fileResponse:
					response.ContentType = fileResponse.MimeType;
					using (var memoryStream = new MemoryStream(fileResponse.Bytes))
						await memoryStream.CopyToAsync(response.Body);
					break;
			}
		}
	}
}
