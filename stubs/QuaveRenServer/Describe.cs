// Stand-in for the report server's describers (QuaveRen.Server.Validation.Describe), which read an
// uploaded file and make the document that describes it.
using System;
using System.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;

namespace QuaveRen.Server.Validation.Describe
{
    public static partial class DescribeImpl
    {
        static readonly Tuple<byte[], string>[] ImageSignatures =
        {
            Tuple.Create(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, "image/png"),
            Tuple.Create(new byte[] { 0xFF, 0xD8, 0xFF }, "image/jpeg"),
            Tuple.Create(new byte[] { 0x47, 0x49, 0x46, 0x38 }, "image/gif"),
            Tuple.Create(new byte[] { 0x42, 0x4D }, "image/bmp"),
            Tuple.Create(new byte[] { 0x00, 0x00, 0x01, 0x00 }, "image/x-icon"),
            Tuple.Create(new byte[] { 0x49, 0x49, 0x2A, 0x00 }, "image/tiff"),
            Tuple.Create(new byte[] { 0x4D, 0x4D, 0x00, 0x2A }, "image/tiff"),
        };

        /// <summary>An image document of the picture's type, read from its first bytes (SVG from its markup).</summary>
        public static Image DescribeImage(byte[] content)
        {
            if (content == null || content.Length == 0)
                throw new ArgumentException("The image is empty.");
            var match = ImageSignatures.FirstOrDefault(s => content.Length >= s.Item1.Length && s.Item1.SequenceEqual(content.Take(s.Item1.Length)));
            var mimeType = match?.Item2;
            if (mimeType == null && System.Text.Encoding.UTF8.GetString(content, 0, Math.Min(content.Length, 512)).Contains("<svg"))
                mimeType = "image/svg+xml";
            if (mimeType == null)
                throw new ArgumentException("The file is not an image of a known type.");
            return new Image { MimeType = mimeType };
        }
    }
}
