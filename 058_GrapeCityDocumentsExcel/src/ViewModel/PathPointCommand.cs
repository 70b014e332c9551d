/*
 * Path step with a single X, Y point, which OffsetPaths expects for the MoveTo and LnTo kinds.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class PathPointCommand : PathCommand
	{
		public double X;

		public double Y;

		public override PathCommand Clone()
		{
			return new PathPointCommand
			{
				Kind = Kind,
				X = X,
				Y = Y
			};
		}
	}
}
