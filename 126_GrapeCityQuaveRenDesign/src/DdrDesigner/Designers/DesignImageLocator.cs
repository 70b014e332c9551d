/*
 * Turns an image reference from a report item into a DesignImage for the designer, picking the
 * lookup by image source. Database values are raw byte arrays. Embedded values name a base64 image
 * stored in the report. External values are tried through the report's resource locator, then as a
 * file path. Each lookup builds the image with the shared fonts factory, and errors while loading
 * give null instead of an exception.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Drawing;
	using System.IO;
	using GrapeCity.QuaveRen.Core;
	using GrapeCity.QuaveRen.PageReportModel;

	internal class DesignImageLocator : IImageLocator
	{
		private readonly PageReport _pageReport;
		private readonly GrapeCity.QuaveRen.Drawing.Core.IFontsFactory _fontsFactory;

		public DesignImageLocator(PageReport pageReport, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fontsFactory)
		{
			_pageReport = pageReport;
			_fontsFactory = fontsFactory;
		}

		private ResourceLocator? _resourceLocator;
		/// <summary>
		/// Comes from the report's own locator, or else from its site's services. A null result is
		/// not cached, so the lookup runs again on later calls until it finds one.
		/// </summary>
		private ResourceLocator? ResourceLocator => _resourceLocator ??=
			_pageReport?.ResourceLocator ??
			_pageReport?.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator;

		public DesignImage GetImage(ImageSource imageSource, string mimeType, object value)
		{
			// ImageSource values not listed here throw NotSupportedException, and None gives null
			// without reading value.
			switch (imageSource)
			{
				case ImageSource.Database:
					return GetImageFromImageData(value, mimeType);
				case ImageSource.Embedded:
					return GetEmbeddedImage(value, mimeType);
				case ImageSource.External:
					return GetExternalImage(value, mimeType);
				case ImageSource.None:
					return null;
				default:
					throw new NotSupportedException();
			}
		}

		private DesignImage? GetExternalImage(object value, string mimeType)
		{
			var currentItem = value != null ? value.ToString() : null;
			if (string.IsNullOrEmpty(currentItem)) return null;
			try
			{
				// A resource found by the locator wins. If there is none, value is checked as a
				// path on disk, and a name found in neither place gives null.
				if (ResourceLocator != null)
				{
					var currentImage = ResourceLocator.GetResource(new ResourceInfo(currentItem!, ResourceType.Image));
					if (currentImage.Value != null)
						return GetDesignImage(currentImage.Value, mimeType);
				}

				return File.Exists(currentItem) ? DesignImage.FromFile(currentItem, mimeType, _fontsFactory) : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private DesignImage? GetEmbeddedImage(object value, string mimeType)
		{
			var currentItem = value != null ? value.ToString() : null;
			if (string.IsNullOrEmpty(currentItem)) return null;
			var embeddedImage = FindEmbeddedImage(currentItem);
			if (embeddedImage == null) return null;
			if (string.IsNullOrEmpty(embeddedImage.ImageData)) return null;

			Stream? imageStream = null;
			try
			{
				// Invalid base64 makes FromBase64String throw FormatException, which the catch
				// below turns into null.
				imageStream = new MemoryStream(Convert.FromBase64String(embeddedImage.ImageData));
				// The stored image's own MIME type, when set, replaces the one the caller passed.
				if (!string.IsNullOrEmpty(embeddedImage.MIMEType))
					mimeType = embeddedImage.MIMEType;
				return GetDesignImage(imageStream, mimeType);
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				// Runs on success and on failure, after GetDesignImage has returned.
				if (imageStream != null)
					imageStream.Close();
			}
		}

		private DesignImage? GetImageFromImageData(object result, string mimeType)
		{
			// Anything other than a byte array, or having no report, gives null.
			var imageData = _pageReport != null ? result as byte[] : null;
			if (result == null || imageData == null) return null;

			Stream? imageStream = null;
			try
			{
				imageStream = new MemoryStream(imageData);
				return GetDesignImage(imageStream, mimeType);
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				if (imageStream != null)
					imageStream.Close();
			}
		}

		private DesignImage GetDesignImage(Stream data, string mimeType)
		{
			return DesignImage.FromStream(data, mimeType, _fontsFactory);
		}

		private EmbeddedImage? FindEmbeddedImage(string valueName)
		{
			if (_pageReport == null) return null;
			if (_pageReport.Report.EmbeddedImages == null) return null;

			for (int iEmbed = 0; iEmbed < _pageReport.Report.EmbeddedImages.Count; iEmbed++)
			{
				// Names match case-insensitively with invariant rules, so "Logo" finds "LOGO", and
				// the first match in list order is returned.
				if (String.Compare(_pageReport.Report.EmbeddedImages[iEmbed].Name, valueName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return _pageReport.Report.EmbeddedImages[iEmbed];
			}

			return null;
		}
	}
}
