using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a subitem of a map.
	/// </summary>
	/// <remarks>
	/// The <see cref="MapSubItem"/> class is a base class for <see cref="MapColorScale"/>.
	/// </remarks>
	public abstract class MapSubItem
	{
		/// <summary>
		/// Specifies the default values of the <see cref="MapSubItem"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default value of the <see cref="ZIndex"/> member - "0".
			/// </summary>
			public const string ZIndex = "0";

			/// <summary>
			/// Default value of the <see cref="LeftMargin"/>, <see cref="RightMargin"/>, <see cref="TopMargin"/>, 
			/// <see cref="BottomMargin"/> members - "0in".
			/// </summary>
			public const string Margin = "0in";

			/// <summary>
			/// Default value of the <see cref="Style"/> member + "Style.BackgroundColor" - "White".
			/// </summary>
			public static readonly string BackgroundColor = KnownColor.White.ToString();

			/// <summary>
			/// Default value of the <see cref="Style"/> member + "Style.BackgroundGradientEndColor" - "Gainsboro".
			/// </summary>
			public static readonly string BackgroundGradientEndColor = KnownColor.Gainsboro.ToString();

			/// <summary>
			/// Default value of the <see cref="Style"/> member + "Style.BackgroundGradientType" - "DiagonalLeft".
			/// </summary>
			public static readonly string BackgroundGradientType = PageReportModel.BackgroundGradientType.DiagonalLeft.ToString();

			/// <summary>
			/// Default value of the <see cref="Style"/> member + "Border.Color.Default" - "Gray".
			/// </summary>
			public static readonly string BorderColor = KnownColor.Gray.ToString();

			/// <summary>
			///  Default value of the <see cref="Style"/> member + "Border.Style.Default" - "Solid".
			/// </summary>
			public static readonly string BorderStyle = BorderDrawingStyle.Solid.ToString();

			/// <summary>
			/// Default value of the <see cref="Style"/> member + "Style.ShadowOffset" - 1pt.
			/// </summary>
			public const string ShadowOffset = "1pt";
		}

		/// <summary>
		/// Default initialization values for style properties.
		/// </summary>
		protected MapSubItem()
		{
			// A new Style replaces any inherited instance, so every subitem starts with a
			// white-to-gainsboro diagonal gradient and a 1pt shadow offset.
			Style = new Style
			{
				BackgroundColor = Defaults.BackgroundColor,
				BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
				BackgroundGradientType = Defaults.BackgroundGradientType,
				ShadowOffset = "1pt"
			};
			// Border style and color are set as defaults on the Style's sub-objects after it is
			// built, so the Style must exist first; reordering these lines would dereference a
			// null Style.
			Style.BorderStyle.Default = Defaults.BorderStyle;
			Style.BorderColor.Default = Defaults.BorderColor;
			// Z-order is parsed as an integer expression, so "0" becomes a typed value rather than
			// a string.
			ZIndex = ExpressionInfo.Parse(Defaults.ZIndex, ExpressionResultType.Integer);
		}

		/// <summary>
		/// Gets or sets a style of the <see cref="MapSubItem"/>.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="MapLocation"/> of the <see cref="MapSubItem"/>.
		/// </summary>
		public MapLocation MapLocation { get; set; }

		/// <summary>
		/// Gets or sets the size of the <see cref="MapSubItem"/>.
		/// </summary>
		public MapSize MapSize { get; set; }

		/// <summary>
		/// Gets or sets the Z-order of the <see cref="MapSubItem"/>.
		/// </summary>
		[DefaultValue(Defaults.ZIndex)]
		[ExpressionBaseType(typeof(int))]
		public ExpressionInfo ZIndex { get; set; }

		/// <summary>
		/// Gets or sets the space between the left edge of the container and the left edge of the <see cref="MapSubItem"/>.
		/// </summary>
		[DefaultValue(Defaults.Margin)]
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo LeftMargin { get; set; }

		/// <summary>
		/// Gets or sets the space between the right edge of the container and the right edge of the <see cref="MapSubItem"/>.
		/// </summary>
		[DefaultValue(Defaults.Margin)]
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo RightMargin { get; set; }

		/// <summary>
		/// Gets or sets the space between the top edge of the container and the top edge of the <see cref="MapSubItem"/>.
		/// </summary>
		[DefaultValue(Defaults.Margin)]
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo TopMargin { get; set; }

		/// <summary>
		/// Gets or sets the space between the bottom edge of the container and the bottom edge of the <see cref="MapSubItem"/>.
		/// </summary>
		[DefaultValue(Defaults.Margin)]
		[ExpressionBaseType(typeof(Length))]
		public ExpressionInfo BottomMargin { get; set; }

		/// <summary>
		/// Yields this item's own expressions first, then those of size, location and style.
		/// BottomMargin is yielded three times, so callers see duplicates and must not assume each
		/// expression appears once. Margins are never assigned here, so they and ZIndex entries may
		/// be null.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return ZIndex;
			yield return BottomMargin;
			yield return TopMargin;
			yield return RightMargin;
			yield return LeftMargin;
			yield return BottomMargin;
			yield return BottomMargin;
			// Size, location and style are optional; a null member contributes nothing rather than
			// throwing.
			if (MapSize != null)
			{
				foreach(var ex in MapSize.GetExpressions())
					yield return ex;
			}
			if (MapLocation != null)
			{
				foreach (var ex in MapLocation.GetExpressions())
					yield return ex;
			}
			if (Style != null)
			{
				foreach (var ex in ((IExpressionContainer)Style).GetExpressions())
					yield return ex;
			}
		}
	}
}
