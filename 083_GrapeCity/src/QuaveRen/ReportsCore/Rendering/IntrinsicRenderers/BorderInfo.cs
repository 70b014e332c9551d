using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	/// <summary>
	/// Encapsulates the properties describing a border for easy passing and comparison of borders.
	/// </summary>
	internal class BorderInfo
	{
		/// <summary>
		/// Gets or sets the border position.
		/// </summary>
		public GrapeCity.QuaveRen.Layout.Utils.Border Position { get; set; }
		/// <summary>
		/// Gets or sets the width of the border.
		/// </summary>
		public Single Width { get; set; }
		/// <summary>
		/// Gets or sets the border style.
		/// </summary>
		public BorderDrawingStyle Style { get; set; }
		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		public Color Color { get; set; }

		/// <summary>
		/// Gets or sets the radius of the rounded corner.
		/// </summary>
		public SizeF Radius { get; set; }

		/// <summary>
		/// Gets or sets the start point.
		/// </summary>
		public PointFEx From { get; set; }

		/// <summary>
		/// Gets or sets the end point.
		/// </summary>
		public PointFEx To { get; set; }

		/// <summary>
		/// Returns a boolean value indicating whether the given object has the same width, style, and color as the current border.
		/// </summary>
		/// <param name="obj">Object to be tested for equality.</param>
		/// <returns>true, if the given object has the same width, style, and color as the current border. Otherwise, false.</returns>
		/// <remarks>
		/// This method could improve border drawing performance as it helps to identify adjoining borders that have
		/// the same width, style and color and hence can be combined.
		/// </remarks>
		public override bool Equals(Object obj)
		{
			// Position, Radius, From and To are ignored, so borders at different places with the
			// same look compare equal. GetHashCode is not overridden, so these objects should not
			// be relied on as keys in hash-based collections.
			BorderInfo otherBorderInfo = obj as BorderInfo;

			return otherBorderInfo != null
				   && Width == otherBorderInfo.Width
				   && Style == otherBorderInfo.Style
				   && Color == otherBorderInfo.Color;
		}
	}
}
