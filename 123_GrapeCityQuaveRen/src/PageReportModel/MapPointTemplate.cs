using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the appearance and properties of the map point data elements.
	/// </summary>
	public class MapPointTemplate : MapSpatialElementTemplate
	{
		/// <summary>
		/// Contains the default values of the MapPointTemplate properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Defines the default value of the <see cref="MapPointTemplate.Size"/> property.
			/// </summary>
			public const string Size = "5.25pt";
			/// <summary>
			/// Determines the default value of the <see cref="MapPointTemplate.LabelPlacement"/> property.
			/// </summary>
			public const MapPointLabelPlacement LabelPlacement = MapPointLabelPlacement.Bottom;
			/// <summary>
			/// Determines the default value of the <see cref="MapSpatialElementTemplate.Style"/>.<see cref="StyleSheetProperties.BackgroundColor"/> property.
			/// </summary>
			public static readonly string BackgroundColor = "#e0ffffff";
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MapPointTemplate"/> class.
		/// </summary>
		public MapPointTemplate()
		{
			// The string literal duplicates Defaults.Size and the DefaultValue attribute below, so
			// a change to the default must be made in all three places.
			Size = "5.25pt";
			// Stored as the enum name, so the default expression holds the text "Bottom" rather
			// than a number.
			LabelPlacement = MapPointLabelPlacement.Bottom.ToString();
			Style.BackgroundColor = Defaults.BackgroundColor;
		}

		[ExpressionBaseType(typeof(Length)), DefaultValue("5.25pt")]
		public ExpressionInfo Size { get; set; }

		[ExpressionBaseType(typeof(MapPointLabelPlacement)), DefaultValue(MapPointLabelPlacement.Bottom)]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// Every member, base template ones included, is copied; the Style is cloned.
		/// The ExpressionInfo references are shared between the original and the copy.
		/// </summary>
		public override object Clone()
		{
			var result = (MapPointTemplate)MemberwiseClone();
			result.Style = Style?.Clone();

			return result;
		}

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Base expressions come first, followed by Size and then LabelPlacement. Null entries
			// are passed through unchanged.
			return base.GetExpressions().Concat(new ExpressionInfo[] { Size, LabelPlacement });
		}

		/// <summary>
		/// Determines the placement of the label
		/// </summary>
		public enum MapPointLabelPlacement
		{
			/// <summary>
			/// Bottom.
			/// </summary>
			Bottom,
			/// <summary>
			/// Top.
			/// </summary>
			Top,
			/// <summary>
			/// Left.
			/// </summary>
			Left,
			/// <summary>
			/// Right.
			/// </summary>
			Right,
			/// <summary>
			/// Center.
			/// </summary>
			Center
		}
	}


}
