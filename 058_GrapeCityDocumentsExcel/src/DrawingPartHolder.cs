/*
 * Pairs a worksheet with a settable VML drawing part, which is exposed through DrawingPart and
 * stays null until a caller sets it.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
	internal class DrawingPartHolder : IAnchored
	{
		public DrawingPartHolder(Worksheet4 worksheet)
		{
			this.worksheet = worksheet;
		}

		public VmlDrawing2 DrawingPart
		{
			get
			{
				return this.drawingPart;
			}
			set
			{
				this.drawingPart = value;
			}
		}

		private readonly Worksheet4 worksheet;

		private VmlDrawing2 drawingPart;
	}
}
