using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This type describes .rdl MapLegend elements which defines properties for Titles.
	/// </summary>
	[Serializable]
	public sealed class MapLegendTitle
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:MapLegendTitle" /> class.
		/// </summary>
		public MapLegendTitle()
		{
			// The title style starts bold at 8pt so that a title stands out from the legend items,
			// which use the same size.
			Style = new Style()
			{
				FontSize = Defaults.FontSizeDefaultValue,
				FontWeight = Defaults.FontWeightDefaultValue
			};
			// The separator is stored as the enum name None, and TitleSeparator accepts any
			// LegendTitleSeparator name as text.
			TitleSeparator = LegendTitleSeparator.None.ToString();
			// This color has to match Defaults.TitleSeparatorColor and the DefaultValue attribute,
			// otherwise a new title reads as having a non-default color.
			TitleSeparatorColor = "Gray";
		}

		/// <summary>
		/// Gets or sets a <see cref="T:Style" /> instance that represents a collection of style
		/// properties applied to legend.
		/// </summary>
		public Style? Style { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="string"/> that represents a
		/// expression which which describes a title of the map legend-fetched from the field binding.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo? Caption { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="LegendTitleSeparator"/> 
		/// that represents a expression which describes whether the map legend title is separated from the legend items
		/// using a separator style.
		/// </summary>
		[ExpressionBaseType(typeof(LegendTitleSeparator))]
		[DefaultValue(LegendTitleSeparator.None)]
		public ExpressionInfo TitleSeparator { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Color"/> that represents a
		/// expression which describes a color applied to the title separator. This property is ignored if the
		/// <see cref="Style"/> property is specified to draw the gradient.
		/// </summary>
		[ExpressionBaseType(typeof(Color))]
		[DefaultValue("Gray")]
		public ExpressionInfo TitleSeparatorColor { get; set; }

		/// <summary>
		/// Yields Caption even when it is null, because Caption has no default; callers must allow
		/// for null entries. Style expressions come last and are left out when Style is null.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return Caption;
			yield return TitleSeparator;
			yield return TitleSeparatorColor;
			if (Style == null)
				yield break;
			// Unlike the grid lines, no cast is needed here, because Style.GetExpressions is
			// called directly.
			foreach (var exp in Style.GetExpressions())
				yield return exp;
		}

		/// <summary>
		/// Represents a type of the line used to separate the title from the legend items.
		/// </summary>
		public enum LegendTitleSeparator
		{
			/// <summary>
			/// Indicates no separator.
			/// </summary>
			None,

			/// <summary>
			/// Indicates that the separator is a simple line.
			/// </summary>
			Line,

			/// <summary>
			/// Indicates that the separator is a thick line.
			/// </summary>
			ThickLine,

			/// <summary>
			/// Indicates that the separator is a double lines.
			/// </summary>
			DoubleLine,

			/// <summary>
			/// Indicates that the separator is a dashed lines.
			/// </summary>
			DashLine,

			/// <summary>
			/// Indicates that the separator is dotted lines.
			/// </summary>
			DotLine,

			/// <summary>
			/// Indicates that the separator is a gradient line.
			/// </summary>
			GradientLine,

			/// <summary>
			/// Indicates that the separator is a thick gradient line.
			/// </summary>
			ThickGradientLine,
		}

		/// <summary>
		/// Provides default values for the <see cref="MapLegendTitle"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="LegendTitleSeparator"/> 
			/// that represents a expression which describes whether the map legend title is separated from the legend items
			/// using a separator style.
			/// </summary>
			public const LegendTitleSeparator TitleSeparator = LegendTitleSeparator.None;

			/// <summary>
			/// Gets or sets a <see cref="ExpressionInfo"/> overrided from <see cref="Color"/> that represents a
			/// expression which describes a color applied to the title separator. This property is ignored if the
			/// <see cref="Style"/> property is specified to draw the gradient.
			/// </summary>
			public const string TitleSeparatorColor = "Gray";
			/// <summary>
			/// The default font size.
			/// </summary>
			public static readonly string FontSizeDefaultValue = "8pt";

			/// <summary>
			/// The default font weight.
			/// </summary>
			public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();
		}
	}
}
