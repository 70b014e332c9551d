/*
 * Holds one glyph image per StyleGlyph value and produces recolored copies of it for any
 * foreground color. For each glyph, an alpha mask is built once from the image; each requested
 * color is then stamped into that mask to make a new bitmap, cached by glyph and color. Replacing
 * any glyph, or calling Reset, disposes the cached colored images of all glyphs. Images handed
 * over with ownership are disposed when replaced, and the owner's StyleChanged is raised on each
 * real image change.
 */
namespace C1.Win.C1ScrollBar.Style
{

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;

internal class StyleGlyphSet
{
	static private string[] glyphNames;
	static private int glyphArraySize;

	static StyleGlyphSet()
	{
		glyphNames = Enum.GetNames(typeof(StyleGlyph));
		glyphArraySize = glyphNames.Length;
	}

	static private bool TryParseName(string name, out int index)
	{
		if (!String.IsNullOrEmpty(name))
			for (int i = 1; i < glyphArraySize; ++i)
				if (name.Equals(glyphNames[i], StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return true;
				}
		index = 0;
		return false;
	}

	ScrollBarStyle styleSheet;
	Image[] images;
	/// <summary>
	/// Per slot: whether this set must dispose the image.
	/// </summary>
	BitArray ownsImageFlags;
	/// <summary>
	/// Per-slot masks built by CreateAlphaBinary; imageSize records the size each mask was built
	/// at.
	/// </summary>
	int[][] alphaBinaries;
	Size[] imageSize;

	internal StyleGlyphSet(ScrollBarStyle styleSheet)
	{
		this.styleSheet = styleSheet;
		images = new Image[glyphArraySize];
		ownsImageFlags = new BitArray(glyphArraySize, false);
		alphaBinaries = new int[glyphArraySize][];
		imageSize = new Size[glyphArraySize];
	}

	public Image this[StyleGlyph styleGlyph]
	{
		get { return images[(int)styleGlyph]; }
	}

	/// <summary>
	/// Ownership is recorded even when the same image is passed again, and a null image never
	/// counts as owned. The old image is disposed only if it was owned and differs from the new
	/// one.
	/// </summary>
	public void Update(StyleGlyph styleGlyph, Image img, bool owns)
	{
		int index = (int)styleGlyph;
		if (index > 0)
		{
			Image currentImage = images[index];
			bool currentOwnsImage = ownsImageFlags[index];
			ownsImageFlags[index] = owns && img != null;

			if (!Object.ReferenceEquals(currentImage, img))
			{
				images[index] = img;
				if (_cachedImages.Count != 0)
					ClearCache();
				
				alphaBinaries[index] = null;
				
				if (currentOwnsImage)
					currentImage.Dispose();

				styleSheet.RaiseStyleChanged();
			}
		}
	}

	public Image GetColored(StyleGlyph styleGlyph, Color foreColor)
	{
		if (foreColor.IsEmpty)
			return null;

		int index = (int)styleGlyph;
		// The color's alpha byte is dropped, so the key carries the glyph index in the top byte
		// and RGB below; for example, index 3 with color 0x606060 gives key 0x03606060.
		int color = foreColor.ToArgb() & 0xffffff;
		int key = (index << 24) | color;
		Image image;
		if (!_cachedImages.TryGetValue(key, out image))
		{
			image = images[index];
			if (image != null)
			{
				int[] alphaBinary = alphaBinaries[index];
				if (alphaBinary == null)
				{
					int cx = image.Width;
					int cy = image.Height;
					imageSize[index] = new Size(cx, cy);
					alphaBinary = CreateAlphaBinary(image, cx, cy);
					alphaBinaries[index] = alphaBinary;
				}
				// The colored bitmap is cached and owned by the set, so callers receive a shared
				// instance that ClearCache later disposes.
				image = CreateColoredImage(alphaBinary, color, imageSize[index]);
				_cachedImages.Add(key, image);
			}
		}
		return image;
	}

	/// <summary>
	/// Prefers the size recorded when the mask was built, otherwise reads the image; returns
	/// Size.Empty when no image is set.
	/// </summary>
	public Size GetSize(StyleGlyph styleGlyph)
	{
		int index = (int)styleGlyph;
		if (alphaBinaries[index] != null)
			return imageSize[index];

		Image image = images[index];
		if (image != null)
			return new Size(image.Width, image.Height);

		return Size.Empty;
	}

	internal void Reset()
	{
		if (_cachedImages.Count != 0)
			ClearCache();

		for (int index = 1; index < glyphArraySize; ++index)
		{
			alphaBinaries[index] = null;
			Image image = images[index];
			images[index] = null;
			if (ownsImageFlags[index])
				image.Dispose();
		}
		ownsImageFlags.SetAll(false);
	}


	#region Utility

	private void ClearCache()
	{
		foreach (KeyValuePair<int, Image> cache in _cachedImages)
			if (cache.Value != null)
				cache.Value.Dispose();
		
		_cachedImages.Clear();
	}

	private Dictionary<int, Image> _cachedImages = new Dictionary<int, Image>();

	/// <summary>
	/// Draws the glyph into a 32bpp premultiplied bitmap and copies its pixels out as ints, one per
	/// pixel in row order.
	/// </summary>
	private static int[] CreateAlphaBinary(Image imgSource, int cx, int cy)
	{
		int count = cx * cy;
		int[] result = new int[count];

		Bitmap ba = new Bitmap(cx, cy, PixelFormat.Format32bppPArgb);
		using (Graphics g = Graphics.FromImage(ba))
		{
			g.DrawImage(imgSource, 0, 0, cx, cy);
		}

		BitmapData bd = ba.LockBits(new Rectangle(0, 0, cx, cy),
			ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
		Marshal.Copy(bd.Scan0, result, 0, count);
		ba.UnlockBits(bd);
		ba.Dispose();

		for (int k = 0; k < count; ++k)
			result[k] = ~result[k] << 8;

		return result;
	}

	private static Image CreateColoredImage(int[] baseAlpha, int color, Size size)
	{
		int count = size.Width * size.Height;

		for (int k = 0; k < count; ++k)
			baseAlpha[k] = baseAlpha[k] & unchecked((int)0xff000000) | color;

		Bitmap result = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
		BitmapData bd = result.LockBits(new Rectangle(0, 0, size.Width, size.Height),
			ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
		Marshal.Copy(baseAlpha, 0, bd.Scan0, count);
		result.UnlockBits(bd);

		return result;
	}

	#endregion
}

} // end of namespace C1.Win.C1ScrollBar.Style
