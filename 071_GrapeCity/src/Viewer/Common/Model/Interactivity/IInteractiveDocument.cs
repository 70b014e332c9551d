/*
 * HitTest locates a point on a page. Its result is then passed to click processing and to tooltip
 * lookup.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	public interface IInteractiveDocument
	{
		HitTestInfoBase HitTest(int pageIndex, float x, float y);

		ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler);

		string GetTooltipText(HitTestInfoBase hitTest);
	}
}
