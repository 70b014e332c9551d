/*
 * Base for path steps: callers cast to a subclass according to Kind.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal abstract class PathCommand
	{
		public PathCommand2 Kind;

		public abstract PathCommand Clone();
	}
}
