/// <summary>
/// Forwards Dispose to the base only when already disposed or ItemsPanel is null.
/// </summary>
internal class EmptyGalleryControl : RibbonGallery2
{
    protected override void Dispose(bool disposing)
    {
        if (IsDisposed || ItemsPanel == null)
        {
            base.Dispose(disposing);
        }
    }
}
