/*
 * Holds a report theme's fonts, images, colors and named constants, built from a theme resource by
 * Create. Create logs and returns an empty Theme when the locator or URI is missing or the
 * resource cannot be found. Otherwise it hands the resource to XmlThemeReader. GetAllColors
 * regroups the color table into arrays per base color and caches them.
 */
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	[Serializable]
	public sealed class Theme
	{
		private ConstantsCollection _constants;
		private readonly Fonts _fonts = new Fonts();
		private readonly Images _images = new Images();
		private readonly Colors _colors = new Colors();
		private readonly Dictionary<string, ThemeConstant> _constantsDictionary = new Dictionary<string, ThemeConstant>();
		/// <summary>
		/// Starts true, so each Theme returned by the failure paths of Create reports itself empty.
		/// </summary>
		private bool _isEmpty = true;
		private string[][] _colorStrings;

		internal static Theme Create(string themeUri, ResourceLocator locator)
		{
			if (locator == null)
			{
				DiagContext.Data.TraceError("Unable to load Theme. locator is null");
				return new Theme();
			}
			if (string.IsNullOrEmpty(themeUri))
			{
				DiagContext.Data.TraceError("Unable to load Theme. themeUri is null or empty");
				return new Theme();
			}
			var themeRes = locator.GetResource(new ResourceInfo(themeUri, ResourceType.Other));
			if (themeRes.Value == null)
			{
				DiagContext.Data.TraceWarning(string.Concat("Unable to locate theme at : '", themeUri, "'"));
				return new Theme();
			}

			var themeReader = new XmlThemeReader();
			return themeReader.ReadTheme(themeRes.Value);
		}

		/// <summary>
		/// Gets the dictionary of the theme constants.
		/// </summary>
		/// <value>The constants dictionary.</value>
		public Dictionary<string, ThemeConstant> ConstantsDictionary { get { return _constantsDictionary; } }

		/// <summary>
		/// Gets the theme constant by key.
		/// </summary>
		public ConstantsCollection Constants
		{
			// Created on first access from _constantsDictionary and reused afterwards.
			get { return _constants ?? (_constants = new ConstantsCollection(_constantsDictionary)); }
		}

		/// <summary>
		/// Gets the fonts.
		/// </summary>
		/// <value>The fonts.</value>
		public Fonts Fonts { get { return _fonts; } }

		/// <summary>
		/// Gets the images.
		/// </summary>
		/// <value>The images.</value>
		public Images Images { get { return _images; } }

		/// <summary>
		/// Gets the colors.
		/// </summary>
		/// <value>The colors.</value>
		public Colors Colors { get { return _colors; } }

		internal string[][] GetAllColors()
		{
			// Built once and cached: element [b][v] is _colors[v, b], so GetAllColors()[3][2]
			// equals _colors[2, 3]. Changes to Colors after the first call do not reach the cached
			// arrays.
			return _colorStrings ?? (_colorStrings = new string[12][] {
			GetColorStrings(0),
			GetColorStrings(1),
			GetColorStrings(2),
			GetColorStrings(3),
			GetColorStrings(4),
			GetColorStrings(5),
			GetColorStrings(6),
			GetColorStrings(7),
			GetColorStrings(8),
			GetColorStrings(9),
			GetColorStrings(10),
			GetColorStrings(11)});
		}

		private string[] GetColorStrings(int baseColorIndex)
		{
			// Collects the six entries of one base color, rows 0 to 5 of column baseColorIndex.
			return new string[6] {
				_colors[0, baseColorIndex],
				_colors[1, baseColorIndex],
				_colors[2, baseColorIndex],
				_colors[3, baseColorIndex],
				_colors[4, baseColorIndex],
				_colors[5, baseColorIndex]
			};
		}

		public bool IsEmpty
		{
			get { return _isEmpty; }
			set { _isEmpty = value; }
		}

		/// <summary>
		/// Gets a user defined value on the theme.
		/// </summary>
		public object this[string name]
		{
			get { return this.GetProperty(name); }
		}
	}
}
