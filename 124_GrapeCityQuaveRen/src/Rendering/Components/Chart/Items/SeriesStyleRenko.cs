/*
 * Stores the settings for a Renko series style: a box size that starts at 1, a single line, and
 * separate backdrops for upswing and downswing boxes, with the line and both backdrops starting as
 * null.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class SeriesStyleRenko : SeriesStyleBase 
	{
		public float BoxSize 
		{ 
			get { return boxSize; }
			set { boxSize = value; } 
		}

		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		public Graphics.Backdrop BoxUpswingBackdrop
		{
			get { return boxUpswingBackdrop; }
			set { boxUpswingBackdrop = value; }
		}

		public Graphics.Backdrop BoxDownswingBackdrop
		{
			get { return boxDownswingBackdrop; }
			set { boxDownswingBackdrop = value; }
		}
	
		private float boxSize				= 1;
		private Line line					= null;
		private Graphics.Backdrop boxUpswingBackdrop	= null;
		private Graphics.Backdrop boxDownswingBackdrop = null;
	}
}
