using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a base entities that extends an shapes and elements.
	/// </summary>
	public abstract class MapLayer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayer"/> class. 
		/// </summary>
		protected MapLayer()
		{
			// Zoom and transparency defaults are parsed as Float expressions from the Defaults
			// strings, so the constructor and the DefaultValue attributes share one source of
			// text.
			MinimumZoom = ExpressionInfo.Parse(Defaults.MinimumZoom, ExpressionResultType.Float);
			MaximumZoom = ExpressionInfo.Parse(Defaults.MaximumZoom, ExpressionResultType.Float);
			// The visibility default is kept as plain text and is read as a MapVisibilityMode
			// value.
			VisibilityMode = ExpressionInfo.FromString(Defaults.Visibility);
			Transparency = ExpressionInfo.Parse(Defaults.Transparency, ExpressionResultType.Float);
		}

		/// <summary>
		/// Gets or sets an <see cref="string"/> that represents a name for <see cref="MapLayer"/>.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="string"/> that represents a
		/// a visibility behavior of <see cref="MapLayer" />.
		/// </summary>
		[ExpressionBaseType(typeof(MapVisibilityMode))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.Visibility)]
		public ExpressionInfo VisibilityMode { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="double"/> that represents a
		/// minimum zoom percentage at which the layer is displayed.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.MinimumZoom)]
		public ExpressionInfo? MinimumZoom { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="double"/> that represents a
		/// maximum zoom percentage at which the layer is displayed.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.MaximumZoom)]

		public ExpressionInfo? MaximumZoom { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="double"/> that represents a
		/// transparency percentage of the <see cref="MapLayer" />.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.Transparency)]
		public ExpressionInfo Transparency { get; set; }

		/// <summary>
		/// Yields the four common layer expressions in a fixed order; derived layers override this
		/// and can add their own. MinimumZoom and MaximumZoom are nullable, so the sequence can
		/// contain null entries.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return VisibilityMode;
			yield return MinimumZoom;
			yield return MaximumZoom;
			yield return Transparency;
		}
		#region Nested
		/// <summary>
		/// Provides default values for common <see cref="MapLayer"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// The default maximum zoom percentage.
			/// </summary>
			public const string MaximumZoom = "200";
			/// <summary>
			/// The default minimum zoom percentage.
			/// </summary>
			public const string MinimumZoom = "50";
			/// <summary>
			/// The default visibility behavior.
			/// </summary>
			public const string Visibility = "Visible";
			/// <summary>
			/// The default transparency percentage.
			/// </summary>
			public const string Transparency = "0";
		}
		#endregion
	}
}
