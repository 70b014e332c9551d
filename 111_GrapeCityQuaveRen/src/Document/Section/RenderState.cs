using System.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section.Formatters;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Rendering state
	/// </summary>
	public sealed class RenderState
	{
		/// <summary>
		/// Perform vertical writing
		/// </summary>
		public bool VerticalText;

		/// <summary>
		/// Text color
		/// </summary>
		public Color ForeColor;

		/// <summary>
		/// Text background color
		/// </summary>
		public Color BackColor;

		/// <summary>
		/// Text font index
		/// </summary>
		public int CurrentFontIndex;

		/// <summary>
		/// Border thickness
		/// </summary>
		public short PenThickness;

		/// <summary>
		/// Text wrapping mode
		/// </summary>
		public WrapMode WrapMode;

		/// <summary>
		/// Whether Kinsoku line breaking rules are applied
		/// </summary>
		public bool EnableKinsoku;

		/// <summary>
		/// Text rotation angle
		/// </summary>
		public int TextAngle;

		/// <summary>
		/// Text Alignment
		/// </summary>
		public TextAlignment TextAlignment;

		/// <summary>
		/// Whether the text reads from left to right or from right to left.
		/// </summary>
		public bool RightToLeft;

		/// <summary>
		/// Vertical text alignment
		/// </summary>
		public VerticalTextAlignment VerticalTextAlignment;

		/// <summary>
		/// Text justification
		/// </summary>
		public TextJustify TextJustify;

		/// <summary>
		/// Whether the background is transparent
		/// </summary>
		public bool BackStyleTransparent;

		/// <summary>
		/// Whether the line is transparent
		/// </summary>
		public bool PenStyleTransparent;

		/// <summary>
		/// Font instance
		/// </summary>
		public QuaveRen.Document.Drawing.Font Font;

		/// <summary>
		/// Line Style - Solid or Dotted
		/// </summary>
		public PenStyles PenStyle;

		/// <summary>
		/// Spacing between symbols
		/// </summary>
		public float CharacterSpacing;

		/// <summary>
		/// Horizontal scaling of the text
		/// </summary>
		public float ScaleX;

		/// <summary>
		/// Spacing between lines
		/// </summary>
		public float LineSpacing;

		/// <summary>
		/// The Padding In Drawing Area Of Control.
		/// </summary>
		public PaddingEx Padding;

		/// <summary>
		/// Render text hint
		/// </summary>
		public TextRenderHint TextRenderingHint;

		/// <summary>
		/// RenderState clipping stack
		/// </summary>
		public readonly ClippingStack ClippingStack = new ClippingStack();

		/// <summary>
		/// Tab stops.
		/// </summary>
		public TabStopsItem.TabStop[] TabStops;

		/// <summary>
		/// Internal use.
		/// </summary>
		internal RenderState()
		{
			VerticalText = false;
			ForeColor = Color.Black;
			BackColor = Color.White;
			// Starts at -1, which is outside any valid array index.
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
			CharacterSpacing = 0;
			ScaleX = 1;
			LineSpacing = 0;
			TextJustify = TextJustify.Auto;
			Padding = PaddingEx.Empty;
			TextRenderingHint = TextRenderHint.None;
			// Tab stops start as an empty array, not null, so readers can enumerate them without a
			// null check.
			TabStops = new TabStopsItem.TabStop[0];
			Font = null;
		}

		/// <summary>
		/// Clone current instance
		/// </summary>
		public RenderState Clone()
		{
			// Font is shared by reference with the source. ClippingStack is not listed, so the
			// clone gets its own new, empty stack rather than the source's clip entries.
			var newRenderState = new RenderState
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
			// The initializer's empty array is kept only when the source has null tab stops.
			// Otherwise the array is copied, so resizing or reassigning entries on one state does
			// not touch the other. The TabStop elements themselves are copied as the array's Clone
			// gives them.
			if (TabStops != null)
			{
				newRenderState.TabStops = (TabStopsItem.TabStop[])TabStops.Clone();
			}
			return newRenderState;
		}
	}
}
