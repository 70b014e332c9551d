/// <summary>
/// Clones an image while holding the RibbonHelpers.SyncRoot lock.
/// </summary>
internal static class ImageExtensions2
{
	internal static System.Drawing.Image CloneImage(this System.Drawing.Image image)
	{
		lock (RibbonHelpers.SyncRoot)
		{
			return image.Clone() as System.Drawing.Image;
		}
	}
}
