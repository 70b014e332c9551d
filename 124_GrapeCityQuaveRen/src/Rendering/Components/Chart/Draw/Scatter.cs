namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw {
	/// <summary>
	/// Summary description for Scatter.
	/// </summary>
	internal sealed class Scatter : PlotBase {
		/// <summary>
		/// Is clipping required.
		/// </summary>
		public override bool ClippingRequired { get { return true; } }

		/// <summary>
		/// Constructor
		/// </summary>
		public Scatter() {
		}
	}
}
