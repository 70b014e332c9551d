/*
 * Sends HTTP requests to a REST API rooted at a fixed endpoint, adding the auth token header to
 * each request, and turns replies into Response objects or typed results. Every request goes
 * SendRequest, CreateRequest, then CreateResponse, which buffers the body into memory and closes
 * the HTTP response, so a Response's stream stays readable afterwards. Typed calls then either
 * read the body as a string or deserialize it with the shared JsonSerializer. HTTP errors that
 * carry a response become RestClientException, passed first to the optional error handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using GrapeCity.QuaveRen.ArsClient.Client;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ArsClient
{
	internal class RestClient
	{
		protected const string AuthKey = "AuthToken";
		private readonly JsonSerializer _serializer;
		/// <summary>
		/// Optional hook run on every response, success or error, before its body is read.
		/// </summary>
		private readonly Action<HttpWebResponse> _validateResponse;
		private readonly Action<RestClientException> _errorHandler;

        public JsonSerializer Serializer => _serializer;

        public string Endpoint { get; private set; }
       
		public RestClient(string endpoint, JsonSerializer serializer = null, Action<HttpWebResponse> validateResponse = null, Action<RestClientException> errorHandler = null)
		{
			if (string.IsNullOrEmpty(endpoint)) throw new ArgumentNullException("endpoint");

			endpoint = endpoint.Trim().TrimEnd('/');
			this.Endpoint = endpoint;

			_serializer = serializer ?? new JsonSerializer();
			_validateResponse = validateResponse;

			_errorHandler = errorHandler;
		}

		public class Response
		{
			public System.Net.HttpStatusCode StatusCode { get; private set; }
			public object Json { get; private set; }
			public string ContentType { get; private set; }
			public Stream Stream { get; private set; }

			public Response(HttpStatusCode statusCode, string contentType, Stream stream, object json = null)
			{
				StatusCode = statusCode;
				ContentType = contentType;
				Stream = stream;

				// A JSON object is copied into a case-insensitive dictionary so key lookups ignore
				// case; any other value is kept as given.
				var jsonDictionary = json as IDictionary<string, object>;
				Json = jsonDictionary != null
					? new Dictionary<string, object>(jsonDictionary, StringComparer.OrdinalIgnoreCase)
					: json;
			}

			/// <summary>
			/// Returns default(T) when there is no JSON or the key is absent, and throws when the
			/// JSON is not an object. For Json {"count": "5"}, GetJsonValue&lt;int&gt;("Count")
			/// still finds the key and converts "5" to 5.
			/// </summary>
			public T GetJsonValue<T>(string key)
			{
				if (Json != null)
				{
					var dictionary = Json as IDictionary<string, object>;
					if (dictionary == null)
						throw new InvalidOperationException("Response is not json dictionary.");

					object value;
					if (dictionary.TryGetValue(key, out value))
						return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
				}
				return default(T);
			}
		}

		public string AuthToken { get; set; }

		public Response Get(string path, string query)
		{
			return SendRequest("GET", path, query);
		}

		public Response Post(string path, string query, object json)
		{
			return SendRequest("POST", path, query, json);
		}

		public Response Post(string path, string query, byte[] data)
		{
			return SendRequest("POST", path, query, data);
		}

		public Response Put(string path, string query, byte[] data)
		{
			return SendRequest("PUT", path, query, data);
		}

		public T Get<T>(string path, string query)
		{
			Response response = this.Get(path, query);
			return GetTypedResult<T>(response);
		}

		public T Post<T>(string path, string query, object data)
		{
			Response response = this.Post(path, query, data);
			return GetTypedResult<T>(response);
		}

		public T Post<T>(string path, string query, byte[] data)
		{
			Response response = this.Post(path, query, data);
			return GetTypedResult<T>(response);
		}

		private T GetTypedResult<T>(Response response)
		{
			// For string results the whole body is returned as text without JSON parsing.
			if (typeof(T) == typeof(string))
			{
				using (var streamReader = new StreamReader(response.Stream)) return 
					(T)(object)streamReader.ReadToEnd();
			}

			return DeserializeResult<T>(response);
		}

		private T DeserializeResult<T>(Response response)
		{
			using (var stream = response.Stream)
			using (var reader = new StreamReader(stream))
			{
				try
				{
					return _serializer.Deserialize<T>(new JsonTextReader(reader));
				}
				catch (Exception ex)
				{
					// Parse failures are reported as a RestClientException with status Success,
					// since the transport itself worked.
					throw new RestClientException("Invalid response format. " + ex.Message, response.StatusCode,
						WebExceptionStatus.Success, response.Json);
				}
			}
		}

		private Response SendRequest(string method, string path, string query, object json)
		{
			byte[] data = _serializer.Serialize(json, System.Text.Encoding.UTF8);
			return SendRequest(method, path, query, data);
		}

		private Response SendRequest(string method, string path, string query, byte[] data = null)
		{
			var url = BuildUrl(path, query);
			var request = CreateRequest(url, method);

			// The body must be written before GetResponse sends the request.
			if (data != null)
			{
				using (var stream = request.GetRequestStream())
				{
					stream.Write(data, 0, data.Length);
				}
			}

			try
			{
				var response = (HttpWebResponse)request.GetResponse();
				return CreateResponse(response);
			}
			catch (WebException e)
			{
				// Only failures that came with an HTTP response, such as 4xx or 5xx replies, are
				// wrapped; transport failures without one propagate unchanged.
				var response = e.Response as HttpWebResponse;
				//if there is no http response then rethrow existing exception
				if (response == null)
					throw;

				// The error body is parsed the same way as a success body, so its JSON dictionary
				// travels in ResponseContent.
				var exception = new RestClientException(string.Format("Rest API error: {0}.", e.Message), response.StatusCode,
					e.Status,
					CreateResponse(response).Json);
				//invoke error handler
				if (_errorHandler != null)
					_errorHandler(exception);
				throw exception;
			}
		}

		private string BuildUrl(string path, string query)
		{
			path = BuildPath(Endpoint, path);
			if (!string.IsNullOrEmpty(query))
				return path + '?' + query;
			return path;
		}

		private static string BuildPath(params string[] path)
		{
			const string urlSeparator = "/";

			// Each segment is stripped of spaces and outer slashes, empty ones are dropped, and
			// the rest are joined with single slashes.
			string url = string.Join(
				urlSeparator,
				(from p in path
				 select p.Trim().Trim('/') into s
				 where !string.IsNullOrEmpty(s)
				 select s).ToArray());

			return url;
		}

		private HttpWebRequest CreateRequest(string url, string method)
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.Headers.Add(AuthKey, AuthToken);

			return request;
		}

		private Response CreateResponse(HttpWebResponse response)
		{
			try
			{
				if (_validateResponse != null)
					_validateResponse(response);

				Stream stream = response.GetResponseStream();
				// Only a Content-Encoding of gzip, in any letter case, is decompressed.
				if (stream != null && string.Equals("gzip", response.Headers["Content-Encoding"], StringComparison.OrdinalIgnoreCase))
					stream = new GZipStream(stream, CompressionMode.Decompress);

				if (stream != null)
				{
					// The body is copied into memory because the HTTP response is closed in the
					// finally block below.
					var copy = new MemoryStream();
					stream.CopyTo(copy);
					copy.Seek(0, SeekOrigin.Begin);
					stream = copy;
				}

				object json = null;
				// The content type must match exactly, so a value with a charset suffix is not
				// parsed.
				if (response.ContentType == "application/json" && stream != null)
				{
					var data = new StreamReader(stream).ReadToEnd();
					stream.Seek(0, SeekOrigin.Begin);

					try
					{
						// A JSON array, or anything that fails to parse as an object, leaves Json
						// null; the stream was rewound above so the body can still be read in
						// full.
						json = data.StartsWith("[") ? null : _serializer.Deserialize<Dictionary<string, object>>(data);
					}
					catch
					{
						json = null;
					}
				}

				return new Response(response.StatusCode, response.ContentType, stream, json);
			}
			finally
			{
				response.Close();
			}
		}

		/// <summary>
		/// Carries the HTTP status, the WebException status and any parsed JSON body of a failed
		/// call.
		/// </summary>
		internal sealed class RestClientException : Exception
		{
			public HttpStatusCode HttpStatusCode { get; private set; }

			public Object ResponseContent { get; private set; }

			public WebExceptionStatus Status { get; private set; }

			public RestClientException(string message, HttpStatusCode httpStatusCode, WebExceptionStatus status, Object responseContent)
				: base(message)
			{
				this.HttpStatusCode = httpStatusCode;
				this.ResponseContent = responseContent;
				this.Status = status;
			}
		}
	}
}
