using System.ComponentModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents the method that will handle the beginning of the page rendering.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
}
