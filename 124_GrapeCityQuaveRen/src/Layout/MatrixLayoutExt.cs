/*
 * Builds a matrix's layout with MatrixImpl when it has data cells, and otherwise a divisible empty
 * fragment filling the matrix's declared width and height.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class MatrixLayoutExt
    {
        public static LFunc<LFunc<IFragment>> MatrixLayout(
            this LayoutScope context, IMatrix matrix)
        {
            if (matrix.DataCells.Any())
            {
                var matrixEngine = new MatrixImpl(context, matrix);
                return matrixEngine.BuildLayout();
            }
            return L2.Divisible<IFragment>((int)matrix.Width.ToTwips(), (int)matrix.Height.ToTwips(), (w, h) => EmptyFragment.Instance);
        }
    }
}
