using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Base template for point symbols. The constructor sets a size, a label placement and a
	/// background color.
	/// </summary>
	public class MapPointTemplate : MapSpatialElementTemplate
	{
		public MapPointTemplate()
		{
			// "5.25pt" duplicates Defaults.Size and the DefaultValue attribute; all three must
			// change together.
			Size = "5.25pt";
            LabelPlacement = MapPointLabelPlacement.Bottom.ToString();
            // Writes to the inherited Style, so Style must already be created by the time the base
            // constructor returns.
            this.Style.BackgroundColor = Defaults.BackgroundColor;
		}
		/// <summary>
		/// Gets or sets the size of the map point symbol. 
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("5.25pt")]
		public ExpressionInfo Size { get; set; }

		/// <summary>
		/// Gets or sets the placement of the data label relative to the map point symbol.
		/// </summary>
		[ExpressionBaseType(typeof(MapPointLabelPlacement))]
		[DefaultValue(MapPointLabelPlacement.Bottom)]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			// The clone copies every setting, base template ones included, and shares their
			// expression instances. The Style is cloned.
			var properties = (MapPointTemplate)MemberwiseClone();
			if (Style != null)
				properties.Style = (Style)((System.ICloneable)Style).Clone();
			return properties;
		}

        /// <summary>
        /// Specifies the default values for all the elements of the <see cref="MapPointTemplate" /> class.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// The default value of the <see cref="MapPointTemplate.Size" /> property.
            /// </summary>
            public const string Size = "5.25pt";
            /// <summary>
            /// The default value of the <see cref="MapPointTemplate.LabelPlacement" /> property.
            /// </summary>
            public const MapPointLabelPlacement LabelPlacement = MapPointLabelPlacement.Bottom;
            /// <summary>
            /// The default background color of the map point style.
            /// </summary>
            public static readonly string BackgroundColor = "#e0ffffff";
        }
        /// <summary>
		/// Specifies the alignment of the map point label. 
		/// </summary>
		public enum MapPointLabelPlacement
		{
			/// <summary>
			/// Align at the bottom of the map point.
			/// </summary>
			Bottom,
			/// <summary>
			/// Align at the top of the map point.
			/// </summary>
			Top,
			/// <summary>
			/// Align on the left side of the map point.
			/// </summary>
			Left,
			/// <summary>
			/// Align on the right side of the map point.
			/// </summary>
			Right,
			/// <summary>
			/// Align in the center of the map point.
			/// </summary>
			Center
		}
		#region static
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The base expressions come first, then Size and LabelPlacement, and any null values
			// are passed through.
			return base.GetExpressions().Concat(new[] { Size, LabelPlacement });
		}
        #endregion
	}
}
