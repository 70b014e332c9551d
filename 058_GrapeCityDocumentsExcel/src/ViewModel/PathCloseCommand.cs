/*
 * Path step that closes the figure; it carries only its Kind.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class PathCloseCommand : PathCommand
	{
		public override PathCommand Clone()
		{
			return new PathCloseCommand
			{
				Kind = Kind
			};
		}
	}
}
