/*
 * Adapts a custom border drawer to the renderable interface: rendering passes the rectangle and
 * renderer to the drawer, and the drawer's measured border widths become layout metrics.
 */
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class CustomBorderDrawerAdapter : IRenderable
	{
		ICustomBorderDrawer _drawer;
		/// <summary>
		/// Outside code cannot create an adapter without a drawer.
		/// </summary>
		private CustomBorderDrawerAdapter()
		{
		}

		public CustomBorderDrawerAdapter(ICustomBorderDrawer drawer)
		{
			_drawer = drawer;
		}

		#region IRenderable Members

		public void Render(RectangleF rc, ChartRendererBase renderer)
		{
			_drawer.DrawBorder(rc, renderer);
		}

		public LayoutMetrics GetContent()
		{
			return _drawer.MeasureBorder().ToNativeSizes();
		}

		#endregion
	}
}
