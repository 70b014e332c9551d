using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// This class supports the FPL file generation architecture
	/// and is not intended to be used directly from your code.
	/// </summary>
	public sealed class RenderState
	{
		/// <summary>Gets or sets indication of whether text should be rendered vertically</summary>
		public bool VerticalText;
		/// <summary>Gets or sets text color</summary>
		public Color ForeColor;
		/// <summary>Gets or sets background color</summary>
		public Color BackColor;
		/// <summary>Index of the current font</summary>
		public int CurrentFontIndex;
		/// <summary>Gets or sets the width of the pen used for drawing.</summary>
		public short PenThickness;
		/// <summary>Gets or sets the wrap mode to use when rendering text</summary>
		public WrapMode WrapMode;
		/// <summary>Gets or sets indication of whether Kinsoku line breaking rules are applied</summary>
		public bool EnableKinsoku;
		/// <summary>Gets or sets the text angle</summary>
		public int TextAngle;
		/// <summary>Gets or sets horizontal text alignment</summary>
		public TextAlignment TextAlignment;
		/// <summary>Gets or sets indication of whether text renders from right to left</summary>
		public bool RightToLeft;
		/// <summary>Gets or sets vertical text alignment</summary>
		public VerticalTextAlignment VerticalTextAlignment;
		/// <summary>Gets or sets indication of whether background transparent should be used</summary>
		public bool BackStyleTransparent;
		/// <summary>Gets or sets indication of whether pen transparent should be used</summary>
		public bool PenStyleTransparent;
		/// <summary>Gets or font used to render the text</summary>
		public Font Font;
		/// <summary>Gets or sets the style of the pen used for drawing.</summary>
		public PenStyles PenStyle;
		/// <summary>Gets or sets the additional amount of space between characters.</summary>
		/// <remarks>
		/// The size is expressed in Points.
		/// </remarks>
		public float CharacterSpacing;
		/// <summary>Gets or  sets a horizontal scale object state.</summary>
		/// <remarks>
		/// <para>A value of 1.0F represents a text not to be scaled.</para> 
		/// <para>A value of .5F represents a text to be scaled to 50% of font width. For example, 
		/// the letter 'H', which originally is 10 Points high and 10 Points wide, would be 10 
		/// Points high and 5 Points wide as a result of setting this property.</para>
		/// </remarks>
		public float ScaleX;
		/// <summary>Gets or sets the line spacing (total height of each line), in points.</summary>
		/// <remarks>
		/// Suppose you set LineSpacing to 12. Then each line takes 12 points total, 
		/// counting the text and the space above and below the text. (The actual 
		/// space above and below the text isn’t specified.) If you specify a value 
		/// of zero or less than zero, the line spacing of each line is determined by 
		/// the font. The default value of LineSpacing is zero.</remarks>
		public float LineSpacing;
		/// <summary>Gets or sets text justificaiton mode</summary>
		public TextJustify TextJustify;
		/// <summary>Gets or sets the tab and indents.</summary>
		public PaddingEx Padding;

		/// <summary>
		/// Gets or sets the rendering mode for text.
		/// </summary>
		public TextRenderHint TextRenderingHint;


		public TabStopsItem.TabStop[] TabStops;

		/// <summary>
		/// Stack of clippings applied to the text box.
		/// </summary>
		public readonly ClippingStack ClippingStack = new ClippingStack();

		// internal use only
		internal RenderState()
		{
			// These are the starting drawing settings, applied before any state change is recorded
			// for a page.
			VerticalText = false;
			ForeColor = Color.Black;
			BackColor = Color.White;
			// Minus one means no font has been selected yet.
			CurrentFontIndex = -1;
			PenThickness = 1;
			WrapMode = WrapMode.NoWrap;
			EnableKinsoku = true;
			TextAngle = 0;
			TextAlignment = TextAlignment.Left;
			RightToLeft = false;
			VerticalTextAlignment = VerticalTextAlignment.Top;
			BackStyleTransparent = false;
			PenStyleTransparent = false;
			PenStyle = PenStyles.Solid;
			CharacterSpacing = 0f;
			// A factor of one leaves glyph widths unscaled.
			ScaleX = 1f;
			// Zero or less lets the font decide the line height.
			LineSpacing = 0f;
			TextJustify = TextJustify.Auto;
			Padding = PaddingEx.Empty;
			TextRenderingHint = TextRenderHint.None;
			// An empty array rather than null, so readers can iterate without a null check.
			TabStops = new TabStopsItem.TabStop[0];
			// Font stays null until one is assigned; consumers must handle a missing font.
			Font = null;
		}
		/// <summary>Make an independent copy of the existing RenderState instance.</summary>
		public RenderState Clone()
		{
			// Value-type fields copy directly; Font and Padding are assigned as they are, so a
			// reference-type value would be shared with the original.
			var State = new RenderState
			{
				VerticalText = VerticalText,
				ForeColor = ForeColor,
				BackColor = BackColor,
				CurrentFontIndex = CurrentFontIndex,
				PenThickness = PenThickness,
				WrapMode = WrapMode,
				EnableKinsoku = EnableKinsoku,
				TextAngle = TextAngle,
				TextAlignment = TextAlignment,
				RightToLeft = RightToLeft,
				VerticalTextAlignment = VerticalTextAlignment,
				BackStyleTransparent = BackStyleTransparent,
				PenStyleTransparent = PenStyleTransparent,
				PenStyle = PenStyle,
				CharacterSpacing = CharacterSpacing,
				ScaleX = ScaleX,
				LineSpacing = LineSpacing,
				TextJustify = TextJustify,
				Padding = Padding,
				TextRenderingHint = TextRenderingHint,
				TabStops = new TabStopsItem.TabStop[0],
				Font = Font
			};
			// The tab stop array is copied so edits to the clone's stops do not change this
			// instance; a null array falls back to the empty one set above.
			if (TabStops != null)
				State.TabStops = (TabStopsItem.TabStop[])TabStops.Clone();
			return State;
		}
	}
}
