/*
 * A searchable list of ranges that can move a range by deltas.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface ISelectionRangeList : ISearchableList<ISelectionRange>
	{
		bool UpdatePosition(ISelectionRange range, int x, int y, int deltaX, int deltaY);
	}
}
