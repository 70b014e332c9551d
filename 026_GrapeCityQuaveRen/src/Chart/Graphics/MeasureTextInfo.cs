using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// Provides measure metrics info for double pass text drawing. In first pass, where
	/// the graphical device works in measure mode, the RectangleF object fills these metrics
	/// with data of text measurent. During drawing mode the device uses these metrics to 
	/// provide any effects depending of text metrics.
	/// </summary>
	internal sealed class MeasureTextInfo
	{
		/// <summary>
		/// Blocks creation without bounds.
		/// </summary>
		private MeasureTextInfo()
		{
		}

		/// <summary>
		/// Holds results of the measuring pass: Bounds after rotation and the unrotated bounds, for
		/// use in the drawing pass.
		/// </summary>
		internal MeasureTextInfo(RectangleF bounds, RectangleF norRotatedBounds)
		{
			_bounds = bounds;
			_nonRotatedBounds = norRotatedBounds;
		}

		public RectangleF Bounds => _bounds;

        public RectangleF NonRotatedBounds => _nonRotatedBounds;

        private RectangleF _bounds;
		private RectangleF _nonRotatedBounds;
	}
}
