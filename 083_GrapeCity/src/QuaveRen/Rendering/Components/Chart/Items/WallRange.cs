/*
 * A band from StartValue to EndValue along PrimaryAxis, which Wall stretches across the wall's
 * other axis. Prepare finds topLevelPrimaryAxis by following PlacementAxis links to the root. Wall
 * matches that root against its own axes, so Prepare must run before the wall is drawn, or the
 * range is skipped.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Summary description for WallRange.
	/// </summary>
	internal class WallRange : Region
	{
		private Axis primaryAxis;

		internal Axis topLevelPrimaryAxis;
		private AxesCollection adjacentAxes = new AxesCollection();

		private bool drawOnTopOfGridLines;

		private double startValue, endValue;

		public Axis PrimaryAxis
		{
			set { this.primaryAxis = value; }
			get { return this.primaryAxis; }
		}

		public double StartValue
		{
			get { return startValue; }
			set { startValue = value; }
		}

		public double EndValue
		{
			get { return endValue; }
			set { endValue = value; }
		}

		public AxesCollection AdjacentAxes
		{
			set { this.adjacentAxes = value; }
			get { return this.adjacentAxes; }
		}

		public bool DrawOnTopOfGridLines
		{
			set { drawOnTopOfGridLines = value; }
			get { return drawOnTopOfGridLines; }
		}

		public override void Prepare(MeasuringDevice device)
		{
			base.Prepare(device);

			topLevelPrimaryAxis = null;

			if (primaryAxis != null)
			{
				Axis a0 = primaryAxis;
				while (a0.PlacementAxis != null)
					a0 = a0.PlacementAxis;
				topLevelPrimaryAxis = a0;
			}

			// Inverted Y matches the setting Wall applies to its own backdrop.
			if (this.Backdrop != null)
				this.Backdrop.GraphicsBackdrop.IsInvertedY = true;
		}

	}
}
