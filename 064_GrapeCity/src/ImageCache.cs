/*
 * Caches converted image bytes and their dimensions by id, and writes at most one PNG stream per
 * id when a stream provider exists. An empty id is filled with a hash of the image bytes.
 * CacheImage fills the byte and size maps that GetImage and GetImageSize read. GetImageLink
 * returns the stream's URI, made relative to the primary stream when forceRelative is set and a
 * primary stream exists.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

internal sealed class ImageCache : IImageManager, IImageLinker
{
	private readonly StreamProvider _streamProvider;
	private readonly bool _forceRelative;

	public ImageCache(StreamProvider streamProvider, bool forceRelative)
	{
		_streamProvider = streamProvider;
		_forceRelative = forceRelative;
	}

	private readonly IDictionary<string, byte[]> _images = new Dictionary<string, byte[]>();
	private readonly IDictionary<string, SizeF> _sizes = new Dictionary<string, SizeF>();
	private readonly IDictionary<string, StreamInfo> _streams = new Dictionary<string, StreamInfo>();

	void IImageManager.CacheImage(ImageInfo image, ref string cacheId)
	{
		// A known id skips conversion and rereading, so the first data cached under an id is the
		// data that is kept.
		if (!string.IsNullOrEmpty(cacheId) && _images.ContainsKey(cacheId))
			return;

		image = ImageConverterService.Instance.Convert(image);
		byte[] data = new byte[image.Stream.Length];
		image.Stream.Read(data, 0, data.Length);
		EnsureId(data, ref cacheId);
		_images[cacheId] = data;
		// Rewinds after the full read so the dimensions are taken from the start of the stream.
		image.Stream.Position = 0;
		_sizes[cacheId] = ImageHelper.GetDimensions(image.Stream);
	}

	byte[] IImageManager.GetImage(string cacheId)
	{
		return _images.TryGetValue(cacheId, out var image) ? image : null;
	}

	SizeF IImageManager.GetImageSize(string cacheId)
	{
		return _sizes.TryGetValue(cacheId, out var size) ? size : SizeF.Empty;
	}

	string IImageLinker.GetImageLink(byte[] image, ref string cacheId)
	{
		if (string.IsNullOrEmpty(cacheId))
			EnsureId(image, ref cacheId);

		// With no provider, null is returned, but an empty id has already been filled in through
		// the ref parameter.
		if (_streamProvider == null)
			return null;

		if (!_streams.TryGetValue(cacheId, out var file))
		{
			// Each invalid file-name character in the id is replaced by its numeric code; for
			// example, '/' becomes "47".
			var fileName = Path.GetInvalidFileNameChars().Aggregate(cacheId, (current, c) => current.Replace(c.ToString(), ((int)c).ToString()));
			file = _streamProvider.CreateSecondaryStream(fileName, "image/png", "png");
			using (var stream = file.OpenStream()) stream.Write(image, 0, image.Length);
			_streams[cacheId] = file;
		}

		var primaryFile = _streamProvider.GetPrimaryStream();
		if (_forceRelative && primaryFile != null)
			return GetRelativeUri(primaryFile.Uri, file.Uri);

		return file.Uri.OriginalString;
	}

	public string GetRelativeUri(Uri primaryUri, Uri toUri) =>
		primaryUri.IsAbsoluteUri
			? primaryUri.MakeRelativeUri(toUri).ToString()
			: toUri.IsAbsoluteUri
				? toUri.OriginalString
				: toUri.ToString();

	private void EnsureId(byte[] image, ref string id)
	{
		if (string.IsNullOrEmpty(id))
			id = HashCalculator.ComputeSimpleStringHash(image);
	}
}
