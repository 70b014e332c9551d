using System;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Reads the pixel size, resolution and EXIF orientation of an image from the header of its
    /// bytes (PNG, JPEG, GIF, BMP), without decoding the image.
    /// </summary>
    internal static class ImageHeader
    {
        /// <summary>
        /// The pixel size and resolution (dots per inch; 96 when the image gives none).
        /// </summary>
        public static bool TryGetSize(byte[] b, out int width, out int height, out double dpiX, out double dpiY)
        {
            width = height = 0;
            dpiX = dpiY = 96;
            if (b == null || b.Length < 24)
                return false;
            try
            {
                if (b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                    return ReadPng(b, ref width, ref height, ref dpiX, ref dpiY);
                if (b[0] == 0xFF && b[1] == 0xD8)
                    return ReadJpeg(b, ref width, ref height, ref dpiX, ref dpiY);
                if (b[0] == (byte)'G' && b[1] == (byte)'I' && b[2] == (byte)'F')
                {
                    width = b[6] | b[7] << 8;
                    height = b[8] | b[9] << 8;
                    return true;
                }
                if (b[0] == (byte)'B' && b[1] == (byte)'M' && b.Length >= 46)
                {
                    width = BitConverter.ToInt32(b, 18);
                    height = Math.Abs(BitConverter.ToInt32(b, 22));
                    int ppmX = BitConverter.ToInt32(b, 38), ppmY = BitConverter.ToInt32(b, 42);
                    if (ppmX > 0 && ppmY > 0)
                    {
                        dpiX = ppmX * 0.0254;
                        dpiY = ppmY * 0.0254;
                    }
                    return true;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (ArgumentException)
            {
            }
            return false;
        }

        /// <summary>
        /// The size in points the image shows at (its pixels at its resolution).
        /// </summary>
        public static bool TryGetSizeInPoints(byte[] b, out float width, out float height)
        {
            width = height = 0;
            if (!TryGetSize(b, out int w, out int h, out double dx, out double dy))
                return false;
            width = (float)(w * 72.0 / dx);
            height = (float)(h * 72.0 / dy);
            return true;
        }

        /// <summary>
        /// The EXIF orientation of a JPEG image (1 to 8; 1 when it has none).
        /// </summary>
        public static int GetExifOrientation(byte[] b)
        {
            if (b == null || b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
                return 1;
            try
            {
                int p = 2;
                while (p + 4 <= b.Length && b[p] == 0xFF)
                {
                    int marker = b[p + 1];
                    int length = b[p + 2] << 8 | b[p + 3];
                    if (marker == 0xE1 && length >= 8 && b[p + 4] == (byte)'E' && b[p + 5] == (byte)'x' && b[p + 6] == (byte)'i' && b[p + 7] == (byte)'f')
                        return ReadExifOrientation(b, p + 10);
                    if (marker == 0xDA || marker == 0xD9)
                        break;
                    p += 2 + length;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            return 1;
        }

        private static int ReadExifOrientation(byte[] b, int tiff)
        {
            bool le = b[tiff] == (byte)'I';
            int U16(int i) => le ? b[i] | b[i + 1] << 8 : b[i] << 8 | b[i + 1];
            int U32(int i) => le ? b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            int ifd = tiff + U32(tiff + 4);
            int count = U16(ifd);
            for (int i = 0; i < count; i++)
            {
                int entry = ifd + 2 + i * 12;
                if (U16(entry) == 0x0112)
                {
                    int v = U16(entry + 8);
                    return v >= 1 && v <= 8 ? v : 1;
                }
            }
            return 1;
        }

        private static int BE32(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        private static bool ReadPng(byte[] b, ref int width, ref int height, ref double dpiX, ref double dpiY)
        {
            width = BE32(b, 16);
            height = BE32(b, 20);
            int p = 8;
            while (p + 12 <= b.Length)
            {
                int length = BE32(b, p);
                string type = System.Text.Encoding.ASCII.GetString(b, p + 4, 4);
                if (type == "pHYs" && length >= 9 && b[p + 16] == 1)
                {
                    int ppuX = BE32(b, p + 8), ppuY = BE32(b, p + 12);
                    if (ppuX > 0 && ppuY > 0)
                    {
                        dpiX = ppuX * 0.0254;
                        dpiY = ppuY * 0.0254;
                    }
                    break;
                }
                if (type == "IDAT" || type == "IEND" || length < 0)
                    break;
                p += 12 + length;
            }
            return width > 0 && height > 0;
        }

        private static bool ReadJpeg(byte[] b, ref int width, ref int height, ref double dpiX, ref double dpiY)
        {
            int p = 2;
            while (p + 4 <= b.Length)
            {
                if (b[p] != 0xFF)
                    return false;
                int marker = b[p + 1];
                if (marker == 0xFF)
                {
                    p++;
                    continue;
                }
                int length = b[p + 2] << 8 | b[p + 3];
                if (marker == 0xE0 && length >= 14 && b[p + 4] == (byte)'J' && b[p + 5] == (byte)'F' && b[p + 6] == (byte)'I' && b[p + 7] == (byte)'F')
                {
                    int units = b[p + 11];
                    int dx = b[p + 12] << 8 | b[p + 13], dy = b[p + 14] << 8 | b[p + 15];
                    if (dx > 0 && dy > 0 && units == 1)
                    {
                        dpiX = dx;
                        dpiY = dy;
                    }
                    else if (dx > 0 && dy > 0 && units == 2)
                    {
                        dpiX = dx * 2.54;
                        dpiY = dy * 2.54;
                    }
                }
                // SOF0..SOF15 except DHT (C4), JPG (C8) and DAC (CC) carry the frame size.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = b[p + 5] << 8 | b[p + 6];
                    width = b[p + 7] << 8 | b[p + 8];
                    return width > 0 && height > 0;
                }
                if (marker == 0xDA || marker == 0xD9)
                    return false;
                p += 2 + length;
            }
            return false;
        }
    }
}
