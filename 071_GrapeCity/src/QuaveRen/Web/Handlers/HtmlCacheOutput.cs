using System;
using System.IO;
using System.Web.Caching;
using GrapeCity.QuaveRen.Export.Html;

namespace GrapeCity.QuaveRen.Web.Handlers
{
	/// <summary>
	/// Keeps the first HTML page of a section HTML export in <see cref="MainFileStream" /> and puts every other
	/// output into the application cache under the name it returns, a key that ends in
	/// <see cref="WebCacheAccessHandler.CacheKeySuffix" /> (web.config maps that extension to WebCacheAccessHandler,
	/// which serves such items).
	/// </summary>
	internal sealed class HtmlCacheOutput : IOutputHtml
	{
		private readonly Cache _cache;
		private readonly TimeSpan _slidingExpiration;

		public HtmlCacheOutput(Cache cache, TimeSpan slidingExpiration)
		{
			_cache = cache;
			_slidingExpiration = slidingExpiration;
		}

		/// <summary>The main HTML file, or null until the export hands a page.</summary>
		public MemoryStream MainFileStream { get; private set; }

		public string OutputHtmlData(HtmlOutputInfoArgs info)
		{
			var content = new MemoryStream();
			info.OutputStream.CopyTo(content);
			if (MainFileStream == null && info.OutputKind == HtmlOutputKind.HtmlPage)
			{
				MainFileStream = content;
				return string.Empty;
			}
			string extension = info.OutputKind == HtmlOutputKind.ImagePng ? ".png" : info.OutputKind == HtmlOutputKind.ImageJpg ? ".jpg" : ".html";
			string name = Guid.NewGuid().ToString("N") + extension + WebCacheAccessHandler.CacheKeySuffix;
			_cache.Insert(name, content.ToArray(), null, Cache.NoAbsoluteExpiration, _slidingExpiration);
			return name;
		}

		public void Finish()
		{
		}
	}
}
