namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Represents the method that will handle the hyperlink events for <see cref="Viewer"/>.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e"><see cref="HyperLinkEventArgs"/> that contains the event data.</param>
    public delegate void HyperLinkEventHandler(object sender, HyperLinkEventArgs e);
}
