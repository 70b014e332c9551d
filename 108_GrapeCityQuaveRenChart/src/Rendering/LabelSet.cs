/*
 * Pairs an optional chart object with an optional marker for labelling. IsEmpty is true only when
 * both are null, and Labels then falls back to its default set.
 */
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LabelSet
	{
		private DataPointMarker marker;
		private ChartObjectBase chartObject;

		public LabelSet()
		{
		}

		public LabelSet(ChartObjectBase chartObject, DataPointMarker marker) : this()
		{
			this.chartObject = chartObject;
			this.marker = marker;
		}

		public DataPointMarker Marker
		{
			get
			{
				return this.marker;
			}
			set
			{
				this.marker = value;
			}
		}

		public ChartObjectBase ChartObject
		{
			get
			{
				return this.chartObject;
			}
			set
			{
				this.chartObject = value;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return this.marker == null && this.chartObject == null;
			}
		}
	}
}
