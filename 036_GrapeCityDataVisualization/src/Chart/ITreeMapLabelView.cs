/*
 * A tree map data label that reports its rectangle and text and accepts new label text. It
 * measures itself at a given width and renders inside either a point's rectangle or its header
 * rectangle, using the point's style.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITreeMapLabelView : IDataLabelView, IOverlapLabelView
    {
        IRectangle _getRectangle();

        string _getText();

        void _setLabel(string value);

        ISize _measureSize(IRender render, double width);

        void renderByPointRect(IRender render, IRectangle rect, IStyle pointStyle);

        void renderByHeaderRect(IRender render, IRectangle rect, IStyle pointStyle);
    }
}
