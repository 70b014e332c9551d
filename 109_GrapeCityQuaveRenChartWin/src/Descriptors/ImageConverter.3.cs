/*
 * Converts a chart graphics path to a System.Drawing path by copying its points and their point
 * type codes.
 */
using Native = GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	static partial class ImageConverter
	{
		public static GraphicsPath ToSystemGraphicsPath(this Native.GraphicsPath path) { return new GraphicsPath(path.PathPoints, path.PathTypes); }
	}
}
