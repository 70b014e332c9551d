namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents the method that will handle a rendered page.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
}
