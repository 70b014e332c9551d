/*
 * Supplies a report's theme, loading it from the report's ThemeUri through a resource locator and
 * caching loaded themes by URI. The Theme getter reloads whenever the report's ThemeUri differs
 * from the last URI loaded, so a theme set by CreateTheme for another URI is replaced on the next
 * read. GetColors builds a table of 12 rows of 6 derived colour strings from the current theme.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Expressions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ThemeService : ITheme, IInternalTheme
    {
		private readonly PageReportModel.Report _report;

		private readonly ResourceLocator _resourceLocator;

		private Theme _theme;

		private string _themeUri;

		private readonly IDictionary<string, Theme> _cache = new Dictionary<string, Theme>();

		public ThemeService(PageReportModel.Report report, ResourceLocator resourceLocator)
		{
			_report = report ?? throw new ArgumentNullException(nameof(report));
			_resourceLocator = resourceLocator;
		}

		string ITheme.ThemeUri => _report.ThemeUri;

		void ITheme.CreateTheme(string uri)
		{
			_themeUri = uri;
			_theme = LoadTheme(uri);
		}

		Theme ITheme.Theme
		{
			get
			{
				string themeUri = _report.ThemeUri;
				if (_theme == null || _themeUri != themeUri)
				{
					_themeUri = themeUri;
					_theme = LoadTheme(themeUri);
				}
				return _theme;
			}
		}

		bool ITheme.ThemeAttached => !((ITheme)this).Theme.IsEmpty;

		void IInternalTheme.UpdateThemeInCache(string themeUri, Theme theme)
		{
			// Only replaces an entry that is already cached; a URI not yet loaded is not added,
			// and an already held _theme object stays as it is.
			if (_cache.ContainsKey(themeUri))
			{
				_cache[themeUri] = theme;
			}
		}

		string[][] ITheme.GetColors()
		{
			return Enumerable.Range(0, 12).Select(delegate (int baseColorIndex)
			{
				return GetThemeColors(((ITheme)this).Theme, baseColorIndex);
			}).ToArray();
		}

		private string[] GetThemeColors(Theme theme, int baseColorIndex)
		{
			return Enumerable.Range(0, 6).Select((int i) => DerivedColors.GetDerivedColor(theme.Colors, i, baseColorIndex)).ToArray();
		}

		internal Theme LoadTheme(string uri)
		{
			// An empty URI gives a new empty Theme each time, and that theme is not cached.
			if (string.IsNullOrEmpty(uri))
			{
				return new Theme();
			}
			if (!_cache.TryGetValue(uri, out var theme))
			{
				theme = Theme.Create(uri, ResourceLocator);
				_cache[uri] = theme;
			}
			return theme;
		}

		private ResourceLocator ResourceLocator
		{
			get
			{
				// When the report is sited, the site's locator is used and the one passed to the
				// constructor is ignored; a site without that service gives null.
				ISite site = _report.Site;
				if (site == null)
				{
					return _resourceLocator;
				}
				return site.GetService(typeof(ResourceLocator)) as ResourceLocator;
			}
		}
	}
}
