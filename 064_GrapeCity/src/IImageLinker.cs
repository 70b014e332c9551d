/// <summary>
/// Maps image bytes to a link string; cacheId may be read or updated.
/// </summary>
interface IImageLinker
{
	string GetImageLink(byte[] bitmap, ref string cacheId);
}
