/*
 * Holds one image ready to embed in an HTML email. The constructor decodes the given bytes with
 * GDI+, re-encodes them as PNG, and records a fresh GUID content ID along with the pixel size.
 * XsltExtensions caches these per file name and writes an img tag that points at cid:ContentID
 * with this width and height. TemplateProcessor later attaches Contents under the same ContentID,
 * so that reference resolves.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;


namespace Valtatia.EmailTemplate
{
    public class InlineImage
    {
        private string _ContentID;
        private string _MimeType;
        private int _Width;
        private int _Height;
        private byte[] _Contents;

        public string ContentID
        {
            get { return _ContentID; }
            set { _ContentID = value; }
        }

        public string MimeType
        {
            get { return _MimeType; }
            set { _MimeType = value;; }
        }

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        public byte[] Contents
        {
            get { return _Contents; }
            set { _Contents = value; }
        }

        /* Load an image from a byte stream and re-encode it as PNG. */
        public InlineImage(byte[] abytImageData)
        {
	            /* Make up a unique id for this image. */
            ContentID = System.Guid.NewGuid().ToString();

            /* Read in the byte stream. */
            using (MemoryStream msImageReader = new MemoryStream(abytImageData))
            {
                // Bitmap.FromStream throws on bytes GDI+ cannot decode, and XsltExtensions then
                // yields an empty string. The memory stream stays open around the bitmap because
                // GDI+ may read it while the image is in use.
                using (Bitmap bimImg = (Bitmap)Bitmap.FromStream(msImageReader))
                {
                    using (MemoryStream msImageWriter = new MemoryStream())
                    {
                        bimImg.Save(msImageWriter, ImageFormat.Png);

                        MimeType = "image/png";
                        Width = bimImg.Width;
                        Height = bimImg.Height;
                        Contents = msImageWriter.ToArray();
                    }
                }
            }
        }
    }
}
