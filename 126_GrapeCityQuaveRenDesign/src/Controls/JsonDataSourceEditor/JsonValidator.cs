/*
 * Checks that a JSON data source can be read. Inline text is parsed directly. A file URI, or a
 * string that is not an absolute URI, is resolved through a resource locator or the file system
 * and then parsed. An HTTP or HTTPS address is requested and counts as valid once a response
 * arrives; its body is never parsed. Both public entry points run these checks in the same order
 * and report through onError or onSuccess, marshalling web callbacks to a dispatcher when one is
 * given.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Threading;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Win.Tools;

namespace GrapeCity.QuaveRen.Design.Controls.JsonDataSourceEditor
{
	internal static class JsonValidator
	{
		/// <summary>
		/// Shared by every deferred ValidateQuery call, whose web checks go through its Execute
		/// rather than running directly.
		/// </summary>
		private static LazyAction _uriValidator = new LazyAction();

		/// <summary>
		/// In milliseconds, so 30000 is 30 seconds; it serves both as the request's own timeout and
		/// as the length of the Task.Delay race in ValidateWebQueryAsync.
		/// </summary>
		private const int Timeout = 30000;

		public static void ValidateQuery(QueryParameters parameters, Action<string> onError, Action onSuccess = null, ResourceLocator resourceLocator = null, bool deferred = true)
		{
			// Inline data wins: when Data is set, Uri is never looked at.
			if (!(string.IsNullOrEmpty(parameters.Data)))
			{
				if (ValidateData(parameters.Data))
				{
					onSuccess?.Invoke();
				}
				else
					onError(DataSourceSmartPanel.InvalidJson);
				return;
			}
			// A relative string such as "data.json" fails TryCreate and leaves url null, so the
			// raw string is used; a file URI succeeds and its LocalPath is used instead.
			if (!Uri.TryCreate(parameters.Uri, System.UriKind.Absolute, out var url) || url.IsFile)
			{
				if (ValidateResource(resourceLocator, url == null ? parameters.Uri : url.LocalPath, out var errorMessage))
				{
					onSuccess?.Invoke();
				}
				else
					onError(errorMessage);
				return;
			}

			if (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps)
			{
				// Captured on the calling thread so the deferred check can invoke callbacks back
				// on it.
				Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
				// When not deferred, the dispatcher is null, callbacks are not marshalled,
				// and Wait blocks until the request ends.
				if (deferred)
					_uriValidator.Execute(() => ValidateWebQueryAsync(url, parameters, dispatcher, onError, onSuccess));
				else
					ValidateWebQueryAsync(url, parameters, null, onError, onSuccess).Wait();
				return;
			}

			// Reached by any other absolute scheme, for example ftp.
			onError(CommonResources.JsonDataPathInvalid);
		}
		/// <summary>
		/// Same order of checks as ValidateQuery, but web checks are always awaited with the
		/// current dispatcher, and the returned bool matches the callback that ran.
		/// </summary>
		public static async Task<bool> ValidateQueryAsync(QueryParameters parameters, Action<string> onError, Action onSuccess = null, ResourceLocator resourceLocator = null)
		{
			if (!(string.IsNullOrEmpty(parameters.Data)))
			{
				if (ValidateData(parameters.Data))
				{
					onSuccess?.Invoke();
					return true;
				}
				else
					onError(DataSourceSmartPanel.InvalidJson);
				return false;
			}

			Uri uri;
			if (!Uri.TryCreate(parameters.Uri, System.UriKind.Absolute, out uri) || uri.IsFile)
			{
				if (ValidateResource(resourceLocator, uri == null ? parameters.Uri : uri.LocalPath, out var errorMessage))
				{
					onSuccess?.Invoke();
					return true;
				}
				else
					onError(errorMessage);
				return false;
			}

			if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
				return await ValidateWebQueryAsync(uri, parameters, Dispatcher.CurrentDispatcher, onError, onSuccess);

			onError(CommonResources.JsonDataPathInvalid);

			return false;
		}

		#region private methods

		private static async Task<bool> ValidateWebQueryAsync(Uri url, QueryParameters parameters, Dispatcher dispatcher, Action<string> onError, Action onSuccess = null)
		{
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = Timeout;
				if (!string.IsNullOrEmpty(parameters.Method))
					request.Method = parameters.Method;

				foreach (var header in parameters.Headers)
				{
					request.SetHeader(header.Key, header.Value);
				}

				// The body is written only for POST; for any other method a supplied Body is
				// ignored.
				if (string.Equals(request.Method, "POST", StringComparison.InvariantCultureIgnoreCase)
					&& !string.IsNullOrEmpty(parameters.Body))
				{
					var data = Encoding.UTF8.GetBytes(parameters.Body);
					using (var stream = request.GetRequestStream())
						await stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
				}
				var result = GetResponseAsync(request);
				// The request task races a delay of the same length; if the delay finishes first,
				// a timeout is reported and the request is left running.
				if (await Task.WhenAny(result, Task.Delay(JsonValidator.Timeout)).ConfigureAwait(false) != result)
				{
					if (dispatcher != null)
						dispatcher.Invoke(() => onError(CommonResources.RequestTimedOut));
					else
						onError(CommonResources.RequestTimedOut);

					return false;
				}

				// The result has completed by now; a faulted task, such as an error status
				// surfaced as a WebException, is reported as an invalid path rather than with its
				// own message.
				if (result.Exception != null)
				{
					if (dispatcher != null)
						dispatcher.Invoke(() => onError(CommonResources.JsonDataPathInvalid));
					else
						onError(CommonResources.JsonDataPathInvalid);

					return false;
				}

				if (onSuccess != null)
				{
					if (dispatcher != null)
						dispatcher.Invoke(onSuccess);
					else
						onSuccess();
				}

				return true;
			}
			catch (Exception e)
			{
				// Failures while building the request or writing the body land here; outer message
				// "A" with inner message "B" gives "A", a newline, then "B".
				var message = e.InnerException == null ? e.Message : e.Message + Environment.NewLine + e.InnerException.Message;
				if (dispatcher != null)
					dispatcher.Invoke(() => onError(message));
				else
					onError(message);
			}

			return false;
		}

		private static async Task GetResponseAsync(HttpWebRequest request)
		{
			// Only awaits the response and disposes it; its content is never read.
			using (var response = await request.GetResponseAsync().ConfigureAwait(false)) ;
		}

		private static bool ValidateResource(ResourceLocator resourceLocator, string resourceName, out string errorMessage)
		{
			errorMessage = null;
			if (string.IsNullOrWhiteSpace(resourceName))
			{
				errorMessage = CommonResources.JsonDataPathInvalid;
				return false;
			}
			// With a locator, the name is looked up as a File resource; without one, it is treated
			// as a file-system path.
			if (resourceLocator != null)
			{
				var stream = resourceLocator.GetResource(new ResourceInfo(resourceName, ResourceType.File)).Value;
				if (stream == null)
				{
					errorMessage = CommonResources.JsonDataPathInvalid;
					return false;
				}
				else if (!ValidateStream(stream))
				{
					errorMessage = DataSourceSmartPanel.InvalidJson;
					return false;
				}
				return true;
			}
			return ValidateFile(resourceName, out errorMessage);
		}

		private static bool ValidateFile(string path, out string errorMessage)
		{
			errorMessage = null;
			var fileInfo = new FileInfo(path);
			if (!fileInfo.Exists)
			{
				errorMessage = CommonResources.JsonDataPathInvalid;
				return false;
			}
			using (var fileStream = fileInfo.OpenRead())
			{
				if (!ValidateStream(fileStream))
				{
					errorMessage = DataSourceSmartPanel.InvalidJson;
					return false;
				}
				return true;
			}
		}

		private static bool ValidateStream(Stream stream)
		{
			try
			{
				// Any exception from reading or parsing counts as invalid; the document is
				// disposed at once since only success matters.
				using var document = JsonDocument.Parse(stream);
			}
			catch
			{
				return false;
			}
			return true;
		}

		private static bool ValidateData(string data)
		{
			try
			{
				using var document = JsonDocument.Parse(data);
			}
			catch
			{
				return false;
			}
			return true;
		}

		#endregion private methods

	}
}
