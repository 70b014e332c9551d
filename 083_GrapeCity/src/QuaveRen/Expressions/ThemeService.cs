/*
 * Supplies the report's current Theme to expressions, loading it through a ResourceLocator and
 * caching each loaded theme by URI.
 */
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Expressions
{
	internal sealed class ThemeService : ITheme, IInternalTheme
	{
		private readonly PageReport _pageReport;
		private readonly IDictionary<string, Theme> _cache = new Dictionary<string, Theme>();
		private Theme _theme;
		private string _themeUri;

		internal ThemeService(PageReport pageReport)
		{
			if (pageReport == null)
				throw new System.ArgumentNullException("pageReport");

			this._pageReport = pageReport;
		}

		public string ThemeUri
		{
			get { return _pageReport.Report.ThemeUri; }
		}

		public void CreateTheme(string uri)
		{
			_themeUri = uri;
			_theme = LoadTheme(uri);
		}

		public Theme Theme
		{
			get
			{
				var uri = this.ThemeUri;
				// Reloads whenever the report's ThemeUri differs from the last one loaded;
				// switching back to an earlier URI reuses the cached instance.
				if (this._theme == null || this._themeUri != uri)
				{
					_themeUri = uri;
					_theme = LoadTheme(uri);
				}
				return _theme;
			}
		}

		public bool ThemeAttached
		{
			get { return !this.Theme.IsEmpty; }
		}

		public void UpdateThemeInCache(string themeUri, Theme theme)
		{
			// Only existing entries are replaced; _theme keeps its instance until the URI changes.
			if (_cache.ContainsKey(themeUri))
				_cache[themeUri] = theme;
		}

		public string[][] GetColors()
		{
			return this.Theme.GetAllColors();
		}

		public Theme LoadTheme(string uri)
		{
			// An empty URI gives a fresh empty Theme that is not cached.
			if (string.IsNullOrEmpty(uri))
				return new Theme();

			Theme theme;
			if (_cache.TryGetValue(uri, out theme))
				return theme;

			theme = Theme.Create(uri, this.ResourceLocator);

			// Failed loads are cached too, so an empty Theme for a bad URI is not retried.
			_cache[uri] = theme;
			return theme;
		}

		private Extensibility.ResourceLocator ResourceLocator
		{
			get
			{
				var site = _pageReport.Report.Site;

				// Unsited reports use the page report's locator; a site without the service yields
				// null, which Theme.Create turns into an empty Theme.
				if (site == null)
					return _pageReport.ResourceLocator;

				return site.GetService(typeof(Extensibility.ResourceLocator)) as Extensibility.ResourceLocator;
			}
		}

	}
}
