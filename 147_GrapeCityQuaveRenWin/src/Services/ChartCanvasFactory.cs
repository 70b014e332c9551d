/*
 * Picks the chart canvas for a Graphics object according to a cross-platform flag.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ChartCanvasFactory : IChartCanvasFactory
	{
		/// <exclude/>
		public static readonly ChartCanvasFactory Instance = new ChartCanvasFactory();

		/// <exclude/>
		public Chart.Graphics.Canvas CreateCanvas(Graphics graphics, bool crossPlatForm, IFontResolver fonts = null)
		{
			// Without cross-platform output the font resolver is ignored and the GDI canvas is
			// used.
			if (!crossPlatForm)
			{
				return new Chart.Graphics.Devices.CanvasGdi(graphics);
			}
			return new Win.Internal.RegionTrackingCanvas(graphics, fonts);
		}
	}
}
