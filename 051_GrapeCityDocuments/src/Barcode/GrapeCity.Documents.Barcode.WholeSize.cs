/*
 * A plain holder for a float width and height; the parameterless constructor leaves both at zero.
 */
namespace GrapeCity.Documents.Barcode
{
	public class WholeSize
	{
		public WholeSize()
		{}

		public WholeSize(float wholeWidth, float wholeHeight)
		{
			this.WholeWidth = wholeWidth;
			this.WholeHeight = wholeHeight;
		}
		#region Properties
		public float WholeWidth { get; set; }

		public float WholeHeight { get; set; }
		#endregion Properties
	}
}
