/*
 * Stores a grid of signed byte cells addressed as (x, y) and renders it as text or as an 8-bit
 * indexed bitmap. Cells are kept as one array per row, so every accessor indexes row y first and
 * then column x. The Array property hands out those row arrays, so a caller that writes through it
 * changes the matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace zxing.microqrcode.common
{
    sealed class ByteMatrix
    {
        private sbyte[][] bytes;
        private int width;
        private int height;

        public int Height
        {
            get
            {
                return height;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
        }

        public sbyte[][] Array
        {
            get
            {
                return bytes;
            }
        }

        public ByteMatrix(int width, int height)
        {
            // Each row gets its own array of length width, and every cell starts at zero.
            bytes = new sbyte[height][];
            for (int i = 0; i < height; i++)
            {
                bytes[i] = new sbyte[width];
            }
            this.width = width;
            this.height = height;
        }

        public sbyte get_Renamed(int x, int y)
        {
            return bytes[y][x];
        }

        public void set_Renamed(int x, int y, sbyte value_Renamed)
        {
            bytes[y][x] = value_Renamed;
        }

        /// <summary>
        /// The int is cast to sbyte, so only values in that range are stored unchanged.
        /// </summary>
        public void set_Renamed(int x, int y, int value_Renamed)
        {
            bytes[y][x] = (sbyte)value_Renamed;
        }

        public void clear(sbyte value_Renamed)
        {
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    bytes[y][x] = value_Renamed;
                }
            }
        }

        public override string ToString()
        {
            var result = new StringBuilder(2 * width * height + 2);
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Cells holding 0 or 1 print as " 0" or " 1", and any other value prints as
                    // two spaces. Every cell takes two characters, and each row ends with a
                    // newline.
                    switch (bytes[y][x])
                    {
                        case 0:
                            result.Append(" 0");
                            break;
                        case 1:
                            result.Append(" 1");
                            break;
                        default:
                            result.Append("  ");
                            break;
                    }
                }
                result.Append('\n');
            }
            return result.ToString();
        }

        public Bitmap ToBitmap()
        {
            sbyte[][] matrix = Array;

            int width = Width;
            int height = Height;

            var data = new byte[width];
            // Each cell becomes a raw palette index: 0 for a zero cell and 255 for any other
            // value.
            var result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            var bmData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height),
                ImageLockMode.WriteOnly, result.PixelFormat);

            for (int j = 0; j < height; j++)
            {
                var stride = bmData.Stride;
                for (int i = 0; i < width; i++)
                    data[i] = matrix[j][i] == 0 ? (byte)0 : (byte)255;
                // Row j starts at Scan0 plus j times Stride, because Stride can exceed the width
                // when rows are padded. Only width bytes are copied for each row.
                Marshal.Copy(data, 0, new IntPtr(bmData.Scan0.ToInt64() + (long)j * bmData.Stride), data.Length);
            }

            result.UnlockBits(bmData);

            return result;
        }
    }
}
