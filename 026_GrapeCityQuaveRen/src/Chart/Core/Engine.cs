using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
	/// <summary>
	/// At the moment - Chart Rendering Class
	/// </summary>
	internal class Engine
	{
		/// <summary>
		/// Device for Engine
		/// </summary>
	    private GrapeCity.QuaveRen.Chart.Graphics.Device device;

		/// <summary>
		/// Chart object
		/// </summary>
	    private GrapeCity.QuaveRen.Chart.Core.Objects.Chart chart;

		/// <summary>
		/// When false, Draw calls drawNagScreen after the chart itself is drawn; defaults to true.
		/// </summary>
		public bool IsLicenceValid
		{
			get { return isLicenceValid; }
			set { isLicenceValid = value; }
		}
		private bool isLicenceValid = true;

		/// <summary>
		/// Constructor
		/// </summary>
	    public Engine()
        {
            // The chart receives this engine, so the engine owns one chart for its whole lifetime.
            chart = new GrapeCity.QuaveRen.Chart.Core.Objects.Chart(this);
        }

	    internal GrapeCity.QuaveRen.Chart.Core.Objects.Chart DrawArea
	    {
	        get
	        {
	            return chart;
	        }
	    }

		/// <summary>
		/// Get or set Device for Chart Engine
		/// </summary>
        public Device Device
        {
            get { return device; }
            set { device = value; }
        }

		/// <summary>
		/// Render Chart
		/// </summary>
		/// <param name="chartRect"></param>
        public void Draw(System.Drawing.RectangleF chartRect)
        {
			Draw(chartRect, DrawParts.All);
        }

        /// <summary>
        /// Render Chart
        /// </summary>
        /// <param name="chartRect"></param>
        /// <param name="drawnItems">Type of rendering (tooltips only, chart only or both)</param>
        public void Draw(System.Drawing.RectangleF chartRect, DrawParts drawnItems)
        {
			// Returns before the device state is touched when no drawable part is requested.
			if ((drawnItems & DrawParts.All) == 0)
				return;

            // The state keeper wraps the plane change and all drawing so the device state is put
            // back afterwards.
            using (new Device.StateKeeper(device)) {
                // Puts the origin at the bottom-left of the rectangle with Y pointing up, turning
                // chart coordinates into screen coordinates.
                device.SetPlane(new Vector3d(0, chartRect.Height, 0), 
                    Vector3d.OrtX, -Vector3d.OrtY);

                if ((drawnItems & DrawParts.Chart) != 0) {
                    // Prepare must run before SetBoundRect and DrawAll, because layout depends on
                    // the prepared chart.
                    chart.Prepare(this.device);
                    chart.SetBoundRect(device, chartRect);
                    chart.DrawAll(device);

                    if (!IsLicenceValid)
                        this.drawNagScreen(device, chartRect);
                }

                // Tooltips are drawn after the chart so they appear on top; a tooltips-only
                // request skips chart layout.
                if ((drawnItems & DrawParts.Tooltips) != 0)
                {
                    this.drawTooltips(this.chart, device);
                }
            }
        }
		
		/// <summary>
		/// Method draws exception info
		/// </summary>
		/// <param name="e">Exception info</param>
		/// <param name="chartRect">Bounds</param>
		public void DrawException(System.Exception e, System.Drawing.RectangleF chartRect)
		{
            // Unlike Draw, no state keeper is used here, so the plane stays set after this call.
            device.SetPlane(new Vector3d(0, chartRect.Height, 0), 
                            Vector3d.OrtX, -Vector3d.OrtY);

            Line markerLine = new Line(Color.Red, 2);
            Backdrop markerBackdrop = new Backdrop(Color.White);
            Graphics.TextStyle bodyStyle = new TextStyle();
            bodyStyle.Font = new Font(FontFamily.GenericMonospace, 10f);
            Graphics.TextStyle shortBodyStyle = new TextStyle();
            shortBodyStyle.Font = new Font(FontFamily.GenericMonospace, 8f);
            Graphics.TextStyle titleStyle = new TextStyle();
            titleStyle.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
		    // All three styles wrap at the full rectangle width, taken before the width is reduced
		    // by one.
		    bodyStyle.MaxWidth  = shortBodyStyle.MaxWidth = titleStyle.MaxWidth = (int)chartRect.Width;
			
			//-1 is here to ensure that all borders are visible (by default rectangle is drawn by xMin, yMin to 
			//xMax+1, yMax+1)
			chartRect.Width--;
			chartRect.Height--;
			try
			{
				// Each text block is stacked below the previous one using its measured height; the
				// message gets an extra 20 units of spacing.
				PointF point = chartRect.Location;
				Graphics.Shapes.Text titleText = new Graphics.Shapes.Text(titleStyle, point, "Failed to draw the chart.\n\nThe reason is:");
				point.Y += device.MeasureText(titleText).Bounds.Height;
				Graphics.Shapes.Text bodyText = new Graphics.Shapes.Text(bodyStyle, point, e.Message);
				point.Y += device.MeasureText(bodyText).Bounds.Height + 20;
				Graphics.Shapes.Text stackTitleText = new Graphics.Shapes.Text(titleStyle, point, "Stack Trace:");
				point.Y += device.MeasureText(stackTitleText).Bounds.Height;
				Graphics.Shapes.Text stackBodyText = new Graphics.Shapes.Text(shortBodyStyle, point, e.StackTrace);

				// Drawn in one call in this order, so the frame goes under the text.
				device.Draw(
					new Shape[]
						{
							new Graphics.Shapes.Rectangle(markerLine, markerBackdrop, chartRect),
							titleText,
							bodyText,
							stackTitleText,
							stackBodyText
						});
			}
			catch{}
		}

		/// <summary>
		/// Draw tooltips for the specified region
		/// </summary>
		/// <param name="region">The region which tooltips to draw.</param>
		/// <returns>True if region contains at least one tooltip.</returns>
		/// <param name="device">Current device.</param>
		private bool drawTooltips(GrapeCity.QuaveRen.Chart.Core.Objects.Region region, Device device)
		{
			if (region.Layout == null)
				return false;

			foreach (ChartObject obj in region.Layout.Components)
			{

				PlotAreaPlace place = obj as PlotAreaPlace;

				if (place != null)
				{
					foreach (ChartLayer layer in place.Layers)
					{
						if (layer.drawTooltip(device))
							return true;					
					}
					// A plot area place is never searched as a nested region.
					continue;
				}

				GrapeCity.QuaveRen.Chart.Core.Objects.Region r = obj as GrapeCity.QuaveRen.Chart.Core.Objects.Region;
				if (r != null && drawTooltips(r, device))
					return true;
			}

			
			return false;
		}
		
		private void drawNagScreen(Device device, System.Drawing.RectangleF rectangle)
		{
		}
	}
}
