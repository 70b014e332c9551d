using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// The ShapeArea class gathers the data concerning to drawing object. Instances of this class form an array of the shape-areas and allow chart visitor to calculate the type of the shape under mouse cursor.
	/// </summary>
	public sealed class ShapeArea
	{
    /// <summary>
    /// Bounds of Region, used as the quick test before the region. InvertedTransform maps device
    /// coordinates back to the coordinates used for hit testing.
    /// </summary>
    public RectangleF Bounds;
		///<summary>
		///A region of the drawing object.
		///</summary>
		public Drawing.Region Region;
		///<summary>
		///A mouse handler of the drawing object.
		///</summary>
		public IMouseHandler Handler;
		///<summary>
		///Additional mouse handler parameters.
		///</summary>
		public DrawParams DrawParams;
		///<summary>
		///A device graphic surface inverted transformation matrix.
		///</summary>
		public System.Numerics.Matrix3x2 InvertedTransform;
	}
}
