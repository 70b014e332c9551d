/*
 * An xy annotation item that can host other grouped text annotation items. It attaches them, lists
 * the grouped views, and exposes its attachment manager, its text position data and its parent
 * view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextXyCoordinateValueCartesianAnnotationOverlayItemView: IXyCoordinateValueCartesianAnnotationOverlayItemView
    {
        AttachmentAgentManager _hostAttachmentManager();

        _PositionTextAnnotation _positionTextAnnotation();

        void _attach(IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView itemView);

        System.Collections.Generic.List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView> _getGroupedViews();

        IView _getParentView();
    }
}
