/*
 * Loads images from streams and saves them to streams without writing WMF or EMF output. A
 * metafile target format is replaced with PNG, a metafile source is first passed to MetafileSaver,
 * and an in-memory bitmap is saved as BMP.
 */
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	public sealed class GcImagePersistenceService : IImagePersistenceService
	{
		public static readonly IImagePersistenceService Instance =
			new GcImagePersistenceService();

		private GcImagePersistenceService()
		{
		}

		public Image ImageFromStream(Stream stream)
		{
			return Image.FromStream(stream);
		}

		public void ImageToStream(Image image, ImageFormat format, Stream stream)
		{
			if(format.Guid == ImageFormat.Wmf.Guid || format.Guid == ImageFormat.Emf.Guid)
				format = ImageFormat.Png;

			if(image.RawFormat.Guid == ImageFormat.Wmf.Guid
				|| image.RawFormat.Guid == ImageFormat.Emf.Guid)
			{
				// If MetafileSaver throws, the stack trace is logged and control falls through to
				// the plain image.Save below, using the format already switched to PNG.
				try
				{
					MetafileSaver.SaveMetafile(image, format, stream);
					return;
				}
				catch(System.Exception ex)
				{
					Trace.TraceError(ex.StackTrace);
				}
			}

			if(format.Guid == ImageFormat.MemoryBmp.Guid)
				image.Save(stream, ImageFormat.Bmp);
			else
				image.Save(stream, format);
		}

		public System.Drawing.Image ImageFromIPictureStream(byte[] data)
		{
			return null;
		}
	}
}
