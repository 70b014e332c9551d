/*
 * HitTest maps a page point to hit info, which ProcessOnClick and GetTooltipText then take as
 * input.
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
