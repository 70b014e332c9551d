using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Provides the primary way to control the settings of why algorithm of text splitting use.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class SettingsExtensions
	{
		/// <summary>
		/// Shared fallback configuration, used whenever a report, area or caller supplies no
		/// configuration manager of its own.
		/// </summary>
		private static readonly IConfigurationManager _configManager = new ReportingConfiguration(new DefaultConfigurationProvider());

		static SettingsExtensions()
		{
			// A missing, blank or unparsable setting leaves LineBreaking at the enum default; the
			// parse is case-sensitive, so a value that differs only in case also falls back.
			if (!string.IsNullOrWhiteSpace(_configManager.Settings.Get("LineBreakingAlgorithm")) && Enum.TryParse(_configManager.Settings.Get("LineBreakingAlgorithm"), out LineBreakingAlgorithm algorithm))
			{
				LineBreaking = algorithm;
			}
		}

		/// <summary>
		/// Returns or sets the default line breaking algorithm.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static LineBreakingAlgorithm LineBreaking { get; }

		/// <summary>
		/// Gets the Report's line breaking algorithm.
		/// </summary>
		/// <param name="report">The instance of the extension target type that the extension is meant for.</param>
		/// <returns> The Report's line breaking algorithm.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static LineBreakingAlgorithm GetLineBreaking(this IReport report)
		{
			// The cast throws if the report does not implement IServiceProvider; a provider that
			// returns no manager falls back to the shared configuration.
			var configManager = ((IServiceProvider)report).GetService(typeof(IConfigurationManager)) as IConfigurationManager;
			var conf = configManager ?? _configManager;
			// Blank and unparsable values both yield the enum default rather than the statically
			// read LineBreaking.
			return string.IsNullOrWhiteSpace(conf.Settings.Get("LineBreakingAlgorithm")) ? default : Enum.TryParse(conf.Settings.Get("LineBreakingAlgorithm"), out LineBreakingAlgorithm algorithm) ? algorithm : default;
		}

		/// <summary>
		/// Gets the LayoutArea's line breaking algorithm.
		/// </summary>
		/// <param name="area">The instance of the extension target type that the extension is meant for.</param>
		/// <returns> The LayoutArea's line breaking algorithm.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static LineBreakingAlgorithm GetLineBreaking(this ILayoutArea area)
		{
			// The report item is asked first; the null-conditional only guards a null item, not
			// one that fails the cast.
			var configManager = ((IServiceProvider)area.ReportItem)?.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
			// Lookup order is item, then the owning report when the area is a section, then the
			// shared configuration.
			var conf = configManager ?? (area is ILayoutSection sec ? ((IServiceProvider)sec.Report)?.GetService(typeof(IConfigurationManager)) as IConfigurationManager ?? _configManager : _configManager);
			return string.IsNullOrWhiteSpace(conf.Settings.Get("LineBreakingAlgorithm")) ? default : Enum.TryParse(conf.Settings.Get("LineBreakingAlgorithm"), out LineBreakingAlgorithm algorithm) ? algorithm : default;
		}

		/// <summary>
		/// Gets the configure item's line breaking algorithm.
		/// </summary>
		/// <param name="configManager">The instance of the extension target type that the extension is meant for.</param>
		/// <returns> The configure item's line breaking algorithm.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static LineBreakingAlgorithm GetLineBreaking(this IConfigurationManager configManager)
		{
			var conf = configManager ?? _configManager;
			// Settings is null-checked here only, so a manager without settings yields the default
			// instead of throwing.
			return string.IsNullOrWhiteSpace(conf.Settings?.Get("LineBreakingAlgorithm")) ? default : Enum.TryParse(conf.Settings.Get("LineBreakingAlgorithm"), out LineBreakingAlgorithm algorithm) ? algorithm : default;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static bool GetSkipReportValidation(this IConfigurationProvider configurationProvider)
		{
			// A caller-supplied provider gets a fresh configuration wrapper on each call; null
			// means the shared configuration.
			IConfigurationManager configManager;
			if (configurationProvider is not null)
				configManager = new ReportingConfiguration(configurationProvider);
			else
				configManager = _configManager;
			// Absent or non-boolean values both mean validation is not skipped.
			var val = configManager.Settings["SkipReportValidation"];
			if (val is null)
				return false;
			if (bool.TryParse(val, out var skipValidation))
				return skipValidation;
			return false;
		}
	}
}
