/*
 * Writes report images into secondary output streams and caches them by content, so the same image
 * bytes are written only once. GetImageKey, GetBackgroundImageKey and GetResourceImageKey each
 * obtain an ImageInfo, build a key from a hash of its stream, and call CacheImage only when the
 * key is new. CacheImage opens a stream from the context's StreamProvider, rasterises SVG to PNG,
 * copies the bytes, and then records the stream's relative URI in _images and a size in
 * _imageSize. GetImageSrc and GetImageSize read those two maps, so they return values only after a
 * key method has cached that key. SaveImage is static and writes one image with no caching.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using Resources = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.Resources;
using ResourceKey = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.ResourceKey;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	internal sealed class ImageManager
	{
		/// <summary>
		/// Maps an image key to the relative src string produced by CacheImage.
		/// </summary>
		private readonly HybridDictionary _images;
		/// <summary>
		/// Maps an image key to a SizeF; a key can be missing here even when _images has it, if its
		/// dimensions could not be read.
		/// </summary>
		private readonly HybridDictionary _imageSize;

		internal const string SvgMimeType = "image/svg+xml";
		internal const string PngMimeType = "image/png";

		internal ImageManager()
		{
			_images = new HybridDictionary();
			_imageSize = new HybridDictionary();
		}

		internal string GetImageKey(ILayoutArea layoutArea, WordRendererContext context, ImageInfo drawImage)
		{
			// An area that does not hold an IImage, or that has no image locator, gets an empty
			// key and nothing is cached.
			if (!(layoutArea.ContentRange.Owner is IImage))
			{
				return string.Empty;
			}

			if (context.GetImageLocator(layoutArea) == null)
			{
				return string.Empty;
			}

			string key = CreateImageKey(drawImage, layoutArea);
			if (_images.Contains(key))
			{
				return key;
			}

			// If CacheImage could not open a stream, the key is still returned but has no entry,
			// so GetImageSrc later yields an empty string for it.
			CacheImage(key, context, drawImage, layoutArea);
			return key;
		}

		public string GetBackgroundImageKey(ILayoutArea layoutArea, WordRendererContext context)
		{
			var locator = context.GetImageLocator(layoutArea);
			if (locator == null)
			{
				return "";
			}
			// A data-visualizer background is rendered to a size; any other background is fetched
			// through the locator.
			var bgInfo = layoutArea.GetStyle().BackgroundImageValue as DataVisualizerInfo;

			ImageInfo drawImage;
			if (bgInfo != null)
			{
				// Case-insensitive parse of the style's repeat value; an unknown or empty value
				// falls back to NoRepeat.
				var repeatOption =
					Enum.TryParse(layoutArea.GetStyle().BackgroundRepeat, true, out BackgroundRepeatOption result)
						? result
						: BackgroundRepeatOption.NoRepeat;

				// Uses the report item's own font factory service when it provides one, otherwise
				// the shared FontsFactory instance.
				var fontsFactory = (((IServiceProvider)layoutArea.ReportItem).GetService(typeof(IFontsFactory)) as IFontsFactory) ?? FontsFactory.Instance;

				// The report item's declared size wins when either dimension is defined; otherwise
				// the laid-out area size is passed, which GetDataVisualizerImage also treats as
				// twips.
				if (!layoutArea.ReportItem.Width.IsUndefined || !layoutArea.ReportItem.Height.IsUndefined)
				{
					drawImage = GetDataVisualizerImage(bgInfo, context,
						layoutArea.ReportItem.Width.ToTwips(),
						layoutArea.ReportItem.Height.ToTwips(),
						repeatOption, fontsFactory);
				}
				else
				{
					drawImage = GetDataVisualizerImage(bgInfo, context,
						layoutArea.Width,
						layoutArea.Height,
						repeatOption, fontsFactory);
				}
			}
			else
			{
				drawImage = locator.GetImageData(layoutArea, false);
			}

			// A missing image or image stream gives an empty key rather than an exception.
			if (drawImage == null || drawImage.Stream == null)
			{
				return string.Empty;
			}

			string key = CreateImageKey(drawImage, layoutArea);
			if (_images.Contains(key))
			{
				return key;
			}

			CacheImage(key, context, drawImage, layoutArea, background: true);
			return key;
		}

		/// <summary>
		/// Converts twips to pixels at the export DPI, using 96 when no context or setting is
		/// present; for example, 2880 twips at 96 DPI gives 192 px, and 100 twips gives 6.67, which
		/// truncates to 6.
		/// </summary>
		internal ImageInfo GetDataVisualizerImage(DataVisualizerInfo dataVisualizer, WordRendererContext context, float width, float height, BackgroundRepeatOption? repeatOption = null, IFontsFactory fonts = null)
		{
			float dpiX = context?.WordSettings?.DpiX ?? 96f;
			float dpiY = context?.WordSettings?.DpiY ?? 96f;

			float extWidth = (width * dpiX) / 1440f;
			float extHeight = (height * dpiY) / 1440f;

			return dataVisualizer.GetImage((int)extWidth, (int)extHeight, dpiX, dpiY, repeatOption);
		}

		/// <summary>
		/// The resource stream is always labelled PNG, and no area is passed, so the key is only
		/// the content hash.
		/// </summary>
		public string GetResourceImageKey(string fileName, WordRendererContext context)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}

			var drawImage = new ImageInfo(GetResource(fileName), PngMimeType);
			string key = CreateImageKey(drawImage);

			if (_images.Contains(key))
			{
				return key;
			}

			CacheImage(key, context, drawImage);

			return key;
		}

		public static Stream GetResource(string fileName)
		{
			// The file name must match the embedded resource name after this namespace prefix,
			// extension included.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources." + fileName);
		}

		/// <summary>
		/// The stream is rewound before hashing and again after, so later readers start at byte 0;
		/// a null stream gives an empty hash.
		/// </summary>
		private string CreateImageKey(ImageInfo drawImage, ILayoutArea area = null)
		{
			string key = string.Empty;
			Stream stream = drawImage.Stream;
			if (stream != null)
			{
				stream.Position = 0;
				key = HashCalculator.ComputeSimpleStringHash(stream);
				stream.Position = 0;
			}

			if (drawImage.MimeType == SvgMimeType && area != null)
			{
				// The same SVG bytes rasterise differently per area, so the size and name are
				// appended; for example, hash "ab12" for a 100.7 x 50 area named Image1 becomes
				// "ab12_100_50_Image1".
				key = key + "_" + ((int)area.Width).ToString() + "_" + ((int)area.Height).ToString() + "_" + area.Name;
			}

			return key;
		}

		/// <summary>
		/// The destination stream is opened first, the SVG is rendered and its size recorded, the
		/// bytes are copied, the stream is flushed and closed, and only then is the src recorded;
		/// background selects RenderBackground over Render.
		/// </summary>
		private void CacheImage(string key, WordRendererContext context, ImageInfo drawImage, ILayoutArea area = null, bool background = false)
		{
			StreamInfo streamInfo = GetStreamInfo(drawImage, context.StreamProvider);
			Stream image = streamInfo?.OpenStream();
			if (image != null)
			{
				try
				{
					if (!image.CanWrite)
					{
						throw new InvalidOperationException("Stream is not writable");
					}

					if (drawImage.MimeType == SvgMimeType && area != null)
					{
						var renderer = context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
						// drawImage is replaced by the PNG rendering, so the copy below writes PNG
						// bytes, matching the PNG stream GetStreamInfo opened.
						drawImage = background ? renderer.RenderBackground(area, PngMimeType, System.Drawing.SizeF.Empty) : renderer.Render(area, PngMimeType, System.Drawing.SizeF.Empty);
						// For a rasterised SVG the recorded size is the area's size, not the pixel
						// size of the PNG.
						_imageSize[key] = new System.Drawing.SizeF(area.Width, area.Height);
					}
					else
					{
						try
						{
							drawImage.Stream.Position = 0;
							_imageSize[key] = ImageHelper.GetDimensions(drawImage.Stream);
						}
						catch (NotSupportedException)
						{
						}
					}

					drawImage.Stream.Position = 0;
					drawImage.Stream.CopyTo(image);
					drawImage.Stream.Position = 0;
				}
				finally
				{
					if (image != null)
					{
						image.Flush();
						image.Close();
					}
				}

				// When no relative URI can be formed, the path and query of the stream's absolute
				// URI are used as the src instead.
				string src = context.GetRelativeUri(streamInfo.Uri);
				if (src.Length == 0)
				{
					src += streamInfo.Uri.PathAndQuery;
				}

				_images[key] = src;
			}
		}

		private StreamInfo GetStreamInfo(ImageInfo drawImage, StreamProvider streamProvider)
		{
			// A missing MIME type returns null, and CacheImage then writes and records nothing.
			if (string.IsNullOrEmpty(drawImage.MimeType))
			{
				return null;
			}

			string mimeType = drawImage.MimeType.ToLower(CultureInfo.InvariantCulture);
			if (mimeType == SvgMimeType)
			{
				mimeType = PngMimeType;
			}

			// The name is null, so the provider chooses the stream name; a null result throws
			// instead of returning.
			StreamInfo result = streamProvider.CreateSecondaryStream(null, mimeType, GetFileExtension(mimeType));
			if (result == null)
			{
				throw new InvalidOperationException("There is no secondary stream");
			}

			return result;
		}

		/// <summary>
		/// The extension is the MIME subtype after the slash: "image/jpeg" gives ".jpeg"; without a
		/// slash, IndexOf returns -1, so the whole string is used.
		/// </summary>
		internal static string GetFileExtension(string mimeType)
		{
			if (mimeType == SvgMimeType)
			{
				return ".png";
			}

			string result = mimeType.Substring(mimeType.IndexOf("/") + 1);

			if (result.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > 0)
			{
				result = mimeType.Substring(mimeType.IndexOf("/") + 1);
			}

			return "." + result;
		}

		/// <summary>
		/// Returns the empty string for a key that was never cached.
		/// </summary>
		public string GetImageSrc(string key)
		{
			if (_images.Contains(key))
			{
				return _images[key] as string;
			}

			return string.Empty;
		}

		public System.Drawing.SizeF GetImageSize(string key)
		{
			if (!_imageSize.Contains(key))
			{
				return System.Drawing.SizeF.Empty;
			}

			return (System.Drawing.SizeF)_imageSize[key];
		}

		/// <summary>
		/// Unlike CacheImage, this always writes a new named stream and throws on any missing input
		/// or unusable stream instead of skipping.
		/// </summary>
		public static string SaveImage(ImageInfo image, string name, WordRendererContext context)
		{
			if (image == null || image.Stream == null || string.IsNullOrEmpty(image.MimeType))
			{
				throw new ArgumentNullException("image");
			}

			string mimeType = image.MimeType.ToLower(CultureInfo.InvariantCulture);
			if (mimeType == SvgMimeType)
			{
				mimeType = PngMimeType;
			}

			StreamInfo streamInfo = context.StreamProvider.CreateSecondaryStream(name, mimeType, GetFileExtension(mimeType));
			if (streamInfo == null)
			{
				throw new InvalidOperationException(AssemblyResources.Resources.GetString(ResourceKey.StreamsNullMessage));
			}

			Stream stream = streamInfo.OpenStream();
			if (stream == null || !stream.CanWrite)
			{
				throw new InvalidOperationException(AssemblyResources.Resources.GetString(ResourceKey.StreamsNullMessage));
			}

			try
			{
				// Copying starts at the image stream's current position, so callers must have it
				// positioned; it is rewound afterwards.
				image.Stream.CopyTo(stream);
				image.Stream.Position = 0;
			}
			finally
			{
				stream.Close();
			}

			// Unlike CacheImage, there is no PathAndQuery fallback, so an empty relative URI is
			// returned as is.
			return context.GetRelativeUri(streamInfo.Uri);
		}
	}
}
