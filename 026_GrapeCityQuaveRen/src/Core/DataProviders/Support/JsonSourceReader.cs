using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using GrapeCity.BI.Data.DataProviders.Json;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// Opens a JSON reader over a JSON source: its text, a resource that the resource locator
	/// resolves, or the response to a web request (written from its callers).
	/// </summary>
	internal static class JsonSourceReader
	{
		public static JsonReader CreateReader(JsonSource source, Func<string, Stream> resourceLocator)
		{
			if (source.Uri == null)
				return new JsonTextReader(new StringReader(source.Content ?? string.Empty));
			Stream stream;
			if (source.Uri.IsAbsoluteUri && !source.Uri.IsFile && (source.Uri.Scheme == Uri.UriSchemeHttp || source.Uri.Scheme == Uri.UriSchemeHttps))
				stream = Request(source);
			else
				stream = resourceLocator?.Invoke(source.Uri.OriginalString);
			if (stream == null)
				throw JsonDataProviderException.DataSourceNotFoundException;
			return new JsonTextReader(new StreamReader(stream));
		}

		private static Stream Request(JsonSource source)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(source.Uri);
			if (!string.IsNullOrEmpty(source.Headers))
			{
				// Headers come as a JSON object of names and values.
				foreach (KeyValuePair<string, string> header in JsonConvert.DeserializeObject<Dictionary<string, string>>(source.Headers))
					request.Headers[header.Key] = header.Value;
			}
			if (!string.IsNullOrEmpty(source.Method))
				request.Method = source.Method.ToUpperInvariant();
			if (!string.IsNullOrEmpty(source.Body) && request.Method != WebRequestMethods.Http.Get)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(source.Body);
				request.ContentLength = bytes.Length;
				using (Stream body = request.GetRequestStream())
					body.Write(bytes, 0, bytes.Length);
			}
			return request.GetResponse().GetResponseStream();
		}
	}
}
