/*
 * Carries up to three lines and a distance for drawing leader lines. Each line defaults to null
 * and Distance defaults to 0. None of the setters validate their input.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LeaderLineStyle : ChartObjectBase
	{
		public Line FirstLine
		{
			get { return firstLine; }
			set { firstLine = value; }
		}

		public Line SecondLine
		{
			get { return secondLine; }
			set { secondLine = value; }
		}

		public Line ThirdLine
		{
			get { return thirdLine; }
			set { thirdLine = value; }
		}

		public float Distance
		{
			get { return distance; }
			set { distance = value; }
		}

		private Line firstLine = null;
		private Line secondLine = null;
		private Line thirdLine = null;
		private float distance = 0;
	}
}
