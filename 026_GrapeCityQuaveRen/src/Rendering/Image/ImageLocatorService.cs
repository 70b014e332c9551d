using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Image
{
	/// <summary>
	/// The purpose of this class is to encapsulate algorithm of getting image as well as location of
	/// image file, but hide the implementation details.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ImageLocatorService : IImageLocatorService
	{
		private readonly ResourceLocator _resourceLocator;
		private readonly IImageConverterService _converterService;
		private readonly Report _reportDef;

		/// <summary>
		/// The purpose of this class is to encapsulate algorithm of getting image as well as location of
		/// image file but hide the implementation details.
		/// </summary>
		/// <param name="resourceLocator">Loader of all external images.</param>
		/// <param name="converterService">Service for converting image into another formats, e.g. for vector formats.</param>
		/// <param name="reportDef">Report definition.</param>
		public ImageLocatorService(ResourceLocator resourceLocator, IImageConverterService converterService, Report reportDef)
		{
			_reportDef = reportDef;
			_resourceLocator = resourceLocator;
			_converterService = converterService;
		}

		/// <summary>
		/// Gets the data for the specified image.
		/// </summary>
		/// <param name="imgDefinition">Image definition <see cref="IImage"/>.</param>
		/// <param name="allowMetafiles">Allow or not metafiles in the result image</param>
		/// <returns>ImageInfo structure that contains image data.
		/// If allowMetafiles is false and image is Metafile, returns empty image.</returns>
		ImageInfo IImageLocatorService.GetImageData(IImage imgDefinition, bool allowMetafiles)
		{
			if (imgDefinition == null)
				return null;

			return GetImageData(new ImageLocator2(imgDefinition), allowMetafiles);
		}

		/// <summary>
		/// Gets the data for the specified layout area.
		/// </summary>
		/// <param name="area">Layout area.</param>
		/// <param name="allowMetafiles">Allow or not metafiles in the result image</param>
		/// <returns>
		/// ImageInfo structure that contains image data.
		/// If allowMetafiles is false and image is Metafile, returns empty image.
		/// </returns>
		ImageInfo IImageLocatorService.GetImageData(ILayoutArea area, bool allowMetafiles)
		{
			for (ILayoutArea tempArea = area; tempArea != null; tempArea = tempArea.Parent)
			{
				// The loop body always returns on its first pass, so only the passed area itself
				// is used; parents are never visited. A null area returns null.
				IReport report = LayoutAreaExtensions.GetReport(area);
				return GetImageData(new ImageLocator2(area.GetStyle(), IsDesignTimeOnly(area), report?.GetService(typeof(Report)) as Report), allowMetafiles);
			}

			return null;
		}

		/// <summary>
		/// Gets the data for the specified image.
		/// </summary>
		/// <param name="style">Image style <see cref="IStyle"/>.</param>
		/// <param name="allowMetafiles">Allow or not metafiles in the result image</param>
		/// <returns>ImageInfo structure that contains image data.
		/// If allowMetafiles is false and image is Metafile, returns empty image.</returns>
		ImageInfo IImageLocatorService.GetImageData(IStyle style, bool allowMetafiles)
		{
			if (style == null) return null;

			return GetImageData(new ImageLocator2(style.BackgroundImageValue, style.BackgroundImageSource), allowMetafiles);
		}

		/// <summary>
		/// Returns a key that is associated with the image.
		/// </summary>
		/// <param name="area">Layout area.</param>
		/// <returns>Key by which image is identified.</returns>
		string IImageLocatorService.GetImageKey(ILayoutArea area)
		{
			// As in GetImageData, the body returns on the first pass, so the key always comes from
			// the area itself, never from a parent.
			for (ILayoutArea tempArea = area; tempArea != null; tempArea = tempArea.Parent)
			{
				return new ImageLocator2(
					area.GetStyle(),
					IsDesignTimeOnly(area),
					LayoutAreaExtensions.GetReport(area)?.GetService(typeof(Report)) as Report).Key;
			}

			return null;
		}

		/// <summary>
		/// Returns a key that is associated with the image.
		/// </summary>
		/// <param name="image"><see cref="IImage"/> object.</param>
		/// <returns>Key by which image is identified.</returns>
		string IImageLocatorService.GetImageKey(IImage image)
		{
			if (image == null) return null;

			return new ImageLocator2(image).Key;
		}

		/// <summary>
		/// Returns a key that is associated with the image.
		/// </summary>
		/// <param name="style"><see cref="IStyle"/> object.</param>
		/// <returns>Key by which image is identified.</returns>
		string IImageLocatorService.GetImageKey(IStyle style)
		{
			if (style == null) return null;
			return new ImageLocator2(style.BackgroundImageValue, style.BackgroundImageSource).Key;
		}

		#region Image Data accessors

		//  Image can be located in document (section or page body) in style.BackgroundImage, image itself, or be used in table's background.
		//  Image can be located in directory of as embedded object in report.
		private ImageInfo GetImageData(ImageLocator2 locator, bool allowMetafiles)
		{
			if (!locator.HasValue)
			{
				Trace.TraceWarning("Utils.GetImageData: Image is undefined");
				return null;
			}

			ImageInfo imageInfo = null;
			byte[] imageData = null;
			try
			{
				imageData = GetImageBytes(locator);
			}
			catch (ArgumentException ex)
			{
				// Only data visualizer values are rewrapped; any other ArgumentException
				// propagates unchanged.
				if (locator.Value is DataVisualizerInfo info)
				{
					object arg;
					switch (info.DataVisualizerType)
					{
						case DataVisualizerType.RangeBar:
							arg = info.DataVisualizerArgs[2];
							break;
						case DataVisualizerType.DataBar:
							arg = info.DataVisualizerArgs[4];
							break;
						case DataVisualizerType.Gradient:
							arg = info.DataVisualizerArgs[1] + ", " + info.DataVisualizerArgs[2];
							break;
						case DataVisualizerType.Hatch:
							arg = info.DataVisualizerArgs[1] + ", " + info.DataVisualizerArgs[2];
							break;
						case DataVisualizerType.IconSet:
							arg = info.DataVisualizerArgs[0];
							break;
						case DataVisualizerType.RangeBarProgress:
							arg = info.DataVisualizerArgs[2];
							break;
						default:
							arg = string.Empty;
							break;
					}
					// Rethrows the resource failure with the visualizer type, source and the
					// argument naming the missing resource, keeping the original exception as
					// inner. Which argument index is used depends on the visualizer type; types
					// not listed report an empty argument.
					throw new DataVisualizerResourceException(info.DataVisualizerType, (PageReportModel.ImageSource)locator.Source, arg.ToString(), ex);
				}
				throw;
			}

			if (imageData != null)
			{
				try
				{
					// The MIME type is sniffed from the bytes, not taken from a file name or
					// source.
					imageInfo = new ImageInfo(new MemoryStream(imageData), ImageHelper.GetMimeType(imageData));
				}
				catch (Exception) { Trace.TraceError("Utils.GetImageData: error reading image data."); }

				// With metafiles disallowed, the converter decides the result when present;
				// otherwise anything not in _imageTypes, or unreadable, becomes an empty ImageInfo
				// rather than null.
				if (!allowMetafiles)
				{
					if (_converterService != null)
						imageInfo = _converterService.Convert(imageInfo);
					else if (imageInfo == null || Array.IndexOf(_imageTypes, imageInfo.MimeType) == -1)
						imageInfo = new ImageInfo();
				}
			}

			// Null here covers an undefined value, missing bytes or unreadable data; callers get
			// null, while a rejected metafile yields an empty ImageInfo instead.
			if (imageInfo == null)
				Trace.TraceError("Utils.GetImageData: failed to read image data.");

			return imageInfo;
		}

		/// <summary>
		/// Gets binary data for certain image
		/// </summary>
		/// <param name="locator">locator object</param>
		/// <returns>image data</returns>
		private byte[] GetImageBytes(ImageLocator2 locator)
		{
			if (!locator.HasValue)
			{
				Trace.TraceWarning("ImageLocatorService.GetImageBytes: locator doesn't have value.");
				return null;
			}

			byte[] data = null;
			string path;
			EmbeddedImage embededImg;

			switch (locator.Source)
			{
				case ImageSource.External:
					path = locator.Value as string;
					if (_resourceLocator != null)
					{
						Resource resource = _resourceLocator.GetResource(new ResourceInfo(path, ResourceType.Other));
						// A resource that resolves with no stream yields null bytes rather than an
						// exception.
						if (resource.Value == null)
							return null;
						data = ReadWholeStream(resource.Value);
					}
					else
						data = File.ReadAllBytes(path);
					break;
				case ImageSource.Embedded:
					//  1. Report in Report's background.
					//  2. Report refers to distant parent report definition.
					if (_reportDef == null)
					{
						Trace.TraceError("Utils.GetImageData: invalid report definition for this context.");
						break;
					}

					// The service's own report is searched first; the locator's report, set only
					// for layout areas, is the fallback when the name is not found there.
					embededImg = FindEmbededImage(_reportDef, locator.Key);
					if (embededImg == null)
					{
						if (locator.ReportDef == null)
						{
							Trace.TraceError("Utils.GetImageData: invalid report definition for this context.");
							break;
						}

						embededImg = FindEmbededImage(locator.ReportDef, locator.Key);
					}

					if (embededImg != null &&
						!string.IsNullOrEmpty(embededImg.ImageData))
					{
						try
						{
							// Embedded images are stored as base64 text; malformed text is logged
							// and leaves data null.
							data = Convert.FromBase64String(embededImg.ImageData);
						}
						catch (Exception) { Trace.TraceError("Utils.GetImageData: error reading image data."); }
					}
					else
						Trace.TraceError("Utils.GetImageData: can't access image data.");

					break;
				case ImageSource.Database:
					try
					{
						// Database images are used only when the value is already a byte array;
						// any other value type yields null.
						if (locator.Value is byte[])
							data = locator.Value as byte[];
					}
					catch (Exception) { Trace.TraceError("Utils.GetImageData: error reading image data."); }
					break;
				default:
					Trace.TraceError("Unsupported image source: '{0}'", locator.Source.ToString());
					break;
			}

			return data;
		}

		#region => ImageUtility

		private static byte[] ReadWholeStream(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (!stream.CanRead)
				throw new ArgumentException("stream is unreadable");

			if (stream.CanSeek)
			{
				using (var br = new BinaryReader(stream))
				{
					// Seekable streams are read in one call sized to Length, assuming the position
					// is at the start; disposing the reader also closes the resource stream.
					var data = new byte[stream.Length];
					br.Read(data, 0, data.Length);
					return data;
				}
			}
			else
			{
				// Non-seekable streams are read in 4096-byte chunks, growing the buffer whenever a
				// read fills it and trimming it to the bytes read at the end.
				var dataBuffer = new byte[4096];
				ReadStream(stream, ref dataBuffer, 0);
				return dataBuffer;
			}
		}

		/// <summary>
		/// Recurses once per read call, so very long non-seekable streams deepen the call stack
		/// accordingly.
		/// </summary>
		private static void ReadStream(Stream streamToRead, ref byte[] whereToStoreBytes, int readSoFar)
		{
			var read = streamToRead.Read(whereToStoreBytes, readSoFar, whereToStoreBytes.Length - readSoFar);
			if (read == 0)
			{
				Array.Resize(ref whereToStoreBytes, readSoFar);
			}
			else
			{
				// A full buffer is grown by 4096 before the next read, so a read never gets a
				// zero-length window; e.g. 4096 bytes read grows the buffer to 8192.
				if (readSoFar + read == whereToStoreBytes.Length)
				{
					Array.Resize(ref whereToStoreBytes, whereToStoreBytes.Length + 4096);  //  enlarge byte buffer, because Read filled up the whereToStoreBytes
				}
				ReadStream(streamToRead, ref whereToStoreBytes, readSoFar + read);
			}
		}

		/// <summary>
		/// Search certain image embeded in report by its name.
		/// </summary>
		/// <param name="report">Report definition</param>
		/// <param name="valueName">name of the image</param>
		/// <returns>The correspondent EmbeddedImage</returns>
		private EmbeddedImage FindEmbededImage(Report report, string valueName)
		{
			if (report == null)
				return null;

			EmbeddedImageCollection images = null;
			if (report.EmbeddedImages != null)
				images = report.EmbeddedImages;

			if (images == null)
			{
				Trace.TraceWarning("Report.EmbededImages: there are no images, embeded in this report.");
				return null;
			}

			for (int i = 0; i < report.EmbeddedImages.Count; i++)
			{
				// Names match case-insensitively with invariant culture; the first match wins when
				// names repeat.
				if (string.Compare(report.EmbeddedImages[i].Name, valueName, true, CultureInfo.InvariantCulture) == 0)
					return report.EmbeddedImages[i];
			}
			return null;
		}

		#endregion => ImageUtility

		private bool IsDesignTimeOnly(ILayoutArea area)
		{
			// The loop runs at most once and only when a report definition exists; it acts as a
			// null guard.
			for (var current = this._reportDef; current != null; current = null)
			{
				// Only sections and fixed pages honour the design-time background setting; other
				// areas always return false.
				if (area is ILayoutSection || area.ReportItem is IFixedPage)
				{
					var activeProp = _reportDef.CustomProperties["report:DesignTimeBackgroundRendering"];
					if (activeProp != null)
					{
						// The property must parse as boolean true; missing, unparseable or false
						// values leave the image shown.
						if (bool.TryParse((string) activeProp.Value, out var result) && result)
							return true;
					}
				}
			}

			return false;
		}

		#endregion //Image Data accessors

		/// <summary>
		/// Standart image types recognized by every rendering extension and fully supported in GDI+.
		/// </summary>
		private static readonly string[] _imageTypes = new[]
		{
			"image/png",
			"image/jpeg",
			"image/gif",
			"image/bmp",
		};
	}
}
