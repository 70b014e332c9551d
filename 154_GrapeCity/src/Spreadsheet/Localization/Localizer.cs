using System.ComponentModel;
using System.Resources;

namespace GrapeCity.Spreadsheet.Localization
{
	internal sealed class BuiltInLocalizer : Localizer
	{
		private readonly ResourceManager _resourceManager;

		public BuiltInLocalizer(string resourceName)
		{
			// Resources are read from the assembly that defines Localizer, so every built-in
			// instance looks in this library's embedded resources.
			_resourceManager = new ResourceManager(resourceName, typeof(Localizer).Assembly);
		}

		protected override string GetLocalizedText(string key)
		{
			// Returns null when the key is absent, which lets the public overload fall back to the
			// default text.
			return _resourceManager.GetString(key);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Localizer
	{
		private static BuiltInLocalizer _exceptions;
		private static BuiltInLocalizer _functionDescriptions;
		private static BuiltInLocalizer _resourceStrings;
		private static BuiltInLocalizer _chart;

		/// <summary>
		/// Gets the default implementation of the <see cref="Localizer"/> that contains the text for charts.
		/// </summary>
		public static Localizer Chart {
			get
			{
				// Created lazily on first access; the check and assignment are not synchronized,
				// so concurrent first calls may each build an instance and the last one wins.
				return _chart ?? (_chart = new BuiltInLocalizer("GrapeCity.Spreadsheet.Resources.Chart"));
			}
		}

		/// <summary>
		/// Gets the default implementation of the <see cref="Localizer"/> that contains the general resource strings.
		/// </summary>
		public static Localizer ResourceStrings {
			get
			{
				return _resourceStrings ?? (_resourceStrings = new BuiltInLocalizer("GrapeCity.Spreadsheet.Resources.Strings"));
			}
		}
		/// <summary>
		/// Gets the default implementation of the <see cref="Localizer"/> that contains the text for various exceptions.
		/// </summary>
		public static Localizer Exceptions {
			get
			{
				return _exceptions ?? (_exceptions = new BuiltInLocalizer("GrapeCity.Spreadsheet.Resources.Exceptions"));
			}
		}

		/// <summary>
		/// Gets the default implementation of the <see cref="Localizer"/> that contains the text for function names and descriptions.
		/// </summary>
		public static Localizer FunctionDescriptions
		{
			get
			{
				return _functionDescriptions ?? (_functionDescriptions = new BuiltInLocalizer("GrapeCity.Spreadsheet.Resources.FunctionDescriptions"));
			}
		}

		/// <summary>
		/// Base implementation knows no text, so a plain Localizer always yields the default text
		/// or the key itself.
		/// </summary>
		protected virtual string GetLocalizedText(string key)
		{
			return null;
		}

		/// <summary>
		/// Falls back to defaultText, then to the key: a missing key with no default returns the
		/// key unchanged.
		/// </summary>
		public string GetLocalizedText(string key, string defaultText = null)
		{
			var localized = GetLocalizedText(key);
			if(localized != null)
			{
				return localized;
			}

			return defaultText ?? key;
		}
	}
}
