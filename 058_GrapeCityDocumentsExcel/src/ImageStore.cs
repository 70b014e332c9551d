/*
 * Keeps a per-thread record of the images written to xl/media during a save, so identical image
 * bytes are written only once and reused by name. It also collects the distinct image formats,
 * which PackageContentTypes later lists as Default content types. SaveImage fills both stores and
 * ClearImages empties them. Because the state stays on the thread between saves, ClearImages must
 * run before a new package is written; otherwise names from an earlier package would be returned
 * without their bytes being written.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal class ImageStore
    {
        /// <summary>
        /// A ThreadStatic field initializer would not run on every thread, so both fields start
        /// null and are created lazily by the getters below.
        /// </summary>
        [System.ThreadStaticAttribute]
        private static Dictionary<string, byte[]> imagesField;
        [System.ThreadStaticAttribute]
        private static List<ImageFileFormat> formatsField;
        private static Dictionary<string, byte[]> Images
        {
            get
            {
                if (imagesField == null)
                {
                    imagesField = new Dictionary<string, byte[]>();
                }
                return imagesField;
            }
        }
        /// <summary>
        /// Numbering follows the count of stored images: with two stored, the next name is image3.
        /// </summary>
        private static int NextImageNumber
        {
            get
            {
                return Images.Count + 1;
            }
        }
        private static List<ImageFileFormat> FormatList
        {
            get
            {
                if (formatsField == null)
                {
                    formatsField = new List<ImageFileFormat>();
                }
                return formatsField;
            }
        }
        private static void AddFormat(ImageFileFormat format)
        {
            // Each format is kept only once, compared with Equals.
            if (!FormatList.Any(item => item.Equals(format)))
            {
                FormatList.Add(format);
            }
        }

        public static ImageFileFormat[] ImageFormats
        {
            get
            {
                return FormatList.ToArray();
            }
        }

        public static string SaveImage(IPackageArchive archive, GrapeCity.Documents.Excel.Drawing.OOModels.ImageData image)
        {
            // Compares byte-for-byte against every stored image; on a match the earlier name is
            // returned and nothing new is written to the archive.
            var fileName = FindImageName(image.Bytes);
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            fileName = $"image{NextImageNumber}.{image.Format.ToString()}";

            var partName = $"xl/media/{fileName}";
            IPackageEntry entry = archive.GetEntry(partName);
            using (System.IO.Stream contentStream = entry.OpenStream())
            {
                contentStream.Write(image.Bytes, 0, image.Bytes.Length);
            }

            // The key is the full part name, e.g. xl/media/image3.emf; FindImageName strips it
            // back to image3.emf.
            Images.Add(partName, image.Bytes);
            AddFormat(image.Format);
            return fileName;
        }

        public static string FindImageName(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            // A linear scan comparing full contents, so cost grows with both the number and the
            // size of stored images.
            foreach (KeyValuePair<string, byte[]> kv in Images)
            {
                var buf = kv.Value;
                if (BytesEqual(bytes, buf))
                {
                    var beginIdx = kv.Key.LastIndexOf("/", System.StringComparison.Ordinal);
                    if (beginIdx != -1)
                    {
                        return kv.Key.Substring(beginIdx + 1);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null on either side counts as unequal, and arrays of different lengths are unequal
        /// without their bytes being compared.
        /// </summary>
        private static bool BytesEqual(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return false;
            }

            if (second.Length == first.Length)
            {
                for (var i = 0; i < first.Length; i++)
                {
                    if (first[i] != second[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public static void ClearImages()
        {
            FormatList.Clear();
            Images.Clear();
        }
    }
}
