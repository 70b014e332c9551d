using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represent custom border drawer.
	/// </summary>
	public interface ICustomBorderDrawer
	{
		/// <summary>
		/// Draws custom border for specified device and rectangle.
		/// </summary>
		/// <param name="drawSpace">Rectangle specifying draw space.</param>
		/// <param name="device">Device to draw border on.</param>
		void DrawBorder(System.Drawing.RectangleF drawSpace, Graphics.Device device);
		/// <summary>
		/// Measure custom border sizes.
		/// </summary>
		/// <returns>Measured boder sizes.</returns>
		BorderSizes MeasureBorder();
	}
}
