/*
 * Recolors a 32-bit ARGB bitmap into a premultiplied one by rebuilding every pixel from four
 * configured colors. MapPixels checks the formats, copies the source into an int array, runs the
 * per-pixel loop through a pinning overload and writes the result to the target. Each pixel's
 * largest, middle and smallest channels drive blends between the colors, and the source alpha is
 * kept and premultiplied in. The only state is the channel bytes, set by the constructors or the
 * Channel properties.
 */
namespace C1.Win.Util
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.Drawing.Imaging;

    internal class ImageRecolorer
    {
        /// <summary>
        /// Each configured color is kept as three bytes from 0 to 255 with its alpha dropped; the
        /// parameterless constructor leaves all four colors black.
        /// </summary>
        private uint blackR;        //black: red
        private uint blackG;        //black: green
        private uint blackB;        //black: blue
        private uint whiteR;        //white: red
        private uint whiteG;        //white: green
        private uint whiteB;        //white: blue
        private uint blueR;         //blue: red
        private uint blueG;         //blue: green
        private uint blueB;         //blue: blue
        private uint magentaR;      //magenta: red
        private uint magentaG;      //magenta: green
        private uint magentaB;      //magenta: blue

        private const uint thres = 3;  //incrase for smoother effect but less accurate depending on the icons

        public ImageRecolorer()
        {
        }

        public ImageRecolorer(Color cBlack, Color cWhite, Color cBlue, Color cMagenta)
            : this(cBlack.ToArgb(), cWhite.ToArgb(), cBlue.ToArgb(), cMagenta.ToArgb())
        {
        }

        /// <summary>
        /// The top byte of each packed int is ignored, so 0x80FF0000 stores red 255, green 0 and
        /// blue 0.
        /// </summary>
        public ImageRecolorer(int cBlack, int cWhite, int cBlue, int cMagenta)
        {
            blackR = (uint)((cBlack >> 16) & 0x000000ff);
            blackG = (uint)((cBlack >> 8) & 0x000000ff);
            blackB = (uint)(cBlack & 0x000000ff);
            whiteR = (uint)((cWhite >> 16) & 0x000000ff);
            whiteG =
 (uint)((cWhite >> 8) & 0x000000ff);
            whiteB = (uint)(cWhite & 0x000000ff);
            blueR = (uint)((cBlue >> 16) & 0x000000ff);
            blueG = (uint)((cBlue >> 8) & 0x000000ff);
            blueB = (uint)(cBlue & 0x000000ff);
            magentaR = (uint)((cMagenta >> 16) & 0x000000ff);
            magentaG = (uint)((cMagenta >> 8) & 0x000000ff);
            magentaB = (uint)(cMagenta & 0x000000ff);
        }

        /// <summary>
        /// The getters return opaque colors, and the setters drop the alpha of the assigned color.
        /// </summary>
        public Color ChannelBlack
        {
            get
            {
                return Color.FromArgb((int)blackR, (int)blackG, (int)blackB);
            }
            set
            {
                uint t = (uint)value.ToArgb();
                blackR = ((t >> 16) & 0x000000ff);
                blackG = (t >> 8) & 0x000000ff;
                blackB = (uint)(t & 0x000000ff);
            }
        }

        public Color ChannelWhite
        {
            get
            {
                return Color.FromArgb((int)whiteR, (int)whiteG, (int)whiteB);
            }
            set
            {
                uint t = (uint)value.ToArgb();
                whiteR = ((t >> 16) & 0x000000ff);
                whiteG = (t >> 8) & 0x000000ff;
                whiteB = (uint)(t & 0x000000ff);
            }
        }
        public Color ChannelBlue
        {
            get
            {
                return Color.FromArgb((int)blueR, (int)blueG, (int)blueB);
            }
            set
            {
                uint t = (uint)value.ToArgb();
                blueR = ((t >> 16) & 0x000000ff);
                blueG = (t >> 8) & 0x000000ff;
                blueB = (uint)(t & 0x000000ff);
            }
        }
        public Color ChannelMagenta
        {
            get
            {
                return Color.FromArgb((int)magentaR, (int)magentaG, (int)magentaB);
            }
            set
            {
                uint t = (uint)value.ToArgb();
                magentaR = ((t >> 16) & 0x000000ff);
                magentaG = (t >> 8) & 0x000000ff;
                magentaB = (uint)(t & 0x000000ff);
            }
        }

        /// <summary>
        /// The target must be premultiplied because the loop writes premultiplied values; width
        /// times height consecutive ints are copied from each Scan0.
        /// </summary>
        public void MapPixels(Bitmap srcImage, Bitmap dstImage, int width, int height)
        {
            if (srcImage == null)
            {
                throw new ArgumentNullException("srcImage");
            }
            if (dstImage == null)
            {
                throw new ArgumentNullException("dstImage");
            }
            if (srcImage.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new ArgumentException("Source image has unexpected pixel format: " + srcImage.PixelFormat + " (expected Format32bppArgb).", "srcImage");
            }
            if (dstImage.PixelFormat != PixelFormat.Format32bppPArgb)
            {
                throw new ArgumentException("Target image has unexpected pixel format: " + dstImage.PixelFormat + " (expected Format32bppPArgb).", "dstImage");
            }
            // Returning here also keeps empty arrays away from the fixed statement, which takes
            // the address of element 0.
            if (width <= 0 || height <= 0)
            {
                return;
            }

            Rectangle rc = new Rectangle(0, 0, width, height);
            BitmapData sourceData = srcImage.LockBits(rc, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int numPixels = width * height;
            int[] srcPixels = new int[numPixels];
            Marshal.Copy(sourceData.Scan0, srcPixels, 0, numPixels);
            srcImage.UnlockBits(sourceData);

            int[] dstPixels = new int[numPixels];
            mapPixels(srcPixels, dstPixels, numPixels);

            // copy the modified pixels from the int array to the dest image.
            BitmapData targetData = dstImage.LockBits(rc, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            Marshal.Copy(dstPixels, 0, targetData.Scan0, numPixels);
            dstImage.UnlockBits(targetData);
        }

        /// <summary>
        /// Pins both arrays and reads them as uint, so shifts of the alpha byte stay unsigned.
        /// </summary>
        unsafe private void mapPixels(int[] srcPixels, int[] dstPixels, int numPixels)
        {
            fixed (int* pSrc0 = &srcPixels[0],
                        pDst0 = &dstPixels[0])
            {
                uint* pSrc = (uint*)pSrc0;
                uint* pDst = (uint*)pDst0;
                mapPixels(pSrc, pDst, numPixels);
            }
        }

        //heart of the recoloring algorithm
        unsafe private void mapPixels(uint* pSrc, uint* pDst, int numPixels)
        {
            uint srcpixel, p, q;  //indecies for the 3 color channels(r,g,b) of the source and target pixels
            uint r, r1, g1, b1;

            uint* pEnd = pDst + numPixels;
            for (; pDst < pEnd; pSrc++, pDst++)
            {
                srcpixel = *pSrc;

                p = (uint)(srcpixel & 0x000000ff);  //blue
                q = (uint)(((srcpixel) & 0x0000ff00) >> 8);  //green
                r = (uint)(((srcpixel) & 0x00ff0000) >> 16);  //red

                //calc darkest|mid|lightest channel value 
                if (r > p) { uint t = p; p = r; r = t; }
                // After these swaps p is the largest channel, q the smallest and r the middle;
                // pure yellow (255, 255, 0) gives p 255, r 255 and q 0.
                if (q > p) { uint t = p; p = q; q = t; }
                if (q > r) { uint t = q; q = r; r = t; }

                //interpolate between darkest|medium|lightest and new color
                if (r < thres)
                {
                    // With the middle and smallest channels under thres, at most one channel is
                    // lit, so pure red, green and blue all blend from black toward blue by the
                    // strongest channel. The weights sum to 257 and stay unshifted, on a 16-bit
                    // scale.
                    r = p + 1;
                    r1 = blueR * r + blackR * (257 - r);
                    g1 = blueG * r + blackG * (257 - r);
                    b1 = blueB * r + blackB * (257 - r);
                }
                else
                {
                    // This is the spread of the channels; a near-gray pixel blends from black to
                    // white by brightness, so a 128 gray uses weights 129 and 128.
                    var v = p - q;
                    if (v < thres)
                    {
                        r = p + 1;
                        r1 = whiteR * r + blackR * (257 - r);
                        g1 = whiteG * r + blackG * (257 - r);
                        b1 = whiteB * r + blackB * (257 - r);
                    }
                    else
                    {
                        // v is at least thres here, so this cannot divide by zero, and p is
                        // nonzero for the division below. The weight runs from 1 when the middle
                        // equals the largest (mostly magenta, as for yellow) to 256 when the
                        // middle equals the smallest (blue).
                        r = ((p - r) * 255) / v + 1;
                        r1 = blueR * r + magentaR * (257 - r) >> 8;
                        g1 = blueG * r + magentaG * (257 - r) >> 8;
                        b1 = blueB * r + magentaB * (257 - r) >> 8;

                        // This is saturation: a full-spread pixel keeps the hue color and a
                        // washed-out one moves toward white; these two blends shift by 8 to stay
                        // between 0 and 255.
                        r = ((v) * 255 / p) + 1;
                        r1 = r1 * r + whiteR * (257 - r) >> 8;
                        g1 = g1 * r + whiteG * (257 - r) >> 8;
                        b1 = b1 * r + whiteB * (257 - r) >> 8;

                        // Like the other branches, this is left unshifted so the final step can
                        // fold in alpha.
                        r = p + 1;
                        r1 = r1 * r + blackR * (257 - r);
                        g1 = g1 * r + blackG * (257 - r);
                        b1 = b1 * r + blackB * (257 - r);
                    }
                }

                // Alpha plus one (1 to 256) scales each 16-bit channel, and the masks keep its top
                // byte, which premultiplies the color. For opaque pure red, r1 is blueR*256 +
                // blackR, and times 256 masked to 0x00ff0000 it yields exactly blueR.
                r = (srcpixel >> 24) + 1;
                *pDst = (uint)(((srcpixel & 0xff000000)) | ((r1 * r) & 0x00ff0000) | (((g1 * r) >> 8) & 0x0000ff00) |
                        ((b1 * r) >> 16));
            }
        }
    }
}
