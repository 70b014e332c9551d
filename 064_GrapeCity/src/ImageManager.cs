/*
 * Caches images under string ids, and provides an ImageEx that refers to a cached image by its id
 * instead of holding the bytes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Drawing;

interface IImageManager
{
	/// <summary>
	/// cacheId is passed by reference, so the manager can read or assign the id the image is kept
	/// under.
	/// </summary>
	void CacheImage(ImageInfo image, ref string cacheId);
	byte[] GetImage(string cacheId);
	SizeF GetImageSize(string cacheId);
}

sealed class CachedImage : GrapeCity.QuaveRen.Drawing.ImageEx
{
	readonly IImageManager _imageManager;
	readonly string _cacheId;

	public CachedImage(IImageManager imageManager, string cacheId)
	{
		_imageManager = imageManager;
		_cacheId = cacheId;
	}

	/// <summary>
	/// Each read asks the manager again, because this object stores only the id.
	/// </summary>
	public byte[] Image => _imageManager.GetImage(_cacheId);
	public override SizeF Size => _imageManager.GetImageSize(_cacheId);
	public string CacheId => _cacheId;

	/// <summary>
	/// The clone shares the same manager and id, so both copies resolve to one cached entry.
	/// </summary>
	public override object Clone() => new CachedImage(_imageManager, _cacheId);
}
