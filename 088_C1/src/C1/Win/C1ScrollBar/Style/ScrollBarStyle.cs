/*
 * Holds one scroll-bar look in four tables and fills them with a fixed gray default set: numeric
 * constants, fill brushes, line colors and glyph images. Each table keeps a back reference to this
 * object and calls RaiseStyleChanged whenever one of its entries really changes, so StyleChanged
 * listeners hear of every edit. BeginUpdate and EndUpdate nest a counter that silences those
 * calls. Refresh wraps its full rebuild in such a pair, so the whole reload yields at most one
 * StyleChanged. Dispose empties the brush, color and glyph tables, which releases the GDI+ objects
 * they hold.
 */
namespace C1.Win.C1ScrollBar.Style
{
using System;
using System.Drawing;
using System.IO;

internal class ScrollBarStyle : IDisposable
{
	private StyleConstSet constSet;
	private StyleBrushSet brushSet;
	private StyleColorSet colorSet;
	private StyleGlyphSet glyphSet;
	/// <summary>
	/// Nesting depth of BeginUpdate calls; while it is above zero, RaiseStyleChanged does nothing.
	/// </summary>
	private int suspendCount;

	public ScrollBarStyle()
	{
		// The four tables are built before Refresh because their setters call back into
		// RaiseStyleChanged on this instance.
		constSet = new StyleConstSet(this);
		brushSet = new StyleBrushSet(this);
		colorSet = new StyleColorSet(this);
		glyphSet = new StyleGlyphSet(this);
		// Runs inside a Begin/EndUpdate pair, so construction ends with a single StyleChanged
		// attempt, which reaches no one since no handler can be attached yet.
		Refresh();
	}

	public void Dispose()
	{
		// Pushes the suspend count so high that any later table edit stays silent, since each
		// EndUpdate only lowers the count by one.
		suspendCount = 1000000;
		brushSet.Reset();
		colorSet.Reset();
		glyphSet.Reset();
	}

	public StyleConstSet ConstSet
	{
		get { return constSet; }
	}

	public StyleBrushSet BrushSet
	{
		get { return brushSet; }
	}

	public StyleColorSet ColorSet
	{
		get { return colorSet; }
	}

	public StyleGlyphSet GlyphSet
	{
		get { return glyphSet; }
	}

	public event EventHandler StyleChanged;

	/// <summary>
	/// Calls may nest; each must be matched by an EndUpdate before StyleChanged can fire again.
	/// </summary>
	public void BeginUpdate()
	{
		++suspendCount;
	}

	/// <summary>
	/// Only the call that takes the count from 1 to 0 raises StyleChanged, once, whatever was
	/// edited meanwhile, even nothing. Example: Begin, Begin, End leaves 1 and stays silent; the
	/// next End sets 0 and raises. With the count already at 0 the call does nothing.
	/// </summary>
	public void EndUpdate()
	{
		if (suspendCount > 1)
			--suspendCount;
		else if (suspendCount != 0)
		{
			suspendCount = 0;
			RaiseStyleChanged();
		}
	}

	/// <summary>
	/// Called by the tables after each real change; while updates are suspended the notice is
	/// dropped rather than queued, which is why EndUpdate raises its own event to cover them.
	/// </summary>
	internal void RaiseStyleChanged()
	{
		if (suspendCount == 0 && StyleChanged != null)
			StyleChanged(this, EventArgs.Empty);
	}

	/// <summary>
	/// Drops every current value and reloads the built-in defaults, firing StyleChanged once at the
	/// end unless an outer BeginUpdate is still pending.
	/// </summary>
	public void Refresh()
	{
		BeginUpdate();
		RefreshConstSet();
		RefreshBrushSet();
		RefreshColorSet();
		RefreshGlyphSet();
		EndUpdate();
	}

	private void RefreshConstSet()
	{
		// Clear zeroes every slot silently, so any constant not assigned below reads as 0.
		ConstSet.Clear();
		ConstSet[StyleConst.ButtonSize] = 16;
		ConstSet[StyleConst.MinThumbSize] = 18;
		ConstSet[StyleConst.ThumbPaddingAlong] = 0;
		ConstSet[StyleConst.ThumbPaddingAside] = 0;
		ConstSet[StyleConst.MarginAlong] = 0;
		ConstSet[StyleConst.MarginInner] = 1;
		ConstSet[StyleConst.MarginOuter] = 1;
		ConstSet[StyleConst.ArrowScrollInterval] = 50;
		ConstSet[StyleConst.TrackScrollInterval] = 50;
		ConstSet[StyleConst.FirstScrollDelay] = 500;
		ConstSet[StyleConst.AnimationDuration] = 250;
	}

	private void RefreshBrushSet()
	{
		// Reset disposes cached brushes and empties all colors and sources first. A slot given
		// emptyColor below therefore has neither color nor source, and StyleBrushSet.GetBrush
		// returns null for it.
		BrushSet.Reset();

		System.Drawing.Color backgroundColor = Color.FromArgb(240, 240, 240);
		System.Drawing.Color marginInnerColor = Color.White;
		System.Drawing.Color buttonHotColor = Color.FromArgb(218, 218, 218);
		System.Drawing.Color buttonPressedColor = Color.FromArgb(96, 96, 96);
		System.Drawing.Color thumbNormalColor = Color.FromArgb(205, 205, 205);
		System.Drawing.Color thumbPressedColor = Color.FromArgb(166, 166, 166);
		System.Drawing.Color thumbHoverColor = Color.FromArgb(192, 192, 192);
		System.Drawing.Color trackPressedColor = Color.FromArgb(96, 96, 96);
		System.Drawing.Color emptyColor = Color.Empty;

		// Horizontal and vertical variants of each part receive the same color.
		BrushSet.SetColor(StyleBrush.HBackground, backgroundColor);
		BrushSet.SetColor(StyleBrush.VBackground, backgroundColor);

		BrushSet.SetColor(StyleBrush.HMarginInner, marginInnerColor);
		BrushSet.SetColor(StyleBrush.VMarginInner, marginInnerColor);

		BrushSet.SetColor(StyleBrush.HButtonNormal, emptyColor);
		BrushSet.SetColor(StyleBrush.VButtonNormal, emptyColor);
		BrushSet.SetColor(StyleBrush.HButtonHot, buttonHotColor);
		BrushSet.SetColor(StyleBrush.VButtonHot, buttonHotColor);
		BrushSet.SetColor(StyleBrush.HButtonPressed, buttonPressedColor);
		BrushSet.SetColor(StyleBrush.VButtonPressed, buttonPressedColor);
		BrushSet.SetColor(StyleBrush.HButtonDisabled, emptyColor);
		BrushSet.SetColor(StyleBrush.VButtonDisabled, emptyColor);
		BrushSet.SetColor(StyleBrush.HButtonHover, emptyColor);
		BrushSet.SetColor(StyleBrush.VButtonHover, emptyColor);

		BrushSet.SetColor(StyleBrush.HThumbNormal, thumbNormalColor);
		BrushSet.SetColor(StyleBrush.VThumbNormal, thumbNormalColor);
		BrushSet.SetColor(StyleBrush.HThumbHot, thumbPressedColor);
		BrushSet.SetColor(StyleBrush.VThumbHot, thumbPressedColor);
		BrushSet.SetColor(StyleBrush.HThumbPressed, trackPressedColor);
		BrushSet.SetColor(StyleBrush.VThumbPressed, trackPressedColor);
		BrushSet.SetColor(StyleBrush.HThumbHover, thumbHoverColor);
		BrushSet.SetColor(StyleBrush.VThumbHover, thumbHoverColor);

		BrushSet.SetColor(StyleBrush.HTrackNormal, emptyColor);
		BrushSet.SetColor(StyleBrush.VTrackNormal, emptyColor);
		BrushSet.SetColor(StyleBrush.HTrackHot, emptyColor);
		BrushSet.SetColor(StyleBrush.VTrackHot, emptyColor);
		BrushSet.SetColor(StyleBrush.HTrackPressed, emptyColor);
		BrushSet.SetColor(StyleBrush.VTrackPressed, emptyColor);
		BrushSet.SetColor(StyleBrush.HTrackDisabled, emptyColor);
		BrushSet.SetColor(StyleBrush.VTrackDisabled, emptyColor);
		BrushSet.SetColor(StyleBrush.HTrackHover, emptyColor);
		BrushSet.SetColor(StyleBrush.VTrackHover, emptyColor);
	}

	private void RefreshColorSet()
	{
		// Reset disposes cached brushes and pens; entries left at Color.Empty make GetPen and
		// GetBrush return null.
		ColorSet.Reset();

		System.Drawing.Color arrowGlyphNormalColor = Color.FromArgb(96, 96, 96);
		System.Drawing.Color arrowGlyphPressedColor = Color.White;
		System.Drawing.Color arrowGlyphDisabledColor = Color.FromArgb(191, 191, 191);

		System.Drawing.Color arrowGlyphHotColor = Color.FromArgb(32, 32, 32);
		System.Drawing.Color thumbGripNormalColor = Color.FromArgb(121, 121, 121);

		System.Drawing.Color thumbGripHotColor = Color.FromArgb(48, 48, 48);
		System.Drawing.Color thumbGripPressedColor = Color.White;

		System.Drawing.Color emptyColor = Color.Empty;

		ColorSet[StyleColor.ArrowGlyphNormal] = arrowGlyphNormalColor;
		ColorSet[StyleColor.ArrowGlyphHot] = arrowGlyphHotColor;
		ColorSet[StyleColor.ArrowGlyphPressed] = arrowGlyphPressedColor;
		ColorSet[StyleColor.ArrowGlyphDisabled] = arrowGlyphDisabledColor;
		// The hover state reuses the normal glyph color rather than the hot one.
		ColorSet[StyleColor.ArrowGlyphHover] = arrowGlyphNormalColor;

		ColorSet[StyleColor.ButtonBorderNormal] = emptyColor;
		ColorSet[StyleColor.ButtonBorderHot] = emptyColor;
		ColorSet[StyleColor.ButtonBorderPressed] = emptyColor;
		ColorSet[StyleColor.ButtonBorderDisabled] = emptyColor;
		ColorSet[StyleColor.ButtonBorderHover] = emptyColor;
	
		ColorSet[StyleColor.ButtonCornerNormal] = emptyColor;
		ColorSet[StyleColor.ButtonCornerHot] = emptyColor;
		ColorSet[StyleColor.ButtonCornerPressed] = emptyColor;
		ColorSet[StyleColor.ButtonCornerDisabled] = emptyColor;
		ColorSet[StyleColor.ButtonCornerHover] = emptyColor;

		ColorSet[StyleColor.ThumbBorderNormal] = emptyColor;
		ColorSet[StyleColor.ThumbBorderHot] = emptyColor;
		ColorSet[StyleColor.ThumbBorderPressed] = emptyColor;
		ColorSet[StyleColor.ThumbBorderHover] = emptyColor;

		ColorSet[StyleColor.ThumbCornerNormal] = emptyColor;
		ColorSet[StyleColor.ThumbCornerHot] = emptyColor;
		ColorSet[StyleColor.ThumbCornerPressed] = emptyColor;
		ColorSet[StyleColor.ThumbCornerHover] = emptyColor;

		ColorSet[StyleColor.ThumbGripNormal] = thumbGripNormalColor;
		ColorSet[StyleColor.ThumbGripHot] = thumbGripHotColor;
		ColorSet[StyleColor.ThumbGripPressed] = thumbGripPressedColor;
		ColorSet[StyleColor.ThumbGripHover] = thumbGripNormalColor;
	}

	private void RefreshGlyphSet()
	{
		// Reset disposes only images the set owns. The new images are passed with owns set to
		// true, so a later Reset, Update or Dispose frees them.
		GlyphSet.Reset();

		string dataA = "iVBORw0KGgoAAAANSUhEUgAAAAkAAAAICAIAAACkr0LiAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQuMC42/Ixj3wAAADdJREFUGFd1jEEOACAIw/j/pydIMSixF5YCM/0xh3gTiwRRYA/o54M0c1yOEmQOB93LmZu+kLQATO2GepIILHMAAAAASUVORK5CYII=";
		string dataB = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAJCAIAAACAMfp5AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQuMC42/Ixj3wAAADpJREFUGFd1y8ENAEAIAkH7b9pDFxI/Nx8FY/VRMTuVuNt2okcQZb+CCq7ERfw/PIIoZwtHBnzRrfsB2TeGeg4uqtIAAAAASUVORK5CYII=";
		string dataC = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAJCAIAAACAMfp5AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQuMC42/Ixj3wAAADtJREFUGFddjUESADAExPz/09st0VG5YDMISdG4fzBghhtdw1ilwKT7hMEYgoRobZCtH2TjQG41FV2kA1+/hnrDgyTyAAAAAElFTkSuQmCC";
		string dataD = "iVBORw0KGgoAAAANSUhEUgAAAAkAAAAICAIAAACkr0LiAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQuMC42/Ixj3wAAADRJREFUGFd1ijESACAIw/r/T1fUwMFAFmyi3JDm5L7wYVdDJ8getjd/A3aBTrABYrKGi30AZY6GejqqMUoAAAAASUVORK5CYII=";

		// Each string is base64 data turned into a bitmap by FromData; which string feeds which
		// arrow follows these assignments, not the letter order of the names.
		GlyphSet.Update(StyleGlyph.ArrowLeft, FromData(dataB), true);
		GlyphSet.Update(StyleGlyph.ArrowRight, FromData(dataC), true);
		GlyphSet.Update(StyleGlyph.ArrowUp, FromData(dataD), true);
		GlyphSet.Update(StyleGlyph.ArrowDown, FromData(dataA), true);

		string dataE = "iVBORw0KGgoAAAANSUhEUgAAAAoAAAAJCAIAAACExCpEAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOuwAADrsBx/jUNgAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQuMC42/Ixj3wAAABdJREFUKFNjAIIFCxb8BwNM9siUXrAAAO94njXuNqKFAAAAAElFTkSuQmCC";
		string dataF = "iVBORw0KGgoAAAANSUhEUgAAAAkAAAAKCAIAAADpZ+PpAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOuwAADrsBx/jUNgAAAB5JREFUKFNjwAcW4AYM/3EDvHL4ANRsbIC+9i1YAADFpZ41SsoYdAAAAABJRU5ErkJggg==";
		GlyphSet.Update(StyleGlyph.HThumbGrip, FromData(dataE), true);
		GlyphSet.Update(StyleGlyph.VThumbGrip, FromData(dataF), true);
	}

	static private Image FromData(string strData)
	{
		// Convert.FromBase64String throws FormatException on malformed text, and the Bitmap
		// constructor throws ArgumentException if the bytes are not an image format GDI+ can read.
		MemoryStream ms = new MemoryStream(Convert.FromBase64String(strData));
		Bitmap src = new Bitmap(ms);
		// GDI+ needs the stream behind a stream-loaded bitmap to stay open for that bitmap's
		// lifetime; copying into a new Bitmap removes that tie.
		Bitmap bmp = new Bitmap(src);
		// The copy holds its own pixels, so the decoded bitmap and its source stream are disposed
		// as soon as the copy is built.
		src.Dispose();
		ms.Dispose();

		return bmp;
	}
}

} // end of namespace C1.Win.C1ScrollBar.Style
