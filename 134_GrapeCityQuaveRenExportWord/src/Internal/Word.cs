/*
 * Holds shared pieces of the Word HTML/MHT export: string constants for settings keys, markup and
 * MHT headers, a lazily built set of XML namespace declarations, and an image cache. The cache
 * derives a key from a hash of each image's bytes. It writes those bytes once to a secondary
 * stream from the render context's StreamProvider and records the resulting relative URI and pixel
 * size under that key. Renderers later pass the key to GetImageSrc and GetImageSize. SVG images
 * are rendered to PNG for their layout area before being written.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Mime;
using System.Reflection;
using GrapeCity.QuaveRen.Export.Word.AR;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using HashCalculator = GrapeCity.QuaveRen.Rendering.Tools.HashCalculator;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using IImageRenderer = GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer;
using Resources = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.Resources;

namespace GrapeCity.QuaveRen.Export.Word.Internal
{
	internal static class WordExportConstants
	{
		/// <summary>
		/// Read from the RTF resources when the class is first initialized, unlike the literal
		/// constants below.
		/// </summary>
		public static readonly string DDGenerator = RtfResources.CreatedBy;
		public static string ProfessionalEdition = "ProfessionalEdition";

		// HTML tags and attributes
		public const string LineBreaking = "LineBreaking";
		public const string Author = "Author";
		public const string Generator = "Generator";
		public const string Title = "Title";
		public const string Categories = "Categories";
		public const string Pagination = "Pagination";
		public const string PageWidth = "PageWidth";
		public const string PageHeight = "PageHeight";
		public const string BaseHref = "BaseHref";
		public const string BaseUrl = "BaseUrl";
		public const string UseMhtOutput = "UseMhtOutput";
		public const string WebViewer = "WebViewer";
		public const string FixedPageLayout = "FixedPageLayout";
		public const string FileFormat = "FileFormat";

		/// <summary>
		/// Indicates if document has to be checked for updates
		/// </summary>
		public const string TOCAutoUpdate = "TOCAutoUpdate";

		public const string CompanyName = "CompanyName";
		public const string PaperSize = "PaperSize";
		public const string Orientation = "Orientation";
		public const string PageSettings = "PageSettings";
		public const string WritePassword = "WritePassword";
		public const string Password = "Password";
		public const string ReadOnlyRecommended = "ReadOnlyRecommended";
		public const string SecuritySettings = "SecuritySettings";
		public const string DpiX = "DpiX";
		public const string DpiY = "DpiY";
		public const string DocumentCompatibilityVersion = "DocumentCompatibilityVersion";

		// CSS class
		public const string ImageShapeTypeId = "#_x0000_t75";
		public const string On = "on";
		public const string Off = "off";
		public const string OfficePrefix = "o:";
		public const string ProgIdMetaTag =
			"<meta http-equiv=\"content-type\" content=\"text/html;charset=UTF-8\" />\n<meta name=\"ProgId\" content=\"Word.Document\" />";

		// Styles defined in style tag
		public const string PageSection = "page Section";
		public const string DivPageSection = "div.Section";
		public const string StylePageSection = "page:Section";

		// Break
		public const string PageBreak = "<br clear=\"all\" style='page-break-before:always;mso-break-type:section-break' />";
		public const string Separator = "<hr align=left size=1 width=\"33%\">";
		public const string ContiniousSeparator = "<hr align=left size=1>";

		// Mht
		public const string MhtMimeVersion = "MIME-Version: 1.0";
		public const string MhtBoundary = "----=_NextPart_01C72A74.AC06D3D0";

		/// <summary>
		/// Composed at compile time, so the boundary named in the header always matches
		/// MhtBoundary.
		/// </summary>
		public const string MhtContentHeader = "Content-Type: multipart/related; boundary=\"" + MhtBoundary + "\"";
		public const string MhtContentLocation = "Content-Location: ";
		public const string MhtContentTransferEncoding = "Content-Transfer-Encoding: ";
		public const string MhtContentType = "Content-Type: ";
		public const string MhtPrefix = "3D";

		// Footnote/Endnote CSS ids
		public const string FootnoteSeparatorId = "fs";
		public const string FootnoteContinuationSeparatorId = "fcs";
		public const string EndnoteSeparatorId = "es";
		public const string EndnoteContinuationSeparatorId = "ecs";

		// CSS classes names for footnotes/endnotes section
		public const string FootnoteSeparator = "mso-footnote-separator";
		public const string FootnoteContinuationSeparator = "mso-footnote-continuation-separator";
		public const string EndnoteSeparator = "mso-endnote-separator";
		public const string EndnoteContinuationSeparator = "mso-endnote-continuation-separator";
	}

	static class XmlNamespaceRegistry
	{
		static ListDictionary _namespaces;
		static readonly object _sync = new object();

		public static ListDictionary List
		{
			get
			{
				// Double-checked locking: the table is built at most once under _sync, and later
				// reads skip the lock.
				if (_namespaces == null)
				{
					lock (_sync)
					{
						if (_namespaces == null)
						{
							_namespaces = new ListDictionary
							{
								{ "xmlns:v", "urn:schemas-microsoft-com:vml" },
								{ "xmlns:o", "urn:schemas-microsoft-com:office:office" },
								{ "xmlns:w", "urn:schemas-microsoft-com:office:word" },
								{ "xmlns", "http://www.w3.org/TR/REC-html40" }
							};
						}
					}
				}
				return _namespaces;
			}
		}
	}

	/// <summary>
	/// Class to manage images for HTML and MHT renderers.
	/// </summary>
	sealed class ImageCache
	{
		/// <summary>
		/// Maps image key to the relative URI of the written image file.
		/// </summary>
		readonly HybridDictionary _images;
		/// <summary>
		/// Maps image key to its size, boxed as SizeF. A key has no entry when the dimensions could
		/// not be read.
		/// </summary>
		readonly HybridDictionary _imageSize;
		internal const string SvgMimeType = "image/svg+xml";
		internal const string PngMimeType = "image/png";

		/// <summary>Constructs ImageCache.</summary>
		internal ImageCache()
		{
			_images = new HybridDictionary();
			_imageSize = new HybridDictionary();
		}

		/// <summary>Gets the image key for the specified area.</summary>
		/// <param name="layoutArea">The image area.</param>
		/// <param name="context">The current conext.</param>
		/// <param name="drawImage">The image to draw.</param>
		/// <returns>The image key.</returns>
		internal string GetImageKey(ILayoutArea layoutArea, RenderContext context, ImageInfo drawImage)
		{
			// Returns an empty key, with nothing cached, when the area's content does not belong
			// to an image item or the context has no image locator for it.
			if (!(layoutArea.ContentRange.Owner is IImage)) return string.Empty;
			if (context.GetImageLocator(layoutArea) == null) return string.Empty;
			// Identical image bytes give the same key, so a picture used many times is written
			// only once.
			string key = CreateImageKey(drawImage, layoutArea);
			if (_images.Contains(key))
			{
				return key;
			}
			CacheImage(key, context, drawImage, layoutArea, false);
			return key;
		}

		public string GetBackgroundImageKey(ILayoutArea layoutArea, RenderContext context)
		{
			var locator = context.GetImageLocator(layoutArea);
			if (locator == null) return "";
			var style = layoutArea.GetStyle();
			var dataviz = style.BackgroundImageValue as DataVisualizerInfo;
			// A data visualizer background is drawn only when BackgroundRepeat parses, ignoring
			// case, as a BackgroundRepeatOption. Otherwise the locator's background image data is
			// used.
			if (dataviz != null && Enum.TryParse<BackgroundRepeatOption>(layoutArea.GetStyle().BackgroundRepeat, true, out var repeatOption))
			{
				var fonts = (layoutArea.ReportItem.GetService(typeof(IFontsFactory)) as IFontsFactory) ?? GlobalFonts.Fonts;
				// The layout area's size is used only when the report item leaves both width and
				// height undefined; otherwise the item's own size, in twips, is used.
				var image = layoutArea.ReportItem.Width.IsUndefined && layoutArea.ReportItem.Height.IsUndefined ?
					GetDataVisualizerImage(dataviz, context, layoutArea.Width, layoutArea.Height, repeatOption, fonts) :
					GetDataVisualizerImage(dataviz, context, layoutArea.ReportItem.Width.ToTwips(), layoutArea.ReportItem.Height.ToTwips(), repeatOption, fonts);
				return AddImage(image);
			}

			var backgroundImage = locator.GetImageData(layoutArea, false);
			return AddImage(backgroundImage);

			string AddImage(ImageInfo image)
			{
				// Null image data or a null stream means there is no background, so the key is
				// empty.
				if (image == null || image.Stream == null) return string.Empty;

				var key = CreateImageKey(image, layoutArea);
				if (_images.Contains(key))
				{
					return key;
				}

				CacheImage(key, context, image, layoutArea, true);
				return key;
			}
		}

		internal ImageInfo GetDataVisualizerImage(DataVisualizerInfo dataVisualizer, RenderContext context, float width, float height, BackgroundRepeatOption? repeatOption = null, IFontsFactory fonts = null)
		{
			float dpiX, dpiY;
			// Falls back to 96 dpi when there is no context, no Word settings or no DPI value.
			dpiX = context?.WordSettings?.DpiX ?? 96;
			dpiY = context?.WordSettings?.DpiY ?? 96;
			// Twips are converted to pixels as twips × dpi / 1440, truncated. For example, 2880
			// twips at 96 dpi gives 192 pixels.
			return dataVisualizer.GetImage((int)(width * dpiX / 1440), (int)(height * dpiY / 1440), dpiX, dpiY, repeatOption, fonts);
		}

		public string GetResourceImageKey(string fileName, RenderContext context)
		{
			// The file name is used only to reject an empty name. The key actually used is the
			// hash computed below.
			string imageKey = Path.GetFileNameWithoutExtension(fileName);
			if (string.IsNullOrEmpty(imageKey)) return string.Empty;
			ImageInfo image = new ImageInfo(GetResource(fileName), PngMimeType);
			imageKey = CreateImageKey(image);
			if (_images.Contains(imageKey))
			{
				return imageKey;
			}
			CacheImage(imageKey, context, image);
			return imageKey;
		}

		public static Stream GetResource(string fileName)
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources." + fileName);
		}

		string CreateImageKey(ImageInfo drawImage, ILayoutArea area = null)
		{
			string key = string.Empty;
			Stream stream = drawImage.Stream;
			if (stream != null)
			{
				// The position is reset before hashing and again afterwards, so that later reads
				// in CacheImage start at the first byte.
				stream.Position = 0;
				key = HashCalculator.ComputeSimpleStringHash(stream);
				stream.Position = 0;
			}
			// An SVG is rendered per area, so the area's integer width, height and name are added
			// to the key. The same SVG in differently sized areas therefore gets separate PNG
			// files.
			if (drawImage.MimeType == SvgMimeType && area != null)
			{
				key += "_" + ((int)area.Width) + "_" + ((int)area.Height) + "_" + area.Name;
			}

			return key;
		}

		void CacheImage(string key, RenderContext context, ImageInfo drawImage, ILayoutArea area = null, bool background = false)
		{
			// When GetStreamInfo returns null because the MIME type is empty, nothing is written
			// and the key is not recorded.
			StreamInfo imgFileInfo = GetStreamInfo(drawImage, context.StreamProvider);
			Stream stream = imgFileInfo?.OpenStream();
			if (stream != null)
			{
				try
				{
					if (!stream.CanWrite)
					{
						throw new System.InvalidOperationException("Stream is not writable");
					}

					// For SVG, drawImage is replaced by a PNG rendered from the area, through the
					// renderer for the report item. The recorded size is the area's size, not
					// pixel dimensions read from the image.
					if (drawImage.MimeType == SvgMimeType && area != null)
					{
						var renderer = context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
						drawImage = background ?
							renderer.RenderBackground(area, PngMimeType, System.Drawing.SizeF.Empty) :
							renderer.Render(area, PngMimeType, System.Drawing.SizeF.Empty);
						_imageSize[key] = new System.Drawing.SizeF(area.Width, area.Height);
					}
					else
					{
						try
						{
							drawImage.Stream.Position = 0;
							// Reads the pixel dimensions of the image. If they cannot be read, no
							// size is stored and GetImageSize returns SizeF.Empty for this key.
							_imageSize[key] = ImageHelper.GetDimensions(drawImage.Stream);
						}
						catch (NotSupportedException)
						{
							// unknown mime type or invalid image file
						}
					}
					// The source is rewound both before and after copying, so the ImageInfo stream
					// stays readable by other callers.
					drawImage.Stream.Position = 0;
					drawImage.Stream.CopyTo(stream);
					drawImage.Stream.Position = 0;
				}
				finally
				{
					// The target stream is flushed and closed even when copying throws.
					if (stream != null)
					{
						stream.Flush();
						stream.Close();
					}
				}
				// The key gets a URI only after the image has been written. If the relative URI is
				// empty, the absolute URI's path and query are used instead.
				string src = context.GetRelativeUri(imgFileInfo.Uri);
				if (src.Length == 0)
				{
					src += imgFileInfo.Uri.PathAndQuery;
				}
				_images[key] = src;
			}
		}

		StreamInfo GetStreamInfo(ImageInfo drawImage, StreamProvider streamProvider)
		{
			if (string.IsNullOrEmpty(drawImage.MimeType))
			{
				return null;
			}

			// The MIME type is lowercased with the invariant culture, and SVG is mapped to PNG
			// because the image is written as a rendered PNG.
			string mimeType = drawImage.MimeType.ToLower(CultureInfo.InvariantCulture);
			if (mimeType == SvgMimeType) mimeType = PngMimeType; //image will be rendered as png

			StreamInfo imgFileInfo = streamProvider.CreateSecondaryStream(null, mimeType, GetFileExtension(mimeType));
			
			// A provider that returns no secondary stream is treated as an error rather than
			// silently skipping the image.
			if (imgFileInfo == null)
			{
				throw new System.InvalidOperationException("There is no secondary stream");
			}
			return imgFileInfo;
		}

		internal static string GetFileExtension(string mimeType)
		{
			if (mimeType == SvgMimeType) return ".png";
			// Takes everything after the first slash. For example, "image/png" gives ".png", and
			// SVG maps directly to ".png".
			string fileExtension = mimeType.Substring(mimeType.IndexOf("/") + 1);
			if (fileExtension.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
			{
				fileExtension = mimeType.Substring(mimeType.IndexOf("/") + 1);
			}
			return "." + fileExtension;
		}

		public string GetImageSrc(string key)
		{
			// Unknown keys, including the empty key returned for images that were skipped, give an
			// empty src.
			return _images.Contains(key) ? _images[key] as string : string.Empty;
		}

		public System.Drawing.SizeF GetImageSize(string key)
		{
			return !_imageSize.Contains(key) ? System.Drawing.SizeF.Empty : (System.Drawing.SizeF)_imageSize[key];
		}

		public static string SaveImage(ImageInfo image, string name, RenderContext context)
		{
			// Unlike CacheImage, this method needs a stream and a MIME type and throws if either
			// is missing. It also writes under the given name each time it is called, with no
			// caching.
			if (image == null || image.Stream == null || string.IsNullOrEmpty(image.MimeType))
			{
				throw new System.ArgumentNullException(nameof(image));
			}

			string mimeType = image.MimeType.ToLower(CultureInfo.InvariantCulture);
			if (mimeType == SvgMimeType) mimeType = PngMimeType;

			StreamInfo imgFileInfo = context.StreamProvider.CreateSecondaryStream(name, mimeType, GetFileExtension(mimeType));
			if (imgFileInfo == null)
			{
				throw new System.InvalidOperationException(Resources.GetString(ResourceKey.StreamsNullMessage));
			}

			Stream stream = imgFileInfo.OpenStream();
			if (stream == null || !stream.CanWrite)
			{
				throw new System.InvalidOperationException(Resources.GetString(ResourceKey.StreamsNullMessage));
			}

			try
			{
				// Copies from the stream's current position and then rewinds it to 0 for later
				// readers.
				image.Stream.CopyTo(stream);
				image.Stream.Position = 0;
			}
			finally
			{
				stream.Close();
			}
			// The returned value is the URI of the written file relative to the context.
			return context.GetRelativeUri(imgFileInfo.Uri);
		}
	}
}
