/*
 * Turns an image reference from the report model into a System.Drawing image for the designer
 * surface. GetImage dispatches on the image source: raw bytes for Database, a named base64 entry
 * in the report's embedded images for Embedded, and a name or path for External. External names go
 * first through a lazily cached resource locator and then fall back to the file system. Load
 * failures are traced and yield null; only an unrecognised source value throws.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using GrapeCity.QuaveRen.PageReportModel;
	using Image = System.Drawing.Image;

	internal class DesignImageLocator : IImageLocator
	{
		private readonly PageReport _pageReport;
		private ResourceLocator _resourceLocator;

		public DesignImageLocator(PageReport pageReport)
		{
			this._pageReport = pageReport;
		}

		/// <summary>
		/// Resolved on first use and cached: the report's own locator wins, otherwise one is taken
		/// from the report's site services. A null result is not cached in effect, so the lookup
		/// repeats on the next call.
		/// </summary>
		private ResourceLocator ResourceLocator
		{
			get
			{
				if (this._resourceLocator != null)
				{
					return this._resourceLocator;
				}
				if (this._pageReport == null)
				{
					return null;
				}
				if (this._pageReport.ResourceLocator != null)
				{
					return this._resourceLocator = this._pageReport.ResourceLocator;
				}
				if (this._pageReport.Site != null)
				{
					return this._resourceLocator = this._pageReport.Site.GetService(typeof(ResourceLocator)) as ResourceLocator;
				}
				return null;
			}
		}

		public Image GetImage(ImageSource imageSource, string mimeType, object value)
		{
			switch (imageSource)
			{
				case ImageSource.Database:
					return this.GetImageFromImageData(value);
				case ImageSource.Embedded:
					return this.GetEmbeddedImage(value);
				case ImageSource.External:
					return this.GetExternalImage(value);
				case ImageSource.Inherited:
					// An inherited source yields no image here.
					return null;
				default:
					throw new NotSupportedException();
			}
		}

		private Image GetExternalImage(object value)
		{
			var valueName = value == null ? null : value.ToString();
			if (string.IsNullOrEmpty(valueName))
			{
				return null;
			}
			try
			{
				if (this.ResourceLocator != null)
				{
					var resource = this.ResourceLocator.GetResource(new ResourceInfo(valueName, ResourceType.Image));
					// If the locator gives no stream, loading falls through to treating the name
					// as a file path.
					if (resource.Value != null)
					{
						return Image.FromStream(resource.Value);
					}
				}
				return File.Exists(valueName) ? Image.FromFile(valueName) : null;
			}
			catch (Exception)
			{
				Trace.TraceError("Failed to load image from '{0}'.", value);
				return null;
			}
		}

		private Image GetEmbeddedImage(object value)
		{
			var valueName = value == null ? null : value.ToString();
			if (string.IsNullOrEmpty(valueName))
			{
				return null;
			}
			var embeddedImage = this.FindEmbeddedImage(valueName);
			if (embeddedImage == null || string.IsNullOrEmpty(embeddedImage.ImageData))
			{
				return null;
			}
			Stream stream = null;
			try
			{
				stream = new MemoryStream(Convert.FromBase64String(embeddedImage.ImageData));
				var image = Image.FromStream(stream);
				// Clearing the reference keeps the finally block from closing the stream, because
				// GDI+ needs the source stream to stay open for the lifetime of an image created
				// by Image.FromStream.
				stream = null;
				return image;
			}
			catch (Exception)
			{
				Trace.TraceError("Error reading embeded image data. Unable to load image.");
				return null;
			}
			finally
			{
				stream?.Close();
			}
		}

		private Image GetImageFromImageData(object result)
		{
			if (this._pageReport == null)
			{
				return null;
			}
			var byteArray = result as byte[];
			// Any value that is not a byte array, such as a string, produces no image.
			if (result == null || byteArray == null)
			{
				return null;
			}
			Stream stream = null;
			try
			{
				stream = new MemoryStream(byteArray);
				var image = Image.FromStream(stream);
				stream = null;
				return image;
			}
			catch (Exception)
			{
				Trace.TraceError("Error creating image from image data. Unable to load image.");
				return null;
			}
			finally
			{
				stream?.Close();
			}
		}

		private EmbeddedImage FindEmbeddedImage(string valueName)
		{
			if (this._pageReport == null)
			{
				return null;
			}
			if (this._pageReport.Report.EmbeddedImages == null)
			{
				Trace.TraceInformation("Report.EmbededImages: there are no images, embeded in this report.");
				return null;
			}
			for (var idx = 0; idx < this._pageReport.Report.EmbeddedImages.Count; idx++)
			{
				// Names match case-insensitively under the invariant culture and the first match
				// wins, so "Logo" and "logo" resolve to the same entry.
				if (string.Compare(this._pageReport.Report.EmbeddedImages[idx].Name, valueName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					return this._pageReport.Report.EmbeddedImages[idx];
				}
			}
			Trace.TraceInformation("Report.EmbededImages: failed to find embeded image with name '{0}'.", valueName);
			return null;
		}
	}
}
