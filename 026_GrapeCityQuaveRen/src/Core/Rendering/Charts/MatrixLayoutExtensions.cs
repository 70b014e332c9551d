/*
 * Lays out a matrix with MatrixLayout when it has any data cells; otherwise returns a divisible
 * empty box sized to the matrix's width and height in twips.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class MatrixLayoutExtensions
	{
		public static PageRemainder<PageRemainder<LayoutItem>> MatrixLayout(this RenderContext3 context, IMatrix matrix)
		{
			if (matrix.DataCells.Any())
			{
				var processor = new MatrixLayout(context, matrix);
				return processor.BuildLayout();
			}
			var width = (int) matrix.Width.ToTwips();
			var height = (int) matrix.Height.ToTwips();
			return CanvasLayoutExtensions.Divisible<LayoutItem>(width, height, (w, h) => EmptyBox.Instance);
		}
	}
}
