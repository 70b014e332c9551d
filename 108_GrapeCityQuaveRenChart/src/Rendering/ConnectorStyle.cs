/*
 * Groups the start and end lines, the start and end caps, and an offset used to draw a connector.
 * Every setter stores its value without any checks, and all the defaults are null or zero.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ConnectorStyle : ChartObjectBase
	{
		public Line StartLine
		{
			get { return startLine; }
			set { startLine = value; }
		}
		private Line startLine = null;

		public BackdropElement StartCap
		{
			get { return startCap; }
			set { startCap = value; }
		}
		private BackdropElement startCap = null;

		public BackdropElement EndCap
		{
			get { return endCap; }
			set { endCap = value; }
		}
		private BackdropElement endCap = null;

		public Line EndLine
		{
			get { return endLine; }
			set { endLine = value; }
		}
		private Line endLine;

		/// <summary>
		/// Any value is accepted here, including negative ones.
		/// </summary>
		public float Offset
		{
			get { return offset; }
			set { offset = value; }
		}
		private float offset = 0;
	}
}
