/*
 * Holds the settings for a point-and-figure series style: a box size that starts at 1, a reversal
 * amount that starts at 3, and optional uptrend and downtrend lines that start as null.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class SeriesStylePointAndFigure : SeriesStyleBase 
	{
		public float BoxSize
		{
			get { return boxSize; }
			set { boxSize = value; }
		}

		public int ReversalAmount
		{
			get { return reversalAmount; }
			set { reversalAmount = value; }
		}

		public Line UptrendLine
		{
			get { return uptrendLine; }
			set { uptrendLine = value; }
		}

		public Line DowntrendLine
		{
			get { return downtrendLine; }
			set { downtrendLine = value; }
		}
	
		private float boxSize				= 1;
		private int reversalAmount			= 3;
		private Line uptrendLine			= null;
		private Line downtrendLine          = null;
	}
}
