/*
 * Builds callbacks that turn each HTML export stream description into a writable stream, opened in
 * an IStreamBuffer under a derived name and paired with a Uri of that name.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class StreamBufferExtensions
	{
		public static Func<HtmlStreamInfo, HtmlStream> GetRenderStreamRdl(this IStreamBuffer streamBuffer, Func<int> getCounter)
		{
			return streamInfo =>
			{
				// use substring latest part mime type
				string ext;
				string pageCount = null;
				if (string.Equals(streamInfo.MimeType, "text/html", StringComparison.Ordinal))
				{
					pageCount = "";
					ext = "html";
				}
				else if (string.Equals(streamInfo.MimeType, "application/json", StringComparison.Ordinal))
				{
					pageCount = "";
					ext = "json";
				}
				else
				{
					// Other MIME types get a counter prefix, and the part of the subtype before
					// any '+' becomes the extension: with counter 3, name chart and type
					// image/svg+xml, the result is 3chart.svg.
					pageCount = getCounter().ToString();
					ext = streamInfo.MimeType.Split('/')[1].Split('+')[0];
				}

				var fullPath = Path.ChangeExtension(pageCount + streamInfo.Name, ext);
				return streamBuffer.CreateLocalStream(fullPath);
			};
		}
		public static Func<HtmlStreamInfo, HtmlStream> GetRenderStreamRpx(this IStreamBuffer streamBuffer)
		{
			return streamInfo =>
			{
				// RPX streams keep their given name unchanged, with no counter and no change of
				// extension.
				return streamBuffer.CreateLocalStream(streamInfo.Name);
			};
		}

		private static HtmlStream CreateLocalStream(this IStreamBuffer buffer, string name)
		{
			Uri uri = new Uri(name, UriKind.RelativeOrAbsolute);

			return new HtmlStream(buffer.OpenWrite(name), uri);
		}
	}
}
