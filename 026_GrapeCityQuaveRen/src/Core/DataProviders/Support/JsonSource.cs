using System;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// A JSON source of the JSON data provider: either the JSON text itself, or an address with the
	/// request method, headers and body used to read it (written from its callers, JsonDbConnection,
	/// JsonDbCommand, JsonDataReader and JsonSourceReader).
	/// </summary>
	internal sealed class JsonSource
	{
		public JsonSource(string content, string uri, string method, string headers, string body)
		{
			Content = content;
			Method = method;
			Headers = headers;
			Body = body;
			// With no address the source is its content; a plain name stays a relative Uri.
			if (!string.IsNullOrEmpty(uri))
				Uri = new Uri(uri, UriKind.RelativeOrAbsolute);
		}

		public string Content { get; }

		public Uri Uri { get; }

		public string Method { get; }

		public string Headers { get; }

		public string Body { get; }
	}
}
