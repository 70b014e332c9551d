using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;


namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region HiLo class

	/// <summary>
	/// System class. Implements drawing High-Low charts (vertical bar with bid/ask indicator).
	/// </summary>
	///<remarks>
	///<para> Class does not have public constructors.</para>
	///</remarks>
    internal sealed class HiLo : HiLoOpenClose
	{
		public HiLo(ChartLayer layer) : base(layer)
		{
		}

		#region HiLoOpenClose implementation
		/// <summary>
		/// Only high and low are used, and the marker is placed at the high value.
		/// </summary>
		protected override void DrawSeriesPoint(Device device, float x, int i, out PointF markerPoint)
		{
			if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i))
			{
				markerPoint = PointF.Empty;
				return;
			}

			double yBid = Layer.AxisY.ToWorldFromValue(_dataSet[0][i]);
			double yAsk = Layer.AxisY.ToWorldFromValue(_dataSet[1][i]);
			// Open's and Close's y-coords are set to zero to avoid use them during drawing.
			_hlocShape.SetValues(x, yBid, yAsk, 0, 0);
			_hlocShape.DrawStyle = _seriesView.Point[_firstDataItem + i].SeriesStyle as SeriesStyleHLOC;

			// Avoid drawing Open's and Close's of HLOC DrawStyle.
			_hlocShape.DrawStyle.OpenLine = null;
			_hlocShape.DrawStyle.CloseLine = null;

			_hlocShape.Draw(device);
			markerPoint = new PointF(x, (float)yBid);
		}
		#endregion

		#region Series indexer
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch(idx)
			{
				case SeriesIndexes.Count:
					result = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
			}
			return result;
		}
		#endregion
	}
	#endregion
}
