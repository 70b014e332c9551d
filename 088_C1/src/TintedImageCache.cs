using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Contains the multi-color images.
/// </summary>
internal class TintedImageCache : IDisposable
{
    /// <summary>
    /// The multi-color image caches.
    /// </summary>
    private Dictionary<string, Image> tintedImages;

    /// <summary>
    /// The images loaded from the embedded resources.
    /// </summary>
    private static Dictionary<string, Image> resourceImages = new Dictionary<string, Image>();

    /// <summary>
    /// Initializes a new instance of the TintedImageCache class.
    /// </summary>
    public TintedImageCache()
    {
        // Each instance keeps its own tinted images, while loaded resource images live in the
        // static dictionary and are shared by every instance.
        this.tintedImages = new Dictionary<string, Image>();
    }

    #region Interface

    /// <summary>
    /// Get the resource image modified its one part of colors.
    /// </summary>
    /// <param name="resourceImage">The resource image.</param>
    /// <param name="filterColor">The filter color.</param>
    /// <param name="preserveAlpha">Preserve alpha pixel value or not.</param>
    /// <returns>Returns the converted image.</returns>
    public Image GetTintedImage(Image resourceImage, Color filterColor, bool preserveAlpha = false)
    {
        // Transparent counts as "no tint", so callers get null rather than an empty image.
        if (resourceImage == null || filterColor == Color.Transparent)
        {
            return null;
        }

        // Named colours key by name and others by their channel values, so Color.Red and an ARGB
        // colour with the same channels get separate entries.
        var colorName = GetColorString(filterColor, "");
        // The key is the source image's hash code plus the colour and alpha mode, so two images
        // with equal hash codes would share tinted entries.
        var itemName = string.Format("{0}_{1}_{2}", resourceImage.GetHashCode().ToString(), colorName, preserveAlpha);

        // A hit returns the cached instance itself. Callers must not dispose it, because
        // ClearCache and RemoveImage do that.
        if (this.tintedImages.ContainsKey(itemName))
        {
            return this.tintedImages[itemName];
        }

        // The cache holds a new image for every distinct image and colour pair, and entries leave
        // only through RemoveImage or ClearCache.
        var newImage = CreateTintedImage(resourceImage, filterColor, preserveAlpha);
        this.tintedImages.Add(itemName, newImage);
        return newImage;
    }

    /// <summary>
    /// Converts the resource image to the other image modifying its one part of colors.
    /// </summary>
    /// <param name="resourceImage">The resource image.</param>
    /// <param name="filterColor">The filter color.</param>
    /// <param name="preserveAlpha">Preserve alpha pixel value or not.</param>
    /// <returns>Returns the converted image.</returns>
    public static Image CreateTintedImage(Image resourceImage, Color filterColor, bool preserveAlpha = false)
    {
        if (resourceImage == null || filterColor == Color.Transparent)
        {
            return null;
        }

        // The image is redrawn at its own size into a 32bpp ARGB buffer, so any source pixel
        // format yields one int per pixel.
        var pixelColor = GetPixelColor(
            resourceImage,
            resourceImage.Width,
            resourceImage.Height,
            preserveAlpha);

        // Only the RGB part of the filter colour is used. The alpha of every output pixel comes
        // from the mask built in GetPixelColor.
        var cValue = filterColor.ToArgb() & 0x00ffffff;

        // ConvertPixelImage writes into the pixel array in place, which is safe because
        // GetPixelColor returns a fresh array.
        return ConvertPixelImage(pixelColor, cValue, resourceImage.Size);
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Returns the image to load, not dispose.
    /// </summary>
    /// <param name="strImage">The image name.</param>
    /// <returns>The loaded image.</returns>
    public static Image LoadEmbeddedImage(string strImage)
    {
        // The image is loaded once per name and then shared, so it must never be disposed by a
        // caller.
        if (resourceImages.ContainsKey(strImage))
        {
            return resourceImages[strImage];
        }

        // Image.FromStream needs its stream to stay open for the image's lifetime, so this
        // stream is kept open alongside the shared image.
        var stream = OpenResourceStream(strImage);

        // If no resource matches, the stream is null and loading throws. Nothing is cached for
        // that name in that case.
        resourceImages[strImage] = Image.FromStream(stream);
        return resourceImages[strImage];
    }

    /// <summary>
    /// Returns the image stream to load, not dispose.
    /// </summary>
    /// <param name="image">The image name.</param>
    /// <returns>The loaded image stream.</returns>
    public static Stream OpenResourceStream(string image)
    {
        // The short name is resolved by suffix match against the manifest names, so callers need
        // not know the resource namespace prefix.
        var imageName = MatchResourceName(image);
        return Assembly.GetExecutingAssembly().GetManifestResourceStream(imageName);
    }

    /// <summary>
    /// Clears the all splited multi-color images.
    /// </summary>
    /// <param name="resourceImage">The original image which creates the splited multi-color images.</param>
    public void RemoveImage(Image resourceImage)
    {
        // Remove images of splited multi-color.
        if (this.tintedImages != null)
        {
            // The splited multi-color image's starts with original image's hash value and ends with '_'.
            var filterImageName = new
            {
                Items = string.Format("{0}_", resourceImage.GetHashCode().ToString()),
            };

            // Keys are matched with StartsWith, so only keys beginning with this image's hash
            // match. For example, "12_" does not match "412_Red".
            var removeItems = this.tintedImages.Keys
                                      .Where(x => x.StartsWith(filterImageName.Items, StringComparison.Ordinal))
                                      .ToArray();

            // The keys are copied to an array first, because removing entries while enumerating
            // Keys would throw.
            foreach (var item in removeItems)
            {
                // Each image is disposed before its entry is removed, so nothing keeps a reference
                // to the disposed bitmap.
                this.tintedImages[item].Dispose();
                this.tintedImages.Remove(item);
            }
        }
    }

    /// <summary>
    /// Clears all multi-color images.
    /// </summary>
    public void ClearCache()
    {
        if (this.tintedImages != null)
        {
            foreach (var item in this.tintedImages)
            {
                // Entries are disposed while enumerating but not removed until after the loop,
                // since Clear during enumeration would throw.
                item.Value.Dispose();
            }

            this.tintedImages.Clear();
        }
    }

    /// <summary>
    /// Converts the inputting image to the color array.
    /// </summary>
    /// <param name="image">The inputting image.</param>
    /// <param name="imageWidth">The inputting image width.</param>
    /// <param name="imageHeight">The inputting image height.</param>
    /// <param name="preserveAlpha">Preserve alpha pixel value or not.</param>
    /// <returns>Returns the color array converted by inputting image.</returns>
    private static int[] GetPixelColor(Image image, int imageWidth, int imageHeight, bool preserveAlpha)
    {
        // temporary bitmap
        var size = imageWidth * imageHeight;
        var pixelColor = new int[size];
        Bitmap tempBitmap = new Bitmap(
            imageWidth,
            imageHeight,
            PixelFormat.Format32bppArgb);

        using (Graphics tempBitmapGraphics = Graphics.FromImage(tempBitmap))
        {
            tempBitmapGraphics.DrawImage(image, 0, 0, imageWidth, imageHeight);
        }

        var tempBitmapdata = tempBitmap.LockBits(
            new Rectangle(0, 0, imageWidth, imageHeight),
            ImageLockMode.ReadOnly,
            PixelFormat.Format32bppArgb);
        // The copy assumes rows are packed with no padding. That holds for 32bpp, where the stride
        // equals width × 4.
        Marshal.Copy(tempBitmapdata.Scan0, pixelColor, 0, size);
        tempBitmap.UnlockBits(tempBitmapdata);
        tempBitmap.Dispose();

        // With preserveAlpha, each pixel's own alpha is kept as the mask and its colour is
        // ignored.
        if (!preserveAlpha)
        {
            for (int i = 0; i < size; i++)
            {
                // Nonzero pixels are inverted and shifted one byte left, so the top byte (alpha)
                // becomes 255 minus the red channel. Opaque black 0xFF000000 becomes 0xFFFFFF00
                // (fully opaque), and opaque white becomes 0 (transparent). Dark strokes therefore
                // survive as the shape, and a zero pixel stays zero.
                pixelColor[i] = pixelColor[i] == 0 ? pixelColor[i] : ~pixelColor[i] << 8;
            }
        }

        return pixelColor;
    }

    /// <summary>
    /// Converts the color array to the image.
    /// </summary>
    /// <param name="pixelColor">The pixel color array.</param>
    /// <param name="cValue">The pixel color value.</param>
    /// <param name="size">The converted image size.</param>
    /// <returns>The converted image by color array.</returns>
    private static Image ConvertPixelImage(int[] pixelColor, int cValue, Size size)
    {
        var first = size.Width * size.Height;
        for (int i = 0; i < first; i++)
        {
            // Keeps only the alpha byte from the mask and replaces RGB with the filter colour. For
            // example, mask 0x80xxxxxx with red 0xFF0000 gives 0x80FF0000.
            pixelColor[i] = (pixelColor[i] & -16777216/*0xFF000000*/) | cValue;
        }

        // Result as image.
        Bitmap resultbitmap = new Bitmap(
            size.Width,
            size.Height,
            PixelFormat.Format32bppArgb);
        BitmapData resultbitmapdata = resultbitmap.LockBits(
            new Rectangle(0, 0, size.Width, size.Height),
            ImageLockMode.WriteOnly,
            PixelFormat.Format32bppArgb);
        // The whole array is written as packed 32bpp rows, matching the layout read in
        // GetPixelColor.
        Marshal.Copy(pixelColor, 0, resultbitmapdata.Scan0, first);
        resultbitmap.UnlockBits(resultbitmapdata);

        return resultbitmap;
    }

    /// <summary>
    /// Matches inputting image name with resource image name.
    /// </summary>
    /// <param name="image">The image name to be matched.</param>
    /// <returns>The resource image name after matching.</returns>
    private static string MatchResourceName(string image)
    {
        Assembly defAssembly = Assembly.GetExecutingAssembly();
        // The leading dot makes the suffix match a whole name segment. "a.png" matches
        // "X.Images.a.png" but not "X.Images.ba.png".
        image = "." + image;
        string[] manifestResources = defAssembly.GetManifestResourceNames();
        string resourceName = string.Empty;

        for (int i = 0; i < manifestResources.Length; i++)
        {
            resourceName = manifestResources[i];
            // The first resource in manifest order wins when several names end with the same
            // suffix.
            if (resourceName.EndsWith(image, StringComparison.OrdinalIgnoreCase))
            {
                return resourceName;
            }
        }

        // An empty name makes GetManifestResourceStream return null.
        return string.Empty;
    }

    /// <summary>
    /// Splits the resource image into some images.
    /// </summary>
    /// <param name="resourceImage">The resource image.</param>
    /// <param name="arrImage">The splited array images.</param>
    private static void SpliteImages(Image resourceImage, Image[] arrImage)
    {
        if (resourceImage != null)
        {
            Bitmap image = null;
            int splitCount = arrImage.Length;
            int height = resourceImage.Height;
            // Integer division drops leftover columns. A width of 50 split 3 ways gives three
            // 16-pixel slices and ignores the last 2 pixels.
            int width = resourceImage.Width / splitCount;

            for (int j = 0; j < splitCount; j++)
            {
                // Slices use premultiplied ARGB, unlike the straight ARGB used by the tinting
                // code.
                image = new Bitmap(width, height, PixelFormat.Format32bppPArgb);

                Graphics g = Graphics.FromImage(image);

                g.DrawImage(
                    resourceImage,
                    new Rectangle(0, 0, width, height),
                    j * width, 0, width, height,
                    GraphicsUnit.Pixel);

                g.Dispose();

                arrImage[j] = image;
            }
        }
    }

    /// <summary>
    /// Get the ARGB color name string.
    /// </summary>
    /// <param name="color">The resource image color.</param>
    /// <param name="filter">The filter name string.</param>
    /// <returns>Returns name string</returns>
    private static string GetColorString(Color color, string filter)
    {
        // The filter text is used only when the colour is empty, and it is normalised here so a
        // null filter is never returned.
        if (string.IsNullOrEmpty(filter))
        {
            filter = string.Empty;
        }

        if (color.IsEmpty)
        {
            return filter;
        }

        if (color.IsNamedColor)
        {
            return color.Name;
        }

        if (color.A == 255)
        {
            // Opaque colours omit alpha from the key, so the same colour always produces the same
            // key whichever constructor made it.
            return string.Format("{0}; {1}; {2}", color.R, color.G, color.B);
        }

        return string.Format("{0}; {1}; {2}; {3}", color.A, color.R, color.G, color.B);
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// Dispose the all multi-color cached image.
    /// </summary>
    /// <param name="dispose">true to dispose this image instance; false to not</param>
    protected virtual void Dispose(bool dispose)
    {
        if (dispose)
        {
            this.ClearCache();
            // After disposal the dictionary is null. The null checks in ClearCache and RemoveImage
            // let those calls become no-ops, but GetTintedImage would throw.
            this.tintedImages = null;
        }
    }

    /// <summary>
    /// Dispose the instance
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
