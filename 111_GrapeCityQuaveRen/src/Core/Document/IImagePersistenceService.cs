/*
 * Defines how images are read from and written to streams, including an image from IPicture byte
 * data.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document
{
	public interface IImagePersistenceService
	{
		Image ImageFromStream(Stream stream);

		void ImageToStream(Image image, ImageFormat format, Stream stream);

		Image ImageFromIPictureStream(byte[] data);
	}
}
