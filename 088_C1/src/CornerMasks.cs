/*
 * Builds clipping regions that cut shaped corners out of rectangular form and popup windows, and
 * tracks which frame style the current environment calls for. The static constructor first selects
 * the mode. It then loads two mask images, slices each into four columns for the four corners, and
 * turns every pixel equal to zero into part of a corner region. CreateFormRegion and
 * CreatePopupRegion exclude those shared corner regions from a full rectangle, moving each into
 * place and back again, so the stored regions stay anchored at the origin between calls.
 */
using C1.Framework;

internal static class CornerMasks
{
	private static readonly System.Drawing.Region formTopLeft;

	private static readonly System.Drawing.Region formTopRight;

	private static readonly System.Drawing.Region formBottomLeft;

	private static readonly System.Drawing.Region formBottomRight;

	private static readonly System.Drawing.Region popupTopLeft;

	private static readonly System.Drawing.Region popupTopRight;

	private static readonly System.Drawing.Region popupBottomLeft;

	private static readonly System.Drawing.Region popupBottomRight;

	private const int FormCornerWidth = 4;

	private const int FormCornerHeight = 4;

	private const int PopupCornerWidth = 2;

	private const int PopupCornerHeight = 2;

	private static SelectionMode mode;

	static CornerMasks()
	{
		// Passing checkDwmEnabled as true makes TrySetMode assign a mode unconditionally, so mode
		// is set before any region is built. Passing dwmEnabled as false leaves the composition
		// and visual-style checks to choose between glass and themed.
		CornerMasks.TrySetMode(checkDwmEnabled: true, dwmEnabled: false);
		using (System.Drawing.Image formCornerMask = C1.Win.Ribbon.ImageUtil.LoadImage("FormCornerMask.png"))
		{
			// Columns 0 to 3 of the four-column mask become top-left, top-right, bottom-left and
			// bottom-right, in that order. Each bitmap is disposed once its region is built,
			// because the region holds only rectangles.
			using var bitmap = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(formCornerMask, 0, 4) as System.Drawing.Bitmap;
			CornerMasks.formTopLeft = CornerMasks.CreateRegionFromBitmap(bitmap);
			using var bitmap2 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(formCornerMask, 1, 4) as System.Drawing.Bitmap;
			CornerMasks.formTopRight = CornerMasks.CreateRegionFromBitmap(bitmap2);
			using var bitmap3 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(formCornerMask, 2, 4) as System.Drawing.Bitmap;
			CornerMasks.formBottomLeft = CornerMasks.CreateRegionFromBitmap(bitmap3);
			using var bitmap4 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(formCornerMask, 3, 4) as System.Drawing.Bitmap;
			CornerMasks.formBottomRight = CornerMasks.CreateRegionFromBitmap(bitmap4);
		}
		using System.Drawing.Image popupCornerMask = C1.Win.Ribbon.ImageUtil.LoadImage("PopupCornerMask.png");
		// The popup mask is sliced the same way. Its using declaration keeps the image alive until
		// the constructor ends.
		using var bitmap5 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(popupCornerMask, 0, 4) as System.Drawing.Bitmap;
		CornerMasks.popupTopLeft = CornerMasks.CreateRegionFromBitmap(bitmap5);
		using var bitmap6 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(popupCornerMask, 1, 4) as System.Drawing.Bitmap;
		CornerMasks.popupTopRight = CornerMasks.CreateRegionFromBitmap(bitmap6);
		using var bitmap7 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(popupCornerMask, 2, 4) as System.Drawing.Bitmap;
		CornerMasks.popupBottomLeft = CornerMasks.CreateRegionFromBitmap(bitmap7);
		using var bitmap8 = (System.Drawing.Bitmap)DisplayHelpers.CropColumn(popupCornerMask, 3, 4) as System.Drawing.Bitmap;
		CornerMasks.popupBottomRight = CornerMasks.CreateRegionFromBitmap(bitmap8);
	}

	private static System.Drawing.Region CreateRegionFromBitmap(System.Drawing.Bitmap bitmap)
	{
		int width = bitmap.Width;
		int height = bitmap.Height;
		// Locking as 32bpp ARGB gives one int per pixel whatever the stored format. Stride >> 2
		// turns the byte stride into a count of ints per row.
		System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		System.IntPtr scan = bitmapData.Scan0;
		int rowPitch = bitmapData.Stride >> 2;
		int pixelCount = width * height;
		int[] array = new int[pixelCount];
		System.Runtime.InteropServices.Marshal.Copy(scan, array, 0, pixelCount);
		// The pixels are copied out before UnlockBits, so the scan below reads only the managed
		// array.
		bitmap.UnlockBits(bitmapData);
		System.Drawing.Region region = new System.Drawing.Region();
		// A new Region() covers the whole plane, so it is emptied first; only then do the unions
		// below build up just the masked pixels.
		region.MakeEmpty();
		int rowStart = 0;
		for (int i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				// Only an int of exactly zero, with all four ARGB bytes zero, joins the region.
				// Example: for a row 0, 0, X, 0 of width 4, the run from 0 gives a rectangle 2
				// pixels wide, then the next run gives one 1 pixel wide at x 3.
				if (array[rowStart + j] == 0)
				{
					int runStart = j;
					do
					{
						j++;
					}
					while (j < width && array[rowStart + j] == 0);
					// Here j points one past the run, so the width of the rectangle is j - runStart.
					// The outer loop's j++ then skips a pixel that is already known to be
					// non-zero.
					region.Union(new System.Drawing.Rectangle(runStart, i, j - runStart, 1));
				}
			}
			rowStart += rowPitch;
		}
		return region;
	}

	internal static System.Drawing.Region CreateFormRegion(int width, int height, bool removePredefinedQatLocation, bool removeRtl)
	{
		// Corners are removed from the full window rectangle. The stored corner regions are
		// shared, so each Translate is undone right after its Exclude; otherwise the next call
		// would start from the shifted position.
		System.Drawing.Region region = new System.Drawing.Region(new System.Drawing.Rectangle(0, 0, width, height));
		region.Exclude(CornerMasks.formTopLeft);
		// The literal 4 equals FormCornerWidth. For a form 800 pixels wide, the top-right mask is
		// placed at x 796.
		int rightCornerX = width - 4;
		CornerMasks.formTopRight.Translate(rightCornerX, 0);
		region.Exclude(CornerMasks.formTopRight);
		CornerMasks.formTopRight.Translate(-rightCornerX, 0);
		// When removePredefinedQatLocation is true, only the top corners are cut and the bottom
		// edge stays square.
		if (!removePredefinedQatLocation)
		{
			int bottomCornerY = height - 4;
			CornerMasks.formBottomLeft.Translate(0, bottomCornerY);
			region.Exclude(CornerMasks.formBottomLeft);
			CornerMasks.formBottomLeft.Translate(0, -bottomCornerY);
			CornerMasks.formBottomRight.Translate(rightCornerX, bottomCornerY);
			region.Exclude(CornerMasks.formBottomRight);
			CornerMasks.formBottomRight.Translate(-rightCornerX, -bottomCornerY);
		}
		if (removeRtl)
		{
			region.Translate(-9, 0);
		}
		return region;
	}

	internal static System.Drawing.Region CreatePopupRegion(int width, int height)
	{
		System.Drawing.Region region = new System.Drawing.Region(new System.Drawing.Rectangle(0, 0, width, height));
		region.Exclude(CornerMasks.popupTopLeft);
		// The offsets use 2, matching PopupCornerWidth and PopupCornerHeight. A 200 by 100 popup
		// gets its bottom-right mask at (198, 98).
		int rightCornerX = width - 2;
		int bottomCornerY = height - 2;
		CornerMasks.popupTopRight.Translate(rightCornerX, 0);
		region.Exclude(CornerMasks.popupTopRight);
		CornerMasks.popupTopRight.Translate(-rightCornerX, 0);
		CornerMasks.popupBottomLeft.Translate(0, bottomCornerY);
		region.Exclude(CornerMasks.popupBottomLeft);
		CornerMasks.popupBottomLeft.Translate(0, -bottomCornerY);
		CornerMasks.popupBottomRight.Translate(rightCornerX, bottomCornerY);
		region.Exclude(CornerMasks.popupBottomRight);
		CornerMasks.popupBottomRight.Translate(-rightCornerX, -bottomCornerY);
		return region;
	}

	/// <summary>
	/// The SelectionMode values serve as four tags for the frame style that TrySetMode picked: None
	/// is glass, Single is themed, Multiple is classic and Extended is basic.
	/// </summary>
	internal static bool IsGlass => CornerMasks.mode == SelectionMode.None;

	internal static bool IsThemed => CornerMasks.mode == SelectionMode.Single;

	internal static bool IsClassic => CornerMasks.mode == SelectionMode.Multiple;

	internal static bool IsBasic => CornerMasks.mode == SelectionMode.Extended;

	/// <summary>
	/// Returns false when mode already equals the value TrySetMode assigns in the matching branch.
	/// In the Vista-or-later branch only Single is tested, so a glass mode there reports true.
	/// </summary>
	internal static bool SupportsCurrentMode(bool visualStateChanged)
	{
		if (!System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser)
		{
			if (CornerMasks.mode == SelectionMode.Multiple)
			{
				return false;
			}
		}
		else if (!DisplayHelpers.IsVistaOrLater)
		{
			if (CornerMasks.mode == SelectionMode.Extended)
			{
				return false;
			}
		}
		else if (CornerMasks.mode == SelectionMode.Single)
		{
			return false;
		}
		return true;
	}

	internal static bool TrySetMode(bool checkDwmEnabled, bool dwmEnabled)
	{
		// The branches run in priority order. Visual styles turned off give Multiple, and a system
		// before Vista gives Extended. On Vista or later, dwmEnabled, composition turned off, or
		// VisualStyleState lacking both area bits gives Single; anything else gives None. With
		// checkDwmEnabled false, the call returns false and changes nothing when the chosen mode
		// is already set; otherwise it assigns the mode and returns true.
		if (!System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser)
		{
			if (!checkDwmEnabled && CornerMasks.mode == SelectionMode.Multiple)
			{
				return false;
			}
			CornerMasks.mode = SelectionMode.Multiple;
		}
		else if (!DisplayHelpers.IsVistaOrLater)
		{
			if (!checkDwmEnabled && CornerMasks.mode == SelectionMode.Extended)
			{
				return false;
			}
			CornerMasks.mode = SelectionMode.Extended;
		}
		else if (dwmEnabled || !C1.Util.Win.Win32.DwmIsCompositionEnabled() || ((int)System.Windows.Forms.Application.VisualStyleState & 3) != 3)
		{
			if (!checkDwmEnabled && CornerMasks.mode == SelectionMode.Single)
			{
				return false;
			}
			CornerMasks.mode = SelectionMode.Single;
		}
		else
		{
			if (!checkDwmEnabled && CornerMasks.mode == SelectionMode.None)
			{
				return false;
			}
			CornerMasks.mode = SelectionMode.None;
		}
		return true;
	}
}
