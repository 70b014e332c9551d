using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// Walks canvas items and looks ahead without moving (<see cref="CanvasItemEnumerator"/>). Written from its callers.
	/// </summary>
	internal abstract class ItemEnumeratorBase
	{
		public abstract CanvasItem Current { get; }
		public abstract bool MoveNext();
		public abstract CanvasItem PeekNext();
	}
}
