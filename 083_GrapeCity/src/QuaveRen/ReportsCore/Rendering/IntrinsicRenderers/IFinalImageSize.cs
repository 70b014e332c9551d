/*
 * Width and height of an image after final sizing, both settable.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
    public interface IFinalImageSize
    {
        float FinalWidth { get; set; }
        float FinalHeight { get; set; }
    }
}
