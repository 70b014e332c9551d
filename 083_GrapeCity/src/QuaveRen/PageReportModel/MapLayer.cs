using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the underlying content appearing on a <see cref="Map" />.
	/// </summary>
	public abstract class MapLayer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayer"/> class.
		/// </summary>
		protected MapLayer()
		{
			// The defaults are strings such as "50" and "200", parsed as floats, so MinimumZoom
			// starts below MaximumZoom; nothing here keeps that order when either is set later.
			MinimumZoom = ExpressionInfo.Parse(Defaults.MinimumZoom, ExpressionResultType.Float);
			MaximumZoom = ExpressionInfo.Parse(Defaults.MaximumZoom, ExpressionResultType.Float);
			// "Visible" is kept as plain text, not parsed, so it has to match a MapVisibilityMode
			// name.
			VisibilityMode = ExpressionInfo.FromString(Defaults.Visibility);
			// A transparency of "0" means the layer starts fully opaque over the layers beneath
			// it.
			Transparency = ExpressionInfo.Parse(Defaults.Transparency, ExpressionResultType.Float);
		}

		/// <summary>
		/// Gets or sets the name of this map layer.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating whether this layer will be visible when the Map is enabled for in-place zooming.
		/// </summary>
		[ExpressionBaseType(typeof(MapVisibilityMode))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.Visibility)]
		public ExpressionInfo VisibilityMode { get; set; }

		/// <summary>
		/// Gets or sets a double value indicating the minimum zoom percentage (Ex:80) when this layer will be displayed, in buffered mode.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.MinimumZoom)]
		public ExpressionInfo MinimumZoom { get; set; }

		/// <summary>
		/// Gets or sets a double value indicating the maximum zoom percentage (Ex:250) when this layer will be displayed, in buffered mode.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.MaximumZoom)]
		public ExpressionInfo MaximumZoom { get; set; }

		/// <summary>
		/// Gets or sets a double percentage value indicating the amount of transparency to apply to this layer when it is drawn on top of an underlying layer.
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), Defaults.Transparency)]
		public ExpressionInfo Transparency { get; set; }

		/// <summary>
		/// Virtual so derived layers can append their own expressions; overrides should yield these
		/// four too, or they drop out of evaluation.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return VisibilityMode;
			yield return MinimumZoom;
			yield return MaximumZoom;
			yield return Transparency;
		}

		#region type definitions

		/// <summary>
		/// Defines default values.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default maximum zoom value.
			/// </summary>
			public const string MaximumZoom = "200";

			/// <summary>
			/// Default minimum zoom value.
			/// </summary>
			public const string MinimumZoom = "50";

			/// <summary>
			/// Default visibility value.
			/// </summary>
			public const string Visibility = "Visible";

			/// <summary>
			/// Default transparency value.
			/// </summary>
			public const string Transparency = "0";
		}

		#endregion
	}
}
