/*
 * A clustered series that differs from its base only by reporting that clipping is required.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ClippedClusteredSeries : ClusteredSeriesBase
	{
		public override bool ClippingRequired
		{
			get { return true; }
		}

		public ClippedClusteredSeries()
			: base()
		{
		}
	}
}
