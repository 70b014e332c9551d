/*
 * Stores error bar options with no logic of its own: an offset of 1.0 and a segment count of 3 by
 * default, plus start and end lines that remain null until set. The setters accept any value,
 * negative numbers included.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class ErrorBarSettings : ChartObjectBase
	{
        private float offset = 1.0f;
        private int segments = 3;
        private Line startLine;
        private Line endLine;

        public float Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public int Segments
		{
			get
			{
				return segments;
			}
			set
			{
				segments = value;
			}
		}

		public Line StartLine
		{
			get
			{
				return startLine;
			}
			set
			{
				startLine = value;
			}
		}

		public Line EndLine
		{
			get
			{
				return endLine;
			}
			set
			{
				endLine = value;
			}
		}
	} 
}
