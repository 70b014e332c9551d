/*
 * Holds one straight border stroke for drawing: endpoints, thickness (1.0 unless set), Color2,
 * dash list and dash offset, later turned into a LineShape.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class BorderLine
	{
		public double StartX;
		public double StartY;
		public double EndX;
		public double EndY;
		public double Thickness = 1.0;
		public Color2 Color;
		public DoubleList Dash;
		public double Offset;

		public BorderLine()
		{
		}

		public BorderLine(double startX, double startY, double endX, double endY)
		{
			this.StartX = startX;
			this.StartY = startY;
			this.EndX = endX;
			this.EndY = endY;
		}
	}
}
