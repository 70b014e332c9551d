/*
 * Measures and draws cell text on a GDI device context, including rotated, wrapped, underlined and
 * shrink-to-fit text. GetHdc and ReleaseHdc lend out one lazily created memory DC under a lock
 * count, and GetWindowsFont and Delete hand out reference-counted GDI fonts from a cache of up to
 * 32 entries. MeasureText picks a layout routine by rotation angle. DrawText2 handles arbitrary
 * angles: it resolves a font, takes cumulative character widths, wraps lines through WrapLines and
 * a LineBreaker, and either paints each line or only writes the measured size back into bounds.
 * Callers must pair each GetHdc with ReleaseHdc and each GetWindowsFont with Delete, and must
 * select a font out of the DC before deleting it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Native
{
	public partial class WindowsGraphics : IDisposable
	{
		/// <summary>
		/// Returns the shared device context, creating a screen-compatible memory DC on first use.
		/// deviceState counts nested holders, and each call must be matched by one ReleaseHdc call.
		/// </summary>
		protected internal virtual IntPtr GetHdc(bool painting = true)
		{
			IntPtr hdc = this.deviceContext;
			if (hdc == IntPtr.Zero)
			{
				hdc = GdiNative.CreateCompatibleDC(IntPtr.Zero);
				// Records how the DC was obtained so that ReleaseHdc frees it with DeleteDC rather
				// than ReleaseDC.
				this.deviceState2 = WindowsGraphics.DeviceState2.CompatibleDC;
				this.deviceContext = hdc;
				this.deviceState = 1;
			}
			else
			{
				// The DC is already held, so only the lock count rises and nested callers share
				// the same handle.
				this.deviceState++;
			}
			return hdc;
		}

		/// <summary>
		/// Undoes one GetHdc. With a count of 0 it does nothing, and above 1 it only decrements. On
		/// the last release it frees the DC according to its kind and clears deviceContext, so the
		/// next GetHdc creates a new one. Example: two GetHdc calls leave a count of 2; the first
		/// release leaves 1 and the second deletes the DC.
		/// </summary>
		protected internal virtual void ReleaseHdc()
		{
			int timesLocked = this.deviceState;
			if (timesLocked != 0)
			{
				if (timesLocked != 1)
				{
					this.deviceState = timesLocked - 1;
				}
				else
				{
					this.deviceState = 0;
					IntPtr hdc = this.deviceContext;
					if (hdc != IntPtr.Zero)
					{
						WindowsGraphics.DeviceState2 dcKind = this.deviceState2;
						// DCs made by GetHdc are compatible DCs and are deleted with DeleteDC. Any
						// other kind is returned through ReleaseDC with a null window handle.
						if (dcKind == WindowsGraphics.DeviceState2.CompatibleDC)
						{
							GdiNative.DeleteDC(hdc);
						}
						else
						{
							TextDrawer.ReleaseDC(IntPtr.Zero, hdc);
						}
					}
					this.deviceContext = IntPtr.Zero;
					return;
				}
			}
		}

		/// <summary>
		/// Converts the font size to pixels at the device's vertical DPI and writes it into font
		/// before the lookup, so cache keys compare pixel sizes. A hit raises the entry's
		/// ReferenceCount and returns the shared WindowsFont. A miss creates a GDI font and caches
		/// it while fewer than 32 entries exist; otherwise the font is returned uncached.
		/// </summary>
		public WindowsFont GetWindowsFont(Font font, int angle = 0, bool roundingSize = true)
		{
			int pixelSize = font.GetFontSizeInPixels(this.DeviceDpiY, roundingSize);
			font.Size = pixelSize;
			font.Reset((FontAttributes)(-2147482368));
			WindowsGraphics.DeviceState[] cachedFonts = this.deviceStates._innerArray;
			int cachedFontSize = this.deviceStates._size;
			// The scan starts at the last hit (entryCount) and walks backwards with wraparound, so
			// a repeated request matches on the first comparison. Example: with 5 entries and
			// entryCount 2, the slots are checked in the order 2, 1, 0, 4, 3.
			int index = this.entryCount;
			for (int i = 0; i < cachedFontSize; i++)
			{
				if (cachedFonts[index].Angle == angle && cachedFonts[index].FontKey.Equals(ref font, true))
				{
					this.entryCount = index;
					cachedFonts[index].ReferenceCount++;
					WindowsFont cachedFont = cachedFonts[index].CachedFont;
					// A cached entry must belong to this WindowsGraphics, because its cacheIndex
					// refers to this instance's deviceStates.
					if ((object)cachedFont.graphics != (object)this)
					{
						throw new InvalidOperationException("SOMETHING WRONG WITH THE CACHED WINDOWS_FONT");
					}
					return cachedFont;
				}
				index--;
				if (index < 0)
				{
					index = cachedFontSize - 1;
				}
			}
			IntPtr hfont;
			// When IsFontExisted reports the face missing, the GDI font is built from
			// font.Fallback() instead, but the cache key stays the requested font.
			if (this.IsFontExisted(font.Name))
			{
				hfont = font.CreateGdi32Font(angle, pixelSize);
			}
			else
			{
				hfont = font.Fallback().CreateGdi32Font(angle, pixelSize);
			}
			// The cache holds at most 32 entries. The new entry's index equals the old size, and
			// that index is stored in the font as cacheIndex.
			if (cachedFontSize != 32)
			{
				WindowsFont windowsFont = new WindowsFont(this, hfont, angle, cachedFontSize);
				this.deviceStates.Add(new WindowsGraphics.DeviceState
				{
					CachedFont = windowsFont,
					Angle = angle,
					ReferenceCount = 1,
					FontKey = font
				});
				this.entryCount = cachedFontSize;
				return windowsFont;
			}
			// The cache is full, so the font gets cacheIndex -1, and Delete destroys its handle
			// directly instead of counting references.
			return new WindowsFont(this, hfont, angle, -1);
		}

		/// <summary>
		/// The base implementation accepts every name, so the fallback branch in GetWindowsFont
		/// runs only when an override returns false.
		/// </summary>
		public virtual bool IsFontExisted(string name)
		{
			return true;
		}

		/// <summary>
		/// Releases one reference taken by GetWindowsFont. An uncached font (cacheIndex below 0)
		/// has its GDI handle deleted at once. A cached font drops to zero references and stays in
		/// the cache for reuse, except when the cache is full, in which case one entry is evicted.
		/// </summary>
		public void Delete(WindowsFont font)
		{
			int index = font.cacheIndex;
			if (index < 0)
			{
				if (font.handle != IntPtr.Zero)
				{
					GdiNative.DeleteObject(font.handle);
					font.handle = IntPtr.Zero;
				}
				return;
			}
			WindowsGraphics.DeviceState[] cachedFonts = this.deviceStates._innerArray;
			int references = cachedFonts[index].ReferenceCount - 1;
			cachedFonts[index].ReferenceCount = references;
			int cachedFontSize = this.deviceStates._size;
			if (references == 0 && cachedFontSize == 32)
			{
				// The scan starts at index, whose count was just set to zero, so it stops on its
				// first step and the released entry itself is the one removed.
				int l = 1;
				int j = index;
				while (l < cachedFontSize)
				{
					if (cachedFonts[j].ReferenceCount == 0)
					{
						index = j;
						break;
					}
					j++;
					if (j == cachedFontSize)
					{
						j = 0;
					}
					l++;
				}
				// The loop below relies on RemoveAt moving later entries down one slot in the same
				// inner array. Example: evicting slot 10 of 32 moves slots 11–31 to 10–30, and
				// each moved font's cacheIndex drops by one so it still names its own slot.
				this.deviceStates.RemoveAt(index);
				cachedFontSize--;
				// Keeps the starting point of the lookup scan inside the shrunken cache.
				if (this.entryCount >= cachedFontSize)
				{
					this.entryCount = cachedFontSize - 1;
				}
				for (int k = index; k < cachedFontSize; k++)
				{
					cachedFonts[k].CachedFont.cacheIndex--;
				}
				if (font.handle != IntPtr.Zero)
				{
					GdiNative.DeleteObject(font.handle);
				}
				// After eviction the font counts as uncached with a zero handle, so a second
				// Delete on it takes the first branch and does nothing.
				font.cacheIndex = -1;
				font.handle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// XOR flips the SingleLine bit, so the bit is set in the result exactly when it was clear
		/// in the input. Every other bit passes through by value into DrawingTextFormat.
		/// </summary>
		internal static DrawingTextFormat ToDrawingTextFormat(TextFormatFlags a)
		{
			a ^= TextFormatFlags.SingleLine;
			return (DrawingTextFormat)a;
		}

		/// <summary>
		/// Makes flag combinations consistent before layout. HorizontalFill forces SingleLine and
		/// turns vertical justify or distributed into Bottom. Vertical justify or distributed, or
		/// the absence of SingleLine, clears further bits, and NoPrefix is always added.
		/// </summary>
		private static void NormalizeTextFlags(ref TextFormatFlags a)
		{
			if ((a & TextFormatFlags.HorizontalFill) != TextFormatFlags.Default)
			{
				if ((a & (TextFormatFlags.VerticalDistributed | TextFormatFlags.VerticalJustify)) != TextFormatFlags.Default)
				{
					a = (a & ~(TextFormatFlags.VerticalDistributed | TextFormatFlags.VerticalJustify)) | TextFormatFlags.Bottom;
				}
				a &= (TextFormatFlags)4611686018427387903L;
				a |= TextFormatFlags.SingleLine;
			}
			if ((a & (TextFormatFlags.VerticalDistributed | TextFormatFlags.VerticalJustify)) != TextFormatFlags.Default)
			{
				a &= (TextFormatFlags)(-4611686018427387905L);
			}
			if ((a & TextFormatFlags.SingleLine) == TextFormatFlags.Default)
			{
				a &= (TextFormatFlags)(-4611686018427387905L);
			}
			a |= TextFormatFlags.NoPrefix;
		}

		/// <summary>
		/// Returns the pixel width of text drawn with font and passes the height from DrawText out
		/// through fontHeight. The rectangle starts unbounded, and its width is read back after the
		/// call.
		/// </summary>
		internal int MeasureText(string text, ref Font font, TextFormatFlags textRenderFlags, Theme theme, out int fontHeight)
		{
			WindowsFont windowsFont;
			// Subtracting 1 from the byte and comparing as unsigned accepts only the values 1 and
			// 2. A value of 0 wraps to a huge number and means a plain font.
			bool isThemeFont = (uint)((byte)font._themeFont - 1) <= 1u;
			if (isThemeFont)
			{
				Font themedFont = font;
				(theme ?? Theme.Default).GetRenderFont((IWorkbook)null, ref themedFont);
				windowsFont = this.GetWindowsFont(themedFont, 0, true);
			}
			else
			{
				windowsFont = this.GetWindowsFont(font, 0, true);
			}
			IntPtr hdc = this.GetHdc(true);
			IntPtr hgdiobj = GdiNative.SelectObject(hdc, windowsFont.handle);
			Rect rect = new Rect(0, 0, int.MaxValue, int.MaxValue);
			fontHeight = TextDrawer.DrawText(hdc, text, text.Length, ref rect, (uint)((ulong)((ulong)textRenderFlags | 1024uL)), null);
			// The previous object is selected back before the DC is released and the font deleted,
			// so the GDI font is never deleted while still selected.
			GdiNative.SelectObject(hdc, hgdiobj);
			this.ReleaseHdc();
			this.Delete(windowsFont);
			return rect.Width;
		}

		/// <summary>
		/// Uses the same theme-font test as MeasureText. Theme fonts are resolved through theme or
		/// Theme.Default, and any other font is returned as given.
		/// </summary>
		internal static Font ResolveRenderFont(Font font, Theme theme)
		{
			bool isThemeFont = (uint)((byte)font._themeFont - 1) <= 1u;
			Font result;
			if (isThemeFont)
			{
				result = font;
				(theme ?? Theme.Default).GetRenderFont((IWorkbook)null, ref result);
			}
			else
			{
				result = font;
			}
			return result;
		}

		/// <summary>
		/// Measures cell content. Rich text, either existing or rebuilt from the unformatted text
		/// when ShouldUseRichText says so, goes to MeasureRichTextSize. Empty or failed content
		/// gets width 0. Otherwise a measuring layout pass fills rect: -90, 0 and 90 degrees use
		/// DrawFormattedText, 255 uses stacked text, and any other angle uses DrawText2.
		/// </summary>
		public SizeInt MeasureText(Workbook workbook, ref FormatResult content, SizeInt size, ref WindowsGraphics.TextPaintingData textPainting, TextFormatFlags textFormatFlags = TextFormatFlags.Default)
		{
			RichText richText = content._richText;
			if (ShouldUseRichText(workbook, ref textPainting))
			{
				richText = new RichText(content.UnformattedText);
				richText.Format(ref textPainting.Font);
			}
			bool hasRichText = richText != null && !string.IsNullOrEmpty(richText.Text);
			SizeInt result;
			if (hasRichText)
			{
				result = MeasureRichTextSize(workbook, richText, size, ref textPainting, textFormatFlags);
			}
			else
			{
				double fontSize = textPainting.Font.Size;
				double zoomFactor = textPainting.ZoomFactor;
				if (zoomFactor != 1.0)
				{
					// textPainting is passed by reference, so the zoomed size is put back at each
					// exit of this branch and the caller sees its original font size.
					textPainting.Font.Size = ZoomFontSize(fontSize, zoomFactor);
				}
				bool isEmpty = !content._success || string.IsNullOrEmpty(content._unformattedText);
				if (isEmpty)
				{
					// A negative height asks for a height: it becomes the preferred row height of
					// the font. Otherwise the given height is kept.
					if (size.Height < 0)
					{
						WindowsFont windowsFont = this.GetWindowsFont(textPainting.Font, 0, true);
						int preferredRowHeight = this.GetPreferredRowHeight(windowsFont);
						this.Delete(windowsFont);
						size.Height = preferredRowHeight;
					}
					textPainting.Font.Size = fontSize;
					size.Width = 0;
					result = size;
				}
				else
				{
					Rect rect = new Rect(0, 0, size.Width, size.Height);
					WindowsGraphics.NormalizeTextFlags(ref textFormatFlags);
					textFormatFlags &= (TextFormatFlags)3819052484010180592L;
					// Every layout routine below is called with paint false, so it writes the
					// measured size into rect instead of drawing.
					IntPtr hdc = this.GetHdc(false);
					int rotation = textPainting.TextRotation;
					switch (rotation)
					{
					case -90:
					case 0:
					case 90:
						DrawFormattedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, false);
						break;
					case 255:
						DrawStackedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, false);
						break;
					default:
						this.DrawText2(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, false);
						break;
					}
					this.ReleaseHdc();
					textPainting.Font.Size = fontSize;
					result = new SizeInt(rect.Width, rect.Height);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns cumulative pixel extents for up to 32768 characters of text, measured with
		/// whatever font is currently selected into deviceContext, so GetHdc and a font selection
		/// must come first. The array is the shared ScratchIndices buffer, so it may be longer than
		/// the text and is overwritten by the next call. DrawText2 uses the count written into
		/// lineCount as the number of measured characters.
		/// </summary>
		internal int[] GetCharWidths(string text, out SizeInt wholeSize, out int lineCount)
		{
			int[] widths = this.ScratchIndices;
			int length = System.Math.Min(32768, text.Length);
			if (length > widths.Length)
			{
				// The buffer grows to max(length, min(16384, 2 × old)). Example: old 100 and
				// length 500 give 500; old 10000 and length 12000 give 16384.
				this.ScratchIndices = (widths = new int[System.Math.Max(length, System.Math.Min(16384, widths.Length << 1))]);
			}
			lineCount = 0;
			wholeSize = default(SizeInt);
			GdiNative.GetTextExtentExPoint(this.deviceContext, text, length, int.MaxValue, ref lineCount, widths, ref wholeSize);
			return widths;
		}

		/// <summary>
		/// Splits text into lines paragraph by paragraph and measures each line. The returned size
		/// is the rotated bounding box of the block, and lineCount and totalHeight are summed over
		/// the unrotated line heights.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe DynamicArray<WindowsGraphics.TextLine> WrapLines(IntPtr hdc, WindowsFont font, char* cs, int charCount, ref WindowsGraphics.LineBreaker lineBreaker, double cos, double sin, int[] clusters, int maxWidth, int fontHeight, bool ignoreIndent, out Size size, out int lineCount, out int totalHeight)
		{
			// Acos returns an angle in [0, π], so the sign of the rotation is dropped. The
			// bounding box of a rectangle rotated by θ has the same width and height as one
			// rotated by −θ.
			double angle = System.Math.Acos(cos);
			double absSin = System.Math.Abs(sin);
			lineCount = 0;
			totalHeight = 0;
			int maxLineWidth = 0;
			int maxLineHeight = 0;
			DynamicArray<WindowsGraphics.TextLine> result = new DynamicArray<WindowsGraphics.TextLine>(0);
			lineBreaker.CountParagraphs();
			SizeInt sizeInt = default(SizeInt);
			Size empty = Size.Empty;
			double minX;
			double maxX;
			double minY;
			double maxY;
			while (true)
			{
				int paragraphLength;
				int paragraphStart = lineBreaker.NextParagraph(out paragraphLength);
				if (paragraphStart == -1)
				{
					break;
				}
				// An empty paragraph, such as a blank line, still takes one line of fontHeight and
				// adds a zero-length TextLine.
				if (paragraphLength == 0)
				{
					lineCount++;
					totalHeight += fontHeight;
					result.Add(new WindowsGraphics.TextLine(paragraphStart, 0, 0, fontHeight));
					if (ignoreIndent)
					{
						empty.Height += (double)fontHeight;
					}
					continue;
				}
				int paragraphEnd = paragraphStart + paragraphLength;
				int lineStart = paragraphStart;
				int lineLength;
				// The cumulative width before the paragraph start is passed as the base, so widths
				// taken from clusters are measured from that start.
				int nextStart = lineBreaker.FindLineBreak(cs, clusters, ref lineStart, (paragraphStart == 0) ? 0 : clusters[paragraphStart - 1], charCount, maxWidth, paragraphLength, out lineLength, false);
				while (true)
				{
					// When a single line covers all measured characters, the last cumulative
					// extent already gives its width, and GetTextExtentPoint32 is not called.
					if (lineLength == charCount)
					{
						sizeInt = new SizeInt(clusters[charCount - 1], fontHeight);
					}
					else
					{
						GdiNative.GetTextExtentPoint32(hdc, cs + lineStart, lineLength, ref sizeInt);
					}
					totalHeight += sizeInt.Height;
					lineCount++;
					int lineWidth;
					int lineHeight;
					// In this mode the unrotated block (widest line by summed heights) is
					// collected, and each line also gets its own rotated bounding box.
					if (ignoreIndent)
					{
						if (empty.IsEmpty)
						{
							empty = new Size((double)sizeInt.Width, (double)sizeInt.Height);
						}
						else
						{
							empty.Width = System.Math.Max(empty.Width, (double)sizeInt.Width);
							empty.Height += (double)sizeInt.Height;
						}
						Point[] corners = GeometryHelper.Rotate(new GrapeCity.Drawing.Rectangle(0.0, 0.0, (double)sizeInt.Width, (double)sizeInt.Height), angle);
						GeometryHelper.MinMax(corners, out minX, out maxX, out minY, out maxY);
						lineWidth = (int)System.Math.Ceiling(maxX - minX);
						maxLineWidth = System.Math.Max(maxLineWidth, lineWidth);
						lineHeight = (int)System.Math.Ceiling(maxY - minY);
						maxLineHeight = System.Math.Max(maxLineHeight, lineHeight);
					}
					else
					{
						lineWidth = (int)System.Math.Ceiling((double)sizeInt.Width * cos);
						if (lineWidth > maxLineWidth)
						{
							maxLineWidth = lineWidth;
						}
						// Projected line height. Example: width 100 at 30° (sin 0.5, cos 0.866)
						// with ascent 12 gives ceil(50 + 10.39) = 61, and the projected width is
						// ceil(86.6) = 87.
						lineHeight = (int)System.Math.Ceiling((double)sizeInt.Width * absSin + (double)font.GetOutlineTextMetric().otmTextMetrics.tmAscent * cos);
						if (lineHeight > maxLineHeight)
						{
							maxLineHeight = lineHeight;
						}
					}
					result.Add(new WindowsGraphics.TextLine(lineStart, lineLength, lineWidth, lineHeight));
					// The paragraph is finished once the next break reaches its end, and the outer
					// loop then fetches the next paragraph.
					if (nextStart >= paragraphEnd)
					{
						break;
					}
					lineStart = nextStart;
					nextStart = lineBreaker.FindLineBreak(cs, clusters, ref lineStart, clusters[nextStart - 1], charCount, maxWidth, paragraphEnd - nextStart, out lineLength, false);
				}
			}
			if (!ignoreIndent)
			{
				size = new Size((double)maxLineWidth, (double)maxLineHeight);
			}
			else
			{
				// The whole unrotated block is rotated once, so the size covers the full rotated
				// area and not just the widest line.
				Point[] array = GeometryHelper.Rotate(new GrapeCity.Drawing.Rectangle(default(Point), empty), angle);
				GeometryHelper.MinMax(array, out minX, out maxX, out minY, out maxY);
				size = new Size(maxX - minX, maxY - minY);
			}
			return result;
		}

		/// <summary>
		/// Lays out text at an arbitrary rotation. With paint true it draws glyphs and underlines.
		/// With paint false it only computes the size and stores it into bounds. Negative bounds
		/// sizes request measurement along that axis.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe void DrawText2(IntPtr hdc, ref FormatResult content, ref Rect bounds, ref WindowsGraphics.TextPaintingData textPainting, TextFormatFlags flags, Workbook workbook, bool paint = true)
		{
			bool isLayout = (flags & TextFormatFlags.Layout) != TextFormatFlags.Default;
			bool widthNegative = bounds.Width < 0;
			bool heightNegative = bounds.Height < 0;
			// A measuring call with both sizes negative first measures at unbounded width to get
			// the natural width, then continues with that width.
			if (!paint && widthNegative && heightNegative)
			{
				Rect measureRect = new Rect(0, 0, int.MaxValue, System.Math.Abs(bounds.Height));
				this.DrawText2(hdc, ref content, ref measureRect, ref textPainting, flags, workbook, false);
				bounds.Width = measureRect.Width;
			}
			int rotation = textPainting.TextRotation;
			// Degrees to radians. slope is the vertical change of a baseline per horizontal pixel,
			// and several placement formulas below divide by it.
			double radians = (double)rotation * 0.017453292519943295;
			double sin = System.Math.Sin(radians);
			double absSin = System.Math.Abs(sin);
			double cos = System.Math.Cos(radians);
			double slope = -sin / cos;
			bounds.Width = System.Math.Abs(bounds.Width);
			bounds.Height = System.Math.Abs(bounds.Height);
			Rect layoutRect = new Rect(bounds);
			Rect contentRect = textPainting.GetContentRect(ref layoutRect);
			if (paint && textPainting.IgnoreMultipleLinesIndent)
			{
				flags |= TextFormatFlags.NoClipping;
			}
			int[] charWidths = null;
			int charCount = 0;
			int lineHeight = 0;
			Font font = textPainting.ResolveFont(workbook, paint);
			WindowsFont windowsFont = this.GetWindowsFont(font, rotation, true);
			IntPtr oldFont = GdiNative.SelectObject(hdc, windowsFont.handle);
			if (paint)
			{
				ApplyTextColor(ref font._color);
			}
			// LayoutWrappedText decides whether the text goes through DrawAlignedText and may
			// supply scale, charWidths, charCount and lineHeight. When it leaves charWidths null,
			// they are measured below.
			TextFormatFlags layoutFlags = flags & (TextFormatFlags)(-4611686018427387905L);
			int availableHeight = contentRect.Height;
			bool useAlignedDrawing;
			double scale;
			LayoutWrappedText(ref content, rotation, paint, ref availableHeight, ref layoutFlags, out useAlignedDrawing, out scale, ref charWidths, ref charCount, ref lineHeight);
			if (useAlignedDrawing)
			{
				DrawAlignedText(hdc, workbook, windowsFont, ref textPainting, rotation, ref layoutRect, ref contentRect, flags, content._dynamicSpacePositions);
			}
			else
			{
				bool positive = rotation >= 0;
				// Justify and distributed alignment are not used for slanted text: positive angles
				// fall back to the default alignment and negative angles to Right.
				if ((flags & (TextFormatFlags.HorizontalJustify | TextFormatFlags.HorizontalDistributed)) != TextFormatFlags.Default)
				{
					if (positive)
					{
						flags &= ~(TextFormatFlags.HorizontalJustify | TextFormatFlags.HorizontalDistributed);
					}
					else
					{
						flags = (flags & ~(TextFormatFlags.HorizontalJustify | TextFormatFlags.HorizontalDistributed)) | TextFormatFlags.Right;
					}
				}
				if ((flags & TextFormatFlags.ShrinkToFit) != TextFormatFlags.Default)
				{
					// Both sizes are negative, so the recursive call measures the natural text
					// size. The smaller of the width and height scales is kept and capped at 1.0,
					// so text can shrink but never grow.
					Rect fitRect = new Rect(0, 0, -2147483647, -2147483647);
					this.DrawText2(hdc, ref content, ref fitRect, ref textPainting, flags & (TextFormatFlags)(-4611686018427387905L), workbook, false);
					scale = ComputeShrinkScale(bounds.Width, fitRect.Width);
					double heightScale = ComputeShrinkScale(bounds.Height, fitRect.Height);
					if (scale > heightScale)
					{
						scale = heightScale;
					}
					if (scale > 1.0)
					{
						scale = 1.0;
					}
				}
				string text = content.UnformattedText;
				// The scaled font is selected before the previous one is released, so the released
				// font is no longer selected when Delete may destroy it.
				if (scale != 1.0)
				{
					Font scaledFont = font;
					scaledFont._fontSize = ZoomFontSize(scaledFont._fontSize, scale);
					WindowsFont previousFont = windowsFont;
					windowsFont = this.GetWindowsFont(scaledFont, rotation, true);
					GdiNative.SelectObject(hdc, windowsFont.handle);
					this.Delete(previousFont);
				}
				IntPtr underlinePen = IntPtr.Zero;
				IntPtr oldPen = IntPtr.Zero;
				// A Single underline is not drawn by the pen code below; only the other styles
				// are.
				UnderlineStyle underline = font._fontUnderline;
				if (underline == UnderlineStyle.Single)
				{
					underline = UnderlineStyle.None;
				}
				bool singleLine = (flags & TextFormatFlags.SingleLine) != TextFormatFlags.Default;
				if (charWidths == null)
				{
					SizeInt wholeSize;
					charWidths = this.GetCharWidths(text, out wholeSize, out charCount);
					lineHeight = wholeSize.Height;
				}
				// At least one line is counted even when the content is shorter than one line.
				int visibleLines = System.Math.Max(1, contentRect.Height / lineHeight);
				if (!paint && visibleLines == 1 && charCount > 0)
				{
					// When measuring a single line, the content width becomes the full text width
					// (the last cumulative extent).
					contentRect.RightEdge = contentRect.LeftEdge + charWidths[charCount - 1];
				}
				int fontHeight = lineHeight;
				OUTLINETEXTMETRIC outlineTextMetric = windowsFont.GetOutlineTextMetric();
				// Half the underline thickness (at least 1) times |slope| is added to each line's
				// height. Example: thickness 2 at 45° (slope −1) adds 1.
				int underscoreSize = (int)((double)System.Math.Max(1, (int)outlineTextMetric.otmsUnderscoreSize) * System.Math.Abs(slope) / 2.0);
				lineHeight += underscoreSize;
				int underlineExtent;
				int underlinePosition;
				int underlineThickness;
				int underlineSpacing;
				if (underline != UnderlineStyle.None)
				{
					underlineExtent = GetUnderlineMetrics(underline, windowsFont, fontHeight, out underlineThickness, out underlinePosition);
					underlinePen = CreateBrush(ref font._color, underlineThickness, out oldPen);
					if (underline != UnderlineStyle.Double)
					{
						// Styles other than Double add vertical room for the slanted underline,
						// and when measuring the content grows by that room for every visible
						// line.
						underlineSpacing = (int)System.Math.Round(absSin * (double)underlineExtent);
						lineHeight += underlineSpacing;
						if (!paint)
						{
							contentRect.BottomEdge += visibleLines * underlineSpacing;
						}
					}
					else
					{
						underlineSpacing = 0;
					}
				}
				else
				{
					underlineExtent = (underlinePosition = (underlineThickness = (underlineSpacing = 0)));
				}
				int ascent = outlineTextMetric.otmTextMetrics.tmAscent;
				// Alignment only matters while painting; measuring treats both as Default.
				TextFormatFlags verticalAlignment = paint ? (flags & (TextFormatFlags)1441151880758558732L) : TextFormatFlags.Default;
				TextFormatFlags horizontalAlignment = paint ? (flags & (TextFormatFlags)792633534417207299L) : TextFormatFlags.Default;
				bool diagonal = (flags & TextFormatFlags.DiagonalLine) != TextFormatFlags.Default;
				// This is the horizontal shift needed to move the ascent off a diagonal edge.
				// Example: ascent 12 at 45° gives 12.
				int diagonalOffset = diagonal ? (int)System.Math.Round(ascent / System.Math.Abs(slope), MidpointRounding.AwayFromZero) : 0;
				bool hashIfMissing = (flags & TextFormatFlags.HashIfMissingHorizontal) != TextFormatFlags.Default;
				int extraWidth = (int)System.Math.Round(lineHeight * absSin, MidpointRounding.AwayFromZero) + (int)System.Math.Round(textPainting.BorderSize / absSin, MidpointRounding.AwayFromZero);
				// When measuring with a negative height, lines wrap at the content width.
				// Otherwise they wrap at the length of slanted baseline that fits the height.
				// Example: height 100, ascent 12 at 30° gives (100 − 10.39) / 0.5 ≈ 179.
				int wrapWidth = heightNegative ? contentRect.Width : (int)System.Math.Round((System.Math.Max(lineHeight, contentRect.Height) - ascent * cos) / absSin, MidpointRounding.AwayFromZero);
				if (wrapWidth <= 0 && paint)
				{
					wrapWidth = 1;
				}
				if (wrapWidth > 0)
				{
					// This is the horizontal advance between successive lines. Example: lineHeight
					// 20 gives 40 at 30° and −40 at −30°. signedStep flips the negative case, so
					// both give 40.
					int lineStep = (int)System.Math.Round(lineHeight / sin, MidpointRounding.AwayFromZero);
					fixed (char* textPtr = text)
					{
						bool isCJK = workbook._workbookSet.LanguagePackage.IsCJK();
						WindowsGraphics.LineBreaker lineBreaker = new WindowsGraphics.LineBreaker(textPtr, text.Length, singleLine, isCJK);
						lineBreaker.CountParagraphs();
						int limitWidth = wrapWidth;
						// With IgnoreMultipleLinesIndent, multi-line text wraps at the cell width
						// because the block is rotated as a whole.
						if (textPainting.IgnoreMultipleLinesIndent && !singleLine)
						{
							limitWidth = bounds.Width;
						}
						Size textSize;
						int lineCount;
						int totalHeight;
						DynamicArray<WindowsGraphics.TextLine> lines = this.WrapLines(hdc, windowsFont, textPtr, charCount, ref lineBreaker, cos, sin, charWidths, limitWidth, lineHeight, textPainting.IgnoreMultipleLinesIndent, out textSize, out lineCount, out totalHeight);
						textPainting.Height = totalHeight;
						WindowsGraphics.TextLine[] textLines = lines._innerArray;
						int textHeight = (int)System.Math.Round(textSize.Height, MidpointRounding.AwayFromZero);
						int textWidth = (int)System.Math.Round(textSize.Width, MidpointRounding.AwayFromZero);
						int signedStep = positive ? lineStep : (-lineStep);
						int stepsWidth = signedStep * lineCount;
						int spanWidth = textWidth + stepsWidth - signedStep;
						if (!paint)
						{
							// Measured width: the block width plus one lineStep per extra line,
							// plus extraWidth and the horizontal padding. The
							// IgnoreMultipleLinesIndent block is already rotated, so its size is
							// used as it is.
							bounds.Width = (textPainting.IgnoreMultipleLinesIndent ? textWidth : (textWidth + System.Math.Abs(lineStep) * (lineCount - 1) + extraWidth + textPainting.Horizontal));
							bounds.Height = (textPainting.IgnoreMultipleLinesIndent ? textHeight : (textHeight + textPainting.Vertical));
						}
						else if (hashIfMissing && singleLine && textHeight > contentRect.Height)
						{
							// Single-line text taller than the content area is handed to
							// DrawAlignedText instead of being drawn slanted.
							Rect hashRect = textPainting.GetContentRect(ref layoutRect);
							DrawAlignedText(hdc, workbook, windowsFont, ref textPainting, rotation, ref layoutRect, ref hashRect, flags, content._dynamicSpacePositions);
						}
						else
						{
							int x = layoutRect.LeftEdge;
							int y;
							// The unrotated block is aligned inside bounds, and its origin is then
							// rotated about the cell center by −radians to get the start point.
							if (textPainting.IgnoreMultipleLinesIndent)
							{
								Point center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
								Point origin = new Point(contentRect.X, contentRect.Y);
								if (verticalAlignment == TextFormatFlags.VerticalCenter)
								{
									origin.Y += (bounds.Height - totalHeight) / 2;
								}
								else if (verticalAlignment == TextFormatFlags.Bottom)
								{
									origin.Y = bounds.Bottom - totalHeight;
								}
								if (horizontalAlignment == TextFormatFlags.HorizontalCenter)
								{
									int maxLineWidth = this.GetMaxLineWidth(lines, charWidths);
									origin.X += (bounds.Width - maxLineWidth) / 2;
								}
								else if (horizontalAlignment == TextFormatFlags.Right)
								{
									int maxLineWidth = this.GetMaxLineWidth(lines, charWidths);
									origin.X = bounds.Right - maxLineWidth;
								}
								origin = GeometryHelper.Rotate(center, origin, -radians);
								x = (int)origin.X;
								y = (int)origin.Y;
							}
							else
							{
								if (horizontalAlignment == TextFormatFlags.HorizontalCenter)
								{
									if (positive)
									{
										if (diagonal)
										{
											int diagonalWidth = layoutRect.Width + (int)System.Math.Ceiling(layoutRect.Height / slope);
											if (verticalAlignment == TextFormatFlags.Default)
											{
												x -= (int)System.Math.Round((layoutRect.Height - textHeight) / slope);
											}
											else if (verticalAlignment == TextFormatFlags.VerticalCenter)
											{
												x -= (int)System.Math.Round((layoutRect.Height - textHeight) / 2 / slope);
											}
											x += (diagonalWidth - stepsWidth) / 2;
										}
										else
										{
											// The slanted span is centered but never starts left
											// of the layout rectangle.
											x += (layoutRect.Width - spanWidth) / 2;
											if (x < layoutRect.LeftEdge)
											{
												x = layoutRect.LeftEdge;
											}
										}
									}
									else if (diagonal)
									{
										int diagonalWidth = layoutRect.Width - (int)System.Math.Ceiling(layoutRect.Height / slope);
										if (verticalAlignment == TextFormatFlags.VerticalCenter)
										{
											x = layoutRect.RightEdge - textWidth - (diagonalWidth - stepsWidth) / 2 - (int)System.Math.Ceiling((layoutRect.Height - textHeight) / 2 / slope);
											x -= diagonalOffset;
										}
										else if (verticalAlignment == TextFormatFlags.Bottom)
										{
											x = layoutRect.RightEdge - textWidth - (diagonalWidth - stepsWidth) / 2;
											x -= diagonalOffset;
										}
										else
										{
											x = layoutRect.LeftEdge + diagonalWidth - (diagonalWidth - stepsWidth) / 2;
										}
									}
									else
									{
										x += (layoutRect.Width - textWidth + (int)System.Math.Round(lineHeight * absSin, MidpointRounding.AwayFromZero)) / 2;
									}
								}
								else if (horizontalAlignment == TextFormatFlags.Right)
								{
									if (positive)
									{
										if (diagonal)
										{
											if (verticalAlignment == TextFormatFlags.Default)
											{
												x = layoutRect.RightEdge + (int)System.Math.Round((lineHeight + underlineExtent) / slope, MidpointRounding.AwayFromZero);
											}
											else if (verticalAlignment == TextFormatFlags.VerticalCenter)
											{
												x = layoutRect.RightEdge + (int)System.Math.Round((layoutRect.Height + textHeight) / 2 / slope, MidpointRounding.AwayFromZero) + textWidth;
											}
											else
											{
												x = layoutRect.RightEdge + (int)System.Math.Round(layoutRect.Height / slope, MidpointRounding.AwayFromZero) + textWidth;
											}
										}
										else
										{
											x = layoutRect.RightEdge;
										}
										x -= spanWidth + textPainting.Right + (int)System.Math.Round(lineHeight * absSin, MidpointRounding.AwayFromZero);
									}
									else if (diagonal)
									{
										if (verticalAlignment == TextFormatFlags.Default)
										{
											x = layoutRect.RightEdge - (int)System.Math.Ceiling((layoutRect.Height - textPainting.PaddingVertical) / System.Math.Abs(slope));
										}
										else if (verticalAlignment == TextFormatFlags.VerticalCenter)
										{
											x = layoutRect.RightEdge - (int)System.Math.Ceiling((layoutRect.Height - textPainting.PaddingVertical + textHeight) / 2 / System.Math.Abs(slope));
										}
										else
										{
											x = layoutRect.RightEdge - textWidth;
										}
										x -= diagonalOffset + textPainting.Right;
									}
									else
									{
										x = layoutRect.RightEdge - textWidth - textPainting.Right;
									}
								}
								else if (horizontalAlignment == TextFormatFlags.HorizontalJustify || horizontalAlignment == TextFormatFlags.HorizontalDistributed)
								{
									if (positive)
									{
										x += (layoutRect.Width - textWidth - (int)System.Math.Round(lineHeight * absSin, MidpointRounding.AwayFromZero)) / 2;
									}
									else if (diagonal)
									{
										x = layoutRect.RightEdge - textWidth - diagonalOffset - textPainting.Right;
									}
									else
									{
										x = layoutRect.RightEdge - textWidth - textPainting.Right;
									}
								}
								else if (positive)
								{
									if (diagonal)
									{
										if (verticalAlignment == TextFormatFlags.Default)
										{
											x -= (int)System.Math.Round((layoutRect.Height - textHeight) / slope);
										}
										else if (verticalAlignment == TextFormatFlags.VerticalCenter)
										{
											x -= (int)System.Math.Round((layoutRect.Height - textHeight) / 2 / slope);
										}
										x += diagonalOffset;
									}
									x += textPainting.Left;
								}
								else
								{
									if (diagonal)
									{
										if (verticalAlignment == TextFormatFlags.VerticalCenter)
										{
											x += (int)System.Math.Ceiling((layoutRect.Height - textHeight) / 2 / slope);
										}
										else if (verticalAlignment == TextFormatFlags.Bottom)
										{
											x += (int)System.Math.Ceiling((layoutRect.Height - textHeight) / slope);
										}
										x += diagonalOffset + (int)System.Math.Round(ascent * cos, MidpointRounding.AwayFromZero);
									}
									x += textPainting.Left + -lineStep * (lineCount - 1) + (int)System.Math.Round(ascent * absSin, MidpointRounding.AwayFromZero);
								}
								// For positive angles the start point lies textHeight below the
								// top, less the rotated ascent, because the text rises from there.
								// Negative angles start at the top plus padding.
								if (verticalAlignment == TextFormatFlags.Default)
								{
									y = (positive ? (layoutRect.TopEdge + textHeight + textPainting.Top - (int)System.Math.Ceiling(ascent * cos)) : (layoutRect.TopEdge + textPainting.Top));
								}
								else if (verticalAlignment == TextFormatFlags.VerticalCenter)
								{
									y = (positive ? (layoutRect.BottomEdge - (layoutRect.Height - textHeight) / 2 - (int)System.Math.Ceiling(ascent * cos)) : (layoutRect.TopEdge + (layoutRect.Height - textHeight) / 2));
								}
								else
								{
									y = (positive ? (layoutRect.BottomEdge - (int)System.Math.Ceiling(ascent * cos) - textPainting.Bottom) : (layoutRect.BottomEdge - textHeight - textPainting.Bottom));
								}
							}
							// The breaker is rewound after WrapLines consumed its paragraphs.
							lineBreaker.Reset();
							for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
							{
								// Empty lines are skipped entirely, including the lineStep advance
								// at the end of the loop.
								if (textLines[lineIndex].Length == 0)
								{
									continue;
								}
								int offsetX;
								int offsetY;
								if (textPainting.IgnoreMultipleLinesIndent)
								{
									if (positive)
									{
										offsetX = (int)System.Math.Abs(lineHeight * lineIndex * sin);
										offsetY = (int)System.Math.Abs(lineHeight * lineIndex * cos);
									}
									else
									{
										offsetX = -(int)System.Math.Abs(lineHeight * lineIndex * sin);
										offsetY = (int)System.Math.Abs(lineHeight * lineIndex * cos);
									}
								}
								else if (horizontalAlignment == TextFormatFlags.HorizontalCenter || horizontalAlignment == TextFormatFlags.HorizontalJustify || horizontalAlignment == TextFormatFlags.HorizontalDistributed)
								{
									// Each line is shifted along its own slanted baseline by half
									// the gap to the widest line. Example: textWidth 100 and a
									// line of 60 give offsetX 20, and at 30° (slope −0.577)
									// offsetY is −12.
									offsetX = (textWidth - textLines[lineIndex].Width) / 2;
									offsetY = (int)System.Math.Round(offsetX * slope, MidpointRounding.AwayFromZero);
								}
								else if (horizontalAlignment == TextFormatFlags.Right)
								{
									offsetX = textWidth - textLines[lineIndex].Width;
									offsetY = (int)System.Math.Round(offsetX * slope, MidpointRounding.AwayFromZero);
								}
								else
								{
									offsetX = (offsetY = 0);
								}
								if (paint)
								{
									bool clip = (flags & TextFormatFlags.NoClipping) == TextFormatFlags.Default;
									// A Layout flag suppresses glyph output but still lets the
									// underline code run with isLayout.
									if (!isLayout)
									{
										GdiNative.ExtTextOut(hdc, x + offsetX, y + offsetY, clip ? DrawTextOptions.Clipped : default(DrawTextOptions), ref layoutRect, textPtr + textLines[lineIndex].Start, textLines[lineIndex].Length, IntPtr.Zero);
									}
									if (underline != UnderlineStyle.None)
									{
										int lineY = y + offsetY;
										int startY = lineY;
										int lineX = x + offsetX;
										int startX = lineX;
										DrawUnderline(ref lineX, ref lineY, fontHeight, textLines[lineIndex].Width, underlinePosition, rotation, ref underline, underlineThickness, isLayout);
										// DrawUnderline may move the point it is given, and the
										// same shift is carried into x and y for the following
										// lines.
										y += lineY - startY;
										x += lineX - startX;
									}
								}
								if (!textPainting.IgnoreMultipleLinesIndent)
								{
									// Each line starts lineStep further along x, so the lines form
									// parallel slanted rows.
									x += lineStep;
								}
							}
						}
					}
				}
				// The old pen is restored before the underline pen is deleted, so a selected pen
				// is never deleted.
				if (underlinePen != IntPtr.Zero)
				{
					GdiNative.SelectObject(hdc, oldPen);
					GdiNative.DeleteObject(underlinePen);
				}
			}
			// The original font is restored before the last WindowsFont, which is the scaled one
			// when scaling happened, is released.
			GdiNative.SelectObject(hdc, oldFont);
			this.Delete(windowsFont);
		}

		/// <summary>
		/// clusters holds cumulative extents, so a line's width is the extent at its last character
		/// minus the extent just before its start, or the extent at its last character alone when
		/// it starts at 0. Example: with clusters [5, 11, 18, 24], a line at start 2 with length 2
		/// is 24 − 11 = 13 wide.
		/// </summary>
		private int GetMaxLineWidth(DynamicArray<WindowsGraphics.TextLine> sizes, int[] clusters)
		{
			int maxWidth = 0;
			for (int i = 0; i < sizes._size; i++)
			{
				WindowsGraphics.TextLine line = sizes._innerArray[i];
				if (line.Length != 0)
				{
					int lastIndex = line.Start + line.Length - 1;
					if (line.Start == 0)
					{
						maxWidth = clusters[lastIndex];
					}
					else
					{
						int previousIndex = line.Start - 1;
						maxWidth = System.Math.Max(clusters[lastIndex] - clusters[previousIndex], maxWidth);
					}
				}
			}
			return maxWidth;
		}

		/// <summary>
		/// The extra space is internal leading minus the underline offset, floored at 0, and a font
		/// with zero internal leading adds nothing. Example: line height 20, leading 3 and offset 1
		/// give 22; with offset 5 the result is 20.
		/// </summary>
		public int GetPreferredRowHeight(WindowsFont windowsFont)
		{
			int lineHeight = windowsFont.GetLineHeight();
			int internalLeading = windowsFont.GetInternalLeading();
			int extra = System.Math.Max(0, (internalLeading == 0) ? 0 : (internalLeading - windowsFont.GetUnderlineOffset()));
			return lineHeight + extra;
		}

		/// <summary>
		/// Works like GetCharWidths on a raw pointer, with no 32768 cap, and passes maxHeight as
		/// the maximum extent. Like GetCharWidths, it uses deviceContext with the currently
		/// selected font and shares the ScratchIndices buffer.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe int[] GetCharPositions(char* textPtr, int textLength, int maxHeight, out int lineCount, out int fontHeight)
		{
			int[] positions = this.ScratchIndices;
			if (textLength > positions.Length)
			{
				this.ScratchIndices = (positions = new int[System.Math.Max(textLength, System.Math.Min(16384, positions.Length << 1))]);
			}
			SizeInt sizeInt = default(SizeInt);
			lineCount = 0;
			GdiNative.GetTextExtentExPoint(this.deviceContext, textPtr, textLength, maxHeight, ref lineCount, positions, ref sizeInt);
			fontHeight = sizeInt.Height;
			return positions;
		}
	}
}
