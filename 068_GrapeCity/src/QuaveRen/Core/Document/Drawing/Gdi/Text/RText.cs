/*
 * Lays out and draws one block of text with GDI+ and a GDI text renderer, handling wrapping, tab
 * stops, padding, alignment, rotation, selection highlighting and shrink-to-fit. FormatText breaks
 * the text into Line objects made of positioned text and tab pieces and records the overall size
 * in m_outputSize. Render, through RenderImpl, walks those lines and draws each one according to
 * its alignment, laying the text out first when m_bFormatted is false or the width has changed.
 * Setters that go through SetValue or SetReference clear m_bFormatted, so the next size query or
 * render lays the text out again. Layout positions are kept in inches and converted to device
 * units with GetHorizontalDpi and GetVerticalDpi, which return a fixed 100 when Printing is set.
 * The shrink-to-fit helpers call a measuring delegate again and again with smaller fonts, and
 * dispose the fonts they create without disposing the font passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text
{
	/// <summary>
	/// Renders text.
	/// </summary>
	public partial class RText
	{
		/// <summary>
		/// Horizontal DPI taken from the first cache passed to AlignCharacterSpacing. It is static,
		/// so every RText instance after that snaps spacing to that first DPI. Zero means no DPI
		/// has been captured yet.
		/// </summary>
		private static float s_cachedDpi = 0;
		/// <summary>
		/// Tab-stop arrays keyed by half an inch in device units (0.5 × DPI). They are shared by
		/// all instances and are read and filled under a lock in ApplyTabStops.
		/// </summary>
		private static readonly Dictionary<float, float[]> s_tabStopsCache = new Dictionary<float, float[]>();

		/// <summary>
		/// Used in place of the graphics DPI on both axes whenever Printing is set.
		/// </summary>
		private const float PrintingDpi = 100f; // Printing resolution
		/// <summary>
		/// Subtracted from the scaled content width when the right-aligned background rectangle is
		/// sized.
		/// </summary>
		private const float RoundUpTolerance = 0.999f;
		private const float PointsPerInch = 72f;
		/// <summary>
		/// Size in inches below which shrink-to-fit stops. ShrinkFontToFit skips shrinking when
		/// either side of the box is smaller than this, and the binary search stops when the
		/// measured height or the remaining slack falls below it.
		/// </summary>
		private const float MinShrinkSize = 0.027777778f;
		/// <summary>
		/// Layout width in device units used to measure no-wrap text again, so that GDI+ does not
		/// cut it at the real box width.
		/// </summary>
		private const float MaxFormatSizeWidth = 100000f;
		/// <summary>
		/// Tolerance for deciding in FormatText that the current line is already exactly full.
		/// </summary>
		private const float AdjustmentTolerance = 1e-05f;
		/// <summary>
		/// Alignment bits handed to the GDI text renderer in DrawTextLine. They hold the same
		/// values as the Win32 TA_LEFT, TA_RIGHT, TA_CENTER and TA_RTLREADING flags, and the
		/// RTL-reading bit is OR-ed with one of the other three.
		/// </summary>
		private const uint TextAlignLeft = 0u;
		private const uint TextAlignRight = 2u;
		private const uint TextAlignCenter = 6u;
		private const uint TextAlignRtlReading = 256u;
		protected const float TabSize = 0.5f; // 0.5 inch
		/// <summary>
		/// Smallest point size the shrink-to-fit loops reduce to. The binary search works in half
		/// points, so there this limit is 4.
		/// </summary>
		protected const float ShrinkToFitMinFontSize = 2f;
		/// <summary>
		/// How text after a tab lines up with the tab position, as applied in FormatText's
		/// addLinePiece: Left text starts at the position, Right text ends at it, and Center text
		/// is centred on it.
		/// </summary>
		public enum TabType : byte
		{
			Left,
			Center,
			Right
		}

		/// <summary>
		/// Passed to DrawTextLine to choose the drawing path. Its integer value is also cast to the
		/// renderer's TextEffect, so the order of the members matters.
		/// </summary>
		internal enum LayoutMode2
		{
			Normal,
			Fitted,
			Justified
		}

		/// <summary>
		/// Describes a tab stop.
		/// </summary>
		public sealed class TabStop
		{
			/// <summary>
			/// Returns the position of the tab.
			/// </summary>
			private float _position;
			/// <summary>
			/// Returns the leading char of the tab.
			/// </summary>
			private string _leadingChar;
			/// <summary>
			/// Returns the type of the tab.
			/// </summary>
			private TabType _type;
			/// <summary>
			/// Initializes a new instance of the <see cref="TabStop"/> class.
			/// </summary>
			/// <param name="position">Position of the tab.</param>
			/// <param name="type">Tab type.</param>
			public TabStop(float position, TabType type)
			{
				Position = position;
				Type = type;
				LeadingChar = null;
			}
			/// <summary>
			/// Initializes a new instance of the <see cref="TabStop"/> class.
			/// </summary>
			/// <param name="position">Position of the tab.</param>
			/// <param name="type">Tab type.</param>
			/// <param name="leadingChar">Leading char.</param>
			public TabStop(float position, TabType type, string leadingChar)
			{
				Position = position;
				Type = type;
				LeadingChar = leadingChar;
			}
			/// <summary>
			/// Returns the position of the tab.
			/// </summary>
			public float Position
			{
				get { return _position; }
				private set { _position = value; }
			}
			/// <summary>
			/// Returns the leading char of the tab.
			/// </summary>
			public string LeadingChar
			{
				get { return _leadingChar; }
				private set { _leadingChar = value; }
			}
			/// <summary>
			/// Returns the type of the tab.
			/// </summary>
			public TabType Type
			{
				get { return _type; }
				private set { _type = value; }
			}
		}

		/// <summary>
		/// Defines a line of text
		/// </summary>
		public sealed class Line
		{
			/// <summary>
			/// Computed height of a line.
			/// </summary>
			public float _lineHeight;
			/// <summary>
			/// Computed width of a line (content-width, not including trailing whitespace)
			/// </summary>
			public float _contentWidth;

			/// <summary>
			/// Whether a line is the first line of a paragraph.
			/// </summary>
			public bool IsParaStart;
			/// <summary>
			/// Pieces in left-to-right layout order. The X of each piece is its offset in inches
			/// from the start of the line.
			/// </summary>
			private readonly List<LinePiece> _pieces = new List<LinePiece>();

			public void AddPiece(LinePiece piece)
			{
				_pieces.Add(piece);
			}

			/// <summary>
			/// Joins the pieces' Text in order, including the Text of each tab piece. FormatText
			/// uses the length of this result when it intersects the selection with the line.
			/// </summary>
			public string GetText()
			{
				if (_pieces.Count == 0)
					return "";
				if (_pieces.Count == 1)
					return _pieces[0].Text;

				return _pieces.Aggregate(new StringBuilder(), (sb, piece) => sb.Append(piece.Text)).ToString();
			}

			public IEnumerable<LinePiece> Pieces
			{
				get { return _pieces; }
			}

			public LinePiece GetPiece(int index)
			{
				return _pieces[index];
			}

			public int GetPieceCount()
			{
				return _pieces.Count;
			}

			/// <summary>
			/// Set by FormatText when the first piece is added, so a line with no pieces keeps 0.
			/// </summary>
			private int _textOffset;
			/// <summary>
			/// Selection relative to this line's first character. FormatText sets it from the RText
			/// selection.
			/// </summary>
			private SelectionRange _selection = SelectionRange.Empty;

			public SelectionRange Selection
			{
				get { return _selection; }
			}

			/// <summary>
			/// The offset of the line's first character in the layout-result's text string.
			/// </summary>
			public int TextOffset
			{
				get { return _textOffset; }
			}

			internal void SetTextOffset(int offset)
			{
				_textOffset = offset;
			}

			internal void SetSelection(SelectionRange selection)
			{
				_selection = selection;
			}
		}

		/// <summary>
		/// X is measured in inches from the line's left edge, in the same units as FormatText's
		/// running width wline.
		/// </summary>
		public abstract class LinePiece
		{
			public readonly float X;
			public readonly string Text;

			protected LinePiece(float x, string text)
			{
				X = x;
				Text = text;
			}
		}

		public sealed class TextPiece : LinePiece
		{
			public TextPiece(float x, string text) : base(x, text)
			{
			}
		}

		/// <summary>
		/// Spans from X to Anchor, the tab position in inches. The width is clamped at zero, and
		/// addLinePiece may set it again when right- or centre-aligned text moves the line forward.
		/// </summary>
		public sealed class TabPiece : LinePiece
		{
			public readonly float Anchor;
			public readonly TabStop Tab;
			private float _width;

			/// <summary>
			/// The Text of a tab piece comes from a resource string, not from the source text.
			/// </summary>
			public TabPiece(float x, float anchor, TabStop tab) : base(x, StringResources.GetString(17156))
			{
				Anchor = anchor;
				Tab = tab;
				SetWidth(anchor - x);
			}

			public float Width
			{
				get { return _width; }
				private set { _width = value; }
			}

			internal void SetWidth(float width)
			{
				Width = (width > 0) ? width : 0;
			}
		}

		public partial struct SelectionRange : IComparable
		{
			/// <summary>
			/// Empty has Length 0, so its End is Start - 1, and Intersect with Empty always returns
			/// Empty.
			/// </summary>
			public static readonly SelectionRange Empty = new SelectionRange(0, 0);

			public readonly int Start;
			public readonly int Length;

			/// <summary>
			/// Inclusive last index. Start 3 with Length 4 gives End 6.
			/// </summary>
			public int End
			{
				get { return Start + Length - 1; }
			}

			public bool IsEmpty
			{
				get { return Length == 0; }
			}

			/// <summary>
			/// Overlap of two inclusive ranges. (3,4) and (5,10) give from 5 and to min(6,14) = 6,
			/// so the result is (5,2). Ranges that do not overlap give Empty.
			/// </summary>
			public SelectionRange Intersect(SelectionRange other)
			{
				var from = Math.Max(Start, other.Start);
				var to = Math.Min(End, other.End);

				if (from > to)
					return Empty;

				return new SelectionRange(from, to - from + 1);
			}

			/// <summary>
			/// A negative start or length throws. A zero length is allowed and makes an empty
			/// range.
			/// </summary>
			public SelectionRange(int start, int length)
			{
				if (start < 0)
					throw new ArgumentOutOfRangeException(StringResources.GetString(17257));
				if (length < 0)
					throw new ArgumentOutOfRangeException(StringResources.GetString(17267));

				Start = start;
				Length = length;
			}

			public override string ToString()
			{
				if (IsEmpty)
					return StringResources.GetString(17154);

				return string.Format(CultureInfo.CurrentUICulture, StringResources.GetString(17274), Start, End);
			}
		}

		/// <summary>
		/// Start2 is inclusive and End2 exclusive. FormatText takes Substring(Start2, End2 -
		/// Start2) and throws when Start2 &gt; End2 or when End2 is past the end of the text.
		/// </summary>
		internal class ParagraphSpan
		{
			public readonly int Start2;
			public readonly int End2;

			public ParagraphSpan(int start, int end)
			{
				Start2 = start;
				End2 = end;
			}
		}

		/// <summary>
		/// Pairs a character range with its measured bounds for DrawTextWithCharacterRanges.
		/// </summary>
		private struct CharacterBounds
		{
			public readonly CharacterRange charRange;
			public readonly RectangleF bounds;

			public CharacterBounds(CharacterRange range, RectangleF rect)
			{
				charRange = range;
				bounds = rect;
			}

			public override string ToString()
			{
				return string.Format(StringResources.GetString(17162), charRange.First, charRange.First + charRange.Length);
			}
		}

		/// <summary>
		/// Padding in points; ApplyPadding divides by 72 to get inches. While _hasDifferentSides is
		/// false, every side getter returns _top.
		/// </summary>
		public struct PaddingEx : IEquatable<PaddingEx>
		{
			private bool _hasDifferentSides;
			private int _top;
			private int _left;
			private int _right;
			private int _bottom;

			public static readonly PaddingEx Empty = new PaddingEx(0);

			public PaddingEx(int all)
			{
				_hasDifferentSides = false;
				_top = _left = _right = _bottom = all;
			}

			public PaddingEx(int left, int top, int right, int bottom)
			{
				_left = left;
				_top = top;
				_right = right;
				_bottom = bottom;
				// The sides count as equal only when left, right and bottom all match top.
				_hasDifferentSides = _top != _left || _top != _right || _top != _bottom;
			}

			/// <summary>
			/// Returns -1 when the sides differ. Because of the early return, setting -1 in that
			/// state changes nothing; any other value sets all four sides.
			/// </summary>
			public int All
			{
				get { return !_hasDifferentSides ? _top : -1; }
				set
				{
					if (All == value)
						return;
					_hasDifferentSides = false;
					_left = _top = _right = _bottom = value;
				}
			}

			public int Bottom
			{
				// Reads _top while all sides are equal, so a value built with PaddingEx(int all)
				// reports the same number on every side.
				get { return !_hasDifferentSides ? _top : _bottom; }
				set
				{
					if (Bottom == value)
						return;
					_bottom = value;
					_hasDifferentSides = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Left
			{
				get { return !_hasDifferentSides ? _top : _left; }
				set
				{
					if (Left == value)
						return;
					_left = value;
					_hasDifferentSides = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Right
			{
				get { return !_hasDifferentSides ? _top : _right; }
				set
				{
					if (Right == value)
						return;
					_right = value;
					_hasDifferentSides = _top != _left || _top != _right || _top != _bottom;
				}
			}

			/// <summary>
			/// Top is always stored in _top, so its getter needs no _hasDifferentSides check.
			/// </summary>
			public int Top
			{
				get { return _top; }
				set
				{
					if (_top == value)
						return;
					_top = value;
					_hasDifferentSides = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Horizontal
			{
				get { return Left + Right; }
			}

			public int Vertical
			{
				get { return Top + Bottom; }
			}

			public Size Size
			{
				get { return new Size(Horizontal, Vertical); }
			}

			/// <summary>
			/// Compares the four effective sides, so two paddings built in different ways but with
			/// equal sides are equal.
			/// </summary>
			public static bool operator ==(PaddingEx p1, PaddingEx p2)
			{
				return p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right && p1.Bottom == p2.Bottom;
			}

			public static bool operator !=(PaddingEx p1, PaddingEx p2)
			{
				return !(p1 == p2);
			}

			public bool Equals(PaddingEx paddingExEx)
			{
				return paddingExEx == this;
			}

			public override bool Equals(object obj)
			{
				return obj is PaddingEx && (PaddingEx)obj == this;
			}

			/// <summary>
			/// Folds the raw fields together with a factor of 29. For PaddingEx(1) this gives
			/// ((1·29+1)·29+1)·29+1 = 25260.
			/// </summary>
			public override int GetHashCode()
			{
				int hash = _top;
				hash = 29 * hash + _left;
				hash = 29 * hash + _right;
				hash = 29 * hash + _bottom;
				return hash;
			}
		}

		#region Fields
		/// <summary>
		/// True when m_lines and m_outputSize match the current settings. Setters and a width
		/// change clear it. FormatText sets it at the start, even when it returns early.
		/// </summary>
		public bool m_bFormatted = false;

		/// <summary>
		/// Holds the width for which the text has been last measured.
		/// </summary>
		protected float m_formattedWidth;

		/// <summary>
		/// Laid-out size in inches. The width is the widest line content; the height is the sum of
		/// the line heights minus one LineSpacing.
		/// </summary>
		public SizeF m_outputSize;
		/// <summary>
		/// Null until the first FormatText. FormatText clears and refills the same list, while
		/// FormatTextAndTrim replaces it.
		/// </summary>
		protected List<Line> m_lines = null;

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool MultiParagraphProcessing = true;

		protected WrapMode _wrapMode = WrapMode.WordWrap;
		protected bool _enableKinsoku = true;
		private bool _multiLine = true;
		protected float _characterSpacing;
		private SelectionRange _selection = SelectionRange.Empty;
		/// <summary>
		/// The selection colours default to the system highlight colours and are changed only by
		/// SetSelectionColors.
		/// </summary>
		private Color _selectionBackColor = SystemColors.Highlight;
		private Color _selectionForeColor = SystemColors.HighlightText;

		private float _lineSpacing; // Extra line spacing, in points.
		private float _textAngle;
		private bool _verticalText;
		protected bool _isRightToLeft;
		protected TextAlignment _align = TextAlignment.Left;
		private VerticalTextAlignment _vertAlignment = VerticalTextAlignment.Top;
		protected TextJustify _textJustify;
		private bool _printing;
		protected PaddingEx _padding = PaddingEx.Empty;
		/// <summary>
		/// Null when the three-argument constructor is used. HasTabStops treats null like an empty
		/// list.
		/// </summary>
		private readonly List<TabStop> _tabStops;
		/// <summary>
		/// Created by SubstituteDigits the first time it is needed and reused after that.
		/// </summary>
		private DigitCultureProvider _digitCultureProvider;
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets text to be displayed.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				// Any assignment clears the selection, even when the text is unchanged; only the
				// layout flag depends on SetValue's comparison.
				SetValue(ref _text, value);
				_selection = SelectionRange.Empty;
			}
		}

		private string _text;

		/// <summary>
		/// Gets or sets the font of the text displayed in the <see cref="RText" />.
		/// </summary>
		public Font Font
		{
			get { return _font; }
			// Compared by reference, so assigning an equal but different Font object still forces
			// a new layout.
			set { SetReference(ref _font, value); }
		}

		private Font _font;

		/// <summary>
		/// Gets or sets font index associated with the text displayed in the <see cref="RText" />.
		/// </summary>
		/// <returns>
		/// </returns>
		public int FontIndex
		{
			get { return _fontIndex; }
			set { SetValue(ref _fontIndex, value); }
		}

		private int _fontIndex;

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		/// <returns>
		/// </returns>
		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				// A colour change affects drawing only, so the layout flag is left alone.
				_textColor = value;
			}
		}

		private Color _textColor;

		/// <summary>
		/// Gets or sets the back color.
		/// </summary>
		/// <returns>
		/// </returns>
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				_backColor = value;
			}
		}

		private Color _backColor;

		/// <summary>
		/// Gets or sets the selection range in the text.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Selection is assumed to be coordinated with the LF-delimited text string,
		/// i.e. any CR character must be counted as a character in the selection range.
		/// </para>
		/// </remarks>
		public SelectionRange Selection
		{
			get { return _selection; }
			// The selection is copied to the lines only during FormatText, so changing it clears
			// the layout flag.
			set { SetValue(ref _selection, value); }
		}

		public void SetSelectionColors(Color backColor, Color foreColor)
		{
			_selectionBackColor = backColor;
			_selectionForeColor = foreColor;
		}

		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set { SetValue(ref _characterSpacing, value); }
		}

		public float LineSpacing
		{
			get { return _lineSpacing; }
			// Assigning does not clear m_bFormatted. The value is added directly to the per-line
			// spacing that FormatText computes in inches, the next time FormatText runs.
			set { _lineSpacing = value; }
		}

		public bool VerticalText
		{
			get { return _verticalText; }
			set { SetValue(ref _verticalText, value); }
		}

		public float TextAngle
		{
			get { return _textAngle; }
			set
			{
				// Normalises the angle to [0, 360): -90 becomes 270 and 450 becomes 90, so later
				// checks can compare directly with 90, 180 and 270.
				float angle = (value % 360 + 360) % 360;
				SetValue(ref _textAngle, angle);
			}
		}

		public WrapMode WrapMode
		{
			get { return _wrapMode; }
			set { SetValue(ref _wrapMode, value); }
		}

		public bool Kinsoku
		{
			get { return _enableKinsoku; }
			set { SetValue(ref _enableKinsoku, value); }
		}

		public bool RightToLeft
		{
			get { return _isRightToLeft; }
			set { SetValue(ref _isRightToLeft, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether gets or sets a Boolean value determining whether the text will have multiple lines.
		/// </summary>
		public bool MultiLine
		{
			get { return _multiLine; }
			set { SetValue(ref _multiLine, value); }
		}


		/// <summary>
		/// Gets or sets the horizontal alignment of the text in the <see cref="RText" />.
		/// </summary>
		public TextAlignment Alignment
		{
			get { return _align; }
			set { SetValue(ref _align, value); }
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text in the <see cref="RText" />.
		/// </summary>
		public VerticalTextAlignment VertAlignment
		{
			get { return _vertAlignment; }
			set
			{
				_vertAlignment = value;
			}
		}

		public TextJustify TextJustify
		{
			get { return _textJustify; }
			set { SetValue(ref _textJustify, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is formatted for printing or for screen rendering.
		/// </summary>
		public bool Printing
		{
			get { return _printing; }
			// Switches GetHorizontalDpi and GetVerticalDpi to the fixed 100 DPI. Assigning does
			// not clear the layout flag.
			set { _printing = value; }
		}

		public PaddingEx Padding
		{
			get { return _padding; }
			// Assigning does not clear m_bFormatted. RenderImpl applies the padding to the output
			// rectangle on every call.
			set { _padding = value; }
		}

		#endregion
		#region Constructor
		/// <summary>
		/// Null text or a null font throws. _tabStops stays null with this constructor.
		/// </summary>
		public RText(string text, Font font, Color textColor)
		{
			if (text == null)
				throw new ArgumentNullException(StringResources.GetString(16556));
			if (font == null)
				throw new ArgumentNullException(StringResources.GetString(16561));

			_text = text;
			_font = font;
			_textColor = textColor;
		}

		public RText(string text, Font font, Color textColor, IEnumerable<TabStop> tabStops) : this(text, font, textColor)
		{
			// A null sequence gives an empty list.
			_tabStops = new List<TabStop>(tabStops ?? Enumerable.Empty<TabStop>());
		}
		#endregion
		#region Methods
		/// <summary>
		/// Empties the lines and forces the next size query or render to lay the text out again. It
		/// also turns off vertical text.
		/// </summary>
		public void ClearRuns()
		{
			m_lines?.Clear();
			_verticalText = false;
			m_bFormatted = false;
		}


		/// <summary>
		/// Gets size of contents of text.
		/// </summary>
		/// <param name="cache">
		/// <para>A <see cref="GraphicsCache" /> that will be used for rendering the contents.</para>
		/// </param>
		/// <param name="width">
		/// The width (in points) in which the text is being rendered
		/// which may affect the paragraph height.
		/// </param>
		/// <returns>
		/// Returns total size (allocated space) of text.
		/// </returns>
		public SizeF GetParagraphSize(GraphicsCache cache, float width)
		{
			// A layout is reused only when it was made for exactly this width.
			if (m_formattedWidth != width)
				m_bFormatted = false;

			if (!m_bFormatted)
				FormatText(cache, Font, width);

			return m_outputSize;
		}

		/// <summary>
		/// Gets text blocks.
		/// </summary>
		/// <returns>
		/// Returns <strong>Enumerable of Line isntances</strong>.
		/// </returns>
		/// <remarks>
		/// <para>Enumerable of <see cref="Line" />.</para>
		/// </remarks>
		public IEnumerable<Line> GetBlocks()
		{
			// Returns a shallow copy of the list, so callers cannot reorder m_lines but do share
			// its Line objects. Returns null before the first layout.
			if (m_lines != null)
				return new List<Line>(m_lines);
			return null;
		}

		/// <summary>
		/// Gets text lines collection.
		/// </summary>
		/// <returns >
		/// Contents of text.
		/// </returns>
		/// <remarks>
		/// Return array of lines is trimmed at the end.
		/// </remarks>
		public string[] GetLines()
		{
			// Returns null before the first layout. Each entry has its trailing CR and LF
			// characters removed.
			if (m_lines == null)
				return null;

			var lines = new string[m_lines.Count];
			for (int i = 0; i < m_lines.Count; ++i)
				lines[i] = m_lines[i].GetText().TrimEnd('\r', '\n');
			return lines;
		}

		/// <summary>
		/// Yields the index of the last line of each paragraph: the line before every later
		/// paragraph start, then the final line. For lines flagged [start, -, start, -, -] it
		/// yields 1 and 4. It yields nothing when there are no lines.
		/// </summary>
		public IEnumerable<int> GetLastLinesIndexes()
		{
			if (m_lines == null || m_lines.Count == 0)
				yield break;

			for (int i = 1; i < m_lines.Count; ++i)
				if (m_lines[i].IsParaStart)
					yield return i - 1;
			yield return m_lines.Count - 1;
		}
		/// <summary>
		/// Gets logical lines separated with \n and \r\n characters of text from layout results.
		/// </summary>
		/// <param name="clipLineCutoff"> 
		/// Gets or sets the zero-based index of the first line to be included in the resulting array (0 = first line included, 1 = second line included, etc.). 
		/// Lines above the specified value will be clipped.
		/// </param>
		/// <returns >
		/// Contents of text.
		/// </returns>
		/// <remarks>
		/// Return array of lines is trimmed at the end.
		/// </remarks>
		public string[] GetLogicalLines(int clipLineCutoff)
		{
			// Sizes the result from the paragraph starts across all lines, including clipped ones,
			// so rows that are never reached stay null. At least one row is allocated.
			if (m_lines == null)
				return null;

			int newRows = 0;
			for (int i = 0; i < m_lines.Count; i++)
			{
				var paraLine = m_lines[i];
				if (paraLine != null && paraLine.IsParaStart)
					newRows++;
			}
			if (newRows == 0)
				newRows = 1;

			var lines = new string[newRows];
			int curRow = 0;
			// Lines before clipLineCutoff are skipped. Each later paragraph start moves to the
			// next row, and each line's text is appended to the current row without one trailing
			// CR, LF or CR LF.
			for (int i = clipLineCutoff; i < m_lines.Count; ++i)
			{
				var line = m_lines[i];
				if (line == null)
					continue;

				var str = line.GetText();
				int strLength = str.Length;
				// Empty lines are skipped before the paragraph check, so an empty line flagged as
				// a paragraph start does not open a row.
				if (strLength == 0)
					continue;

				if (i != 0 && line.IsParaStart)
					curRow++;

				if (str[strLength - 1] == '\r')
					lines[curRow] += str.Substring(0, strLength - 1);
				else if (str[strLength - 1] == '\n')
				{
					if (strLength > 2 && str[strLength - 2] == '\r')
						lines[curRow] += str.Substring(0, strLength - 2);
					else
						lines[curRow] += str.Substring(0, strLength - 1);
				}
				else
					lines[curRow] += str;
			}
			return lines;
		}

		/// <summary>
		/// Returns a font that corresponds to the text fitted to the size of the text 
		/// if it can be contained within the specified <b>docWidth</b> and <b>docHeight</b> 
		/// at given <b>initialFont</b>.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="initialFont"></param>
		/// <param name="docWidth">Document width, in points</param>
		/// <param name="docHeight">Document height, in points.</param>
		/// <returns></returns>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight)
		{
			// Subtracts padding from both sides of the box before shrinking.
			return FormatTextShrinkToFit(cache, initialFont, docWidth, docHeight, true);
		}

		/// <summary>
		/// Returns a font that corresponds to the text fitted to the size of the text 
		/// if it can be contained within the specified <b>docWidth</b> and <b>docHeight</b> 
		/// at given <b>initialFont</b>.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="initialFont"></param>
		/// <param name="docWidth">Document width, in points</param>
		/// <param name="docHeight">Document height, in points.</param>
		/// <param name="needSubtractPadding">Indicates is size should be adjusted.</param>
		/// <returns></returns>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight,
			bool needSubtractPadding)
		{
			// Padding is converted from points to inches and removed here. The delegate below
			// therefore formats with needSubtractPadding false, so the padding is not removed
			// twice.
			docWidth -= Padding.Horizontal / PointsPerInch;
			docHeight -= Padding.Vertical / PointsPerInch;

			// The delegate lays the text out again at each trial font and returns its size.
			// Without wrapping the width is unbounded, so only the font size changes the result.
			// The last call leaves m_lines and m_outputSize matching the returned font.
			return ShrinkFontToFit(r => { FormatText(cache, r, _wrapMode != WrapMode.NoWrap ? docWidth : float.MaxValue, false); return m_outputSize; },
				initialFont, docWidth, docHeight, _wrapMode, _multiLine);
		}

		public void FormatText(GraphicsCache cache, float docWidth)
		{
			FormatText(cache, Font, docWidth);
		}

		/// <summary>
		/// With a box that is not positive in either dimension, the layout is marked done and
		/// empty, and a width of 0 is recorded.
		/// </summary>
		public void FormatTextAndTrim(GraphicsCache cache, float trimWidth, float trimHeight)
		{
			if (trimWidth <= 0 || trimHeight <= 0)
			{
				m_lines?.Clear();
				m_outputSize = SizeF.Empty;

				m_bFormatted = true;
				m_formattedWidth = 0;
				return;
			}

			// Lays the text out with trimming of no-wrap pieces enabled. If the text fits the
			// height, nothing is removed.
			FormatText(cache, Font, trimWidth, true, trimHeight > 0);

			if (m_outputSize.Height <= trimHeight)
				return;

			// top is the y position, in inches, of the first line relative to the box after
			// vertical alignment. With 3 inches of text in a 2-inch box, Middle starts at the top
			// padding minus 0.5 and Bottom at the top padding minus 1.
			float top = _padding.Top / PointsPerInch;
			top += VertAlignment == VerticalTextAlignment.Top
				? 0
				: VertAlignment == VerticalTextAlignment.Middle
					? -(m_outputSize.Height - trimHeight) / 2
					: -(m_outputSize.Height - trimHeight);

			var trimLines = new List<Line>();
			for (var x = 0; x < m_lines.Count; x++)
			{
				var lineHeight = m_lines[x]._lineHeight;
				var currentLineHeight = lineHeight * 0.25f; // min bottom part of line
				var lineCellAscent = (float)Font.FontFamily.GetCellAscent(Font.Style) /
										 Font.FontFamily.GetEmHeight(Font.Style) * Font.SizeInPoints / PointsPerInch * 0.5f;

				// A line is kept when at least its bottom quarter lies below the box top and its
				// top plus half the font's cell ascent is within trimHeight. Other lines are
				// dropped but still advance top.
				if (0 < top + currentLineHeight && trimHeight >= top + lineCellAscent)
				{
					top += lineHeight;
					trimLines.Add(m_lines[x]);
					continue;
				}

				top += lineHeight;
			}

			m_lines = trimLines;
			// The height is capped at trimHeight; the width is left as laid out.
			m_outputSize = new SizeF(m_outputSize.Width, trimHeight < m_outputSize.Height ? trimHeight : m_outputSize.Height);
		}

		protected void FormatText(GraphicsCache cache, Font font, float docWidth)
		{
			FormatText(cache, font, docWidth, true);
		}

		/// <summary>
		/// Breaks the text into lines. A single span covers the whole text, so the span block runs
		/// once and the outer loop makes one pass. The text is split on LF, and each part is
		/// measured against the width left on the current line. Pieces are added until the part is
		/// used up, and a new Line starts at each wrap or hard break. wline is the running x in
		/// inches; widths measured by GDI+ are in device units and are divided by tabScale.
		/// </summary>
		protected void FormatText(GraphicsCache cache, Font font, float docWidth, bool needSubtractPadding, bool trim = false)
		{
			// The layout counts as done even when the early returns below leave no lines, so it is
			// not tried again for the same width.
			m_outputSize = Size.Empty;
			m_formattedWidth = docWidth;
			m_bFormatted = true;

			if (needSubtractPadding)
				docWidth -= _padding.Horizontal / PointsPerInch;

			if (string.IsNullOrEmpty(_text))
				return;
			if (docWidth <= 0)
				return;

			// Digit substitution is applied only to the copy being laid out; _text itself is
			// unchanged.
			var text = SubstituteDigits(_text, cache.StringFormat);

			int len = text.Length;

			if (m_lines == null)
				m_lines = new List<Line>();
			else
				m_lines.Clear();

			float wline = 0;
			float heightD = 0;
			string str = null;
			TabPiece curTab = null;

			var measureSize = SizeF.Empty;
			var curLine = new Line();
			float lineSpacing = 0;
			int textOffset = 0;
			int curChar = 0;
			int curRun = 0;

			IList<ParagraphSpan> runs = new[] { new ParagraphSpan(0, len) };
			ParagraphSpan curRunInfo = null;

			// Horizontal DPI used to turn measured widths into inches.
			var tabScale = GetHorizontalDpi(cache);
			float maxWidth = 0;
			bool singleLineDone = false;
			// Folds the current line's width into maxWidth and appends a fresh line. The list gets
			// the new line at once, so the line being filled is always the last entry.
			Action breakLine = () => {
				maxWidth = Math.Max(maxWidth, curLine._contentWidth);
				curLine = new Line();
				m_lines.Add(curLine);
			};

			Action<string, float, StringFormat> addLinePiece = (s, w, format) => {
				// The first piece after a pending tab resolves it. For a Right tab the text ends
				// at the anchor, and for a Center tab it is centred on it, but never left of the
				// current x. At 96 DPI, with an anchor at 3 inches and text 96 pixels wide, Right
				// gives x = max(wline, 2).
				if (curTab != null)
				{
					if (w > 0 && curTab.Tab != null)
					{
						float adjustment = 0;
						if (curTab.Tab.Type == TabType.Right)
							adjustment = w;
						if (curTab.Tab.Type == TabType.Center)
							adjustment = w / 2;
						wline = Math.Max(wline, curTab.Anchor - adjustment / tabScale);
						curTab.SetWidth(wline - curTab.X);
					}
					curTab = null;
				}

				// Only trimmed no-wrap layout cuts a piece down to what fits measureSize.
				// Whitespace pieces are added as they are.
				if (!trim || _wrapMode != WrapMode.NoWrap || string.IsNullOrWhiteSpace(s))
					curLine.AddPiece(new TextPiece(wline, s));
				else
				{
					format.Trimming = StringTrimming.Character;
					int length, lines;
					var size = MeasureString(cache, s, font, measureSize, format, out length, out lines);
					// Nothing fits, so the piece is dropped and wline does not move.
					if (lines == 0 || length == 0)
						return;
					if (s.Length > length)
					{
						s = s.Substring(0, length);
						w = size.Width;
					}
					curLine.AddPiece(new TextPiece(wline, s));
				}

				// The first piece fixes the line's offset into the laid-out text, which the
				// selection step uses later.
				if (curLine.GetPieceCount() == 1)
					curLine.SetTextOffset(textOffset);

				// w is in device units; wline stays in inches.
				wline += w / tabScale;
			};

			// Sets curTab so that the next addLinePiece can align its text to this tab.
			Action<float, float, TabStop> addTabPiece = (x, anchor, tab) => curLine.AddPiece(curTab = new TabPiece(x, anchor, tab));

			// Finds the custom stop for the n-th tab at or after wline. A Left stop moves wline to
			// it, while Center and Right keep wline so the next text piece is placed against the
			// anchor. Without custom stops, wline jumps to the next multiple of tabSize strictly
			// past it: 0.7 gives (int)(1.2/0.5) = 2, so 1.0, and 1.0 gives 1.5.
			Func<int, float, float> advanceToTab = (n, tabSize) => {
				var tabX = wline;
				var tab = GetTabStop(n, wline);
				float tabPosition;
				if (tab != null)
					switch (tab.Type)
					{
						case TabType.Left:
							wline = tabPosition = tab.Position;
							break;
						default:
							tabPosition = tab.Position;
							break;
					}
				else
					wline = tabPosition = tabSize * (int) ((wline + tabSize) / tabSize);

				addTabPiece(tabX, tabPosition, tab);
				return tabPosition;
			};

			// New paragraph
			breakLine();
			curLine.IsParaStart = true;
			// Lines
			var fontHeight = font.GetHeight(cache.Graphics);
			while (curChar < len)
			{
				// curRunInfo is null until the first pass, so the curChar == 0 test comes first
				// and guards the dereference.
				if (curChar == 0 || curChar >= curRunInfo.End2)
				{
					curRunInfo = runs[curRun++];
					if (curRunInfo.Start2 > curRunInfo.End2 || curRunInfo.End2 > len)
						throw new Exception(StringResources.GetString(16570));

					var fontFamily = font.FontFamily;
					int lineSpace = fontFamily.GetLineSpacing(font.Style);             // Font line spacing in design units
					float fSize = font.SizeInPoints;
					// Font line spacing in inches: the design-unit line spacing over the em
					// height, times the size in inches. For a 12-point font whose line spacing is
					// 1.15 em, this is 1.15 × 12/72 ≈ 0.19.
					lineSpacing = (lineSpace / (float)fontFamily.GetEmHeight(font.Style)) * (fSize / 72); // lines spacing in inch
					// The extra spacing is added to every line and removed once from the total
					// height at the end.
					lineSpacing += _lineSpacing;

					textOffset = curRunInfo.Start2;
					str = text.Substring(curRunInfo.Start2, curRunInfo.End2 - curRunInfo.Start2);
					curChar += curRunInfo.End2 - curRunInfo.Start2;
				}

				// Get the string format for the width calculation
				using (var drawFormat = (StringFormat)cache.StringFormat.Clone())
				{
					// Assigning LineLimit replaces any flags taken from the cache format before
					// the others are OR-ed in.
					drawFormat.FormatFlags = StringFormatFlags.LineLimit;
					if (_wrapMode == WrapMode.NoWrap)
						drawFormat.FormatFlags |= StringFormatFlags.NoWrap;

					drawFormat.Alignment = StringAlignment.Near;
					// StringAlignment.Near is 0, so OR-ing here simply sets Center or Far.
					switch (Alignment)
					{
						case TextAlignment.Center:
							drawFormat.Alignment |= StringAlignment.Center;
							break;
						case TextAlignment.Right:
							drawFormat.Alignment |= StringAlignment.Far;
							break;
					}

					// MeasureTrailingSpaces keeps trailing blanks in the measured widths, so wline
					// matches where the next piece starts.
					drawFormat.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;

					var lines = str.Split('\n');

					#region Splitting the lines
					// Trailing whitespace-only lines are joined to the last line that has content.
					var leftLines = new List<string>(lines.Length);
					// Walks back from the end, collecting whitespace-only parts. At the first part
					// with content past index 0, they are joined back onto it with the resource
					// separator. If the last part has content, nothing changes; if every part
					// after the first is blank, the whole span stays one line.
					for (int ii = lines.Length - 1; ii >= 0; --ii)
					{
						var cur = lines[ii];
						if (!string.IsNullOrWhiteSpace(cur) && ii > 0)
						{
							if (leftLines.Count == 0)
								break;
							lines = lines.Take(ii).Concat(new[] { lines[ii] + StringResources.GetString(17236) + string.Join(StringResources.GetString(17236), leftLines.ToArray()) })
								.ToArray();
							break;
						}

						if (ii == 0)
						{
							lines = new[] { str };
							break;
						}

						leftLines.Insert(0, cur);
					}
					#endregion

					// Every part except the last gets the separator back, so it still ends its
					// line. An empty last part, left after a final LF, is ignored.
					for (int iline = 0; iline < lines.Length; ++iline)
					{
						string aline = lines[iline];
						if (iline < lines.Length - 1)
							aline += StringResources.GetString(17236);
						else if (string.IsNullOrEmpty(aline))
							break;

						while (aline.Length > 0)
						{
							// Character trimming lets GDI+ fit part of a word in CharWrap mode;
							// the other modes fit whole words.
							switch (_wrapMode)
							{
								case WrapMode.CharWrap:
									drawFormat.Trimming = StringTrimming.Character;
									break;
								default:
									drawFormat.Trimming = StringTrimming.None;
									break;
							}

							// The measure box is the width left on the line in device units and
							// one font height plus one unit, so maxFit counts only the characters
							// that fit on this line.
							measureSize.Width = (docWidth - wline) * tabScale;
							measureSize.Height = fontHeight + 1;
							var size = MeasureString(cache, aline, font, measureSize, drawFormat, out int maxFit, out int lineCount);

							// Without wrapping, GDI+ can report zero fitted characters. In that
							// case the text up to the first LF is measured, and if that still fits
							// nothing, it is measured again in a 100000-unit box.
							if (_wrapMode == WrapMode.NoWrap && maxFit == 0)
							{
								var crIndex = aline.IndexOf('\n');
								if (crIndex != -1)
								{
									size = MeasureString(cache, aline.Substring(0, crIndex + 1), font, measureSize, drawFormat, out maxFit, out lineCount);
									if (maxFit == 0)
									{
										maxFit = crIndex + 1;

										var noWrapSizef = measureSize;
										noWrapSizef.Width = MaxFormatSizeWidth; // try to measure on longer row to overcome GDI+ formatting limits
										size = MeasureString(cache, aline.Substring(0, crIndex + 1), font, noWrapSizef, drawFormat, out maxFit, out lineCount);
									}
								}
								else
								{
									var noWrapSizef = measureSize;
									noWrapSizef.Width = MaxFormatSizeWidth; // try to measure on longer row to overcome GDI+ formatting limits
									size = MeasureString(cache, aline, font, noWrapSizef, drawFormat, out maxFit, out lineCount);
								}
							}

							// Handles the case where nothing fits, or the line is exactly full or
							// past docWidth. On a line that already has content, a leading
							// separator is added as a zero-width piece; otherwise the line is
							// closed and the same text is tried on the next line. On an empty line
							// this is skipped, so the text is placed anyway.
							if (maxFit == 0 || System.Math.Abs(wline * tabScale - docWidth * cache.DpiX) < AdjustmentTolerance || wline > docWidth)
							{
								if (wline != 0)
								{
									if (aline.Substring(0, 1) == StringResources.GetString(17236))
									{
										addLinePiece(StringResources.GetString(17236), 0, drawFormat);
										aline = aline.Substring(1);
										continue;
									}

									wline = 0;
									heightD += curLine._lineHeight;
									breakLine();
									continue;
								}
							}

							// Only tabs inside the fitted part count. crIndexd is the first CR or
							// LF anywhere in the part.
							var firstTabIndex = aline.IndexOf('\t', 0, maxFit);
							var hasTabs = firstTabIndex >= 0;
							var crIndexd = aline.IndexOfAny(new[] { '\r', '\n' });
							// For word wrap with kinsoku off, when the fit ends inside the text
							// and not on a tab, the part is measured again with character trimming
							// so the line can break inside a word.
							if (_wrapMode == WrapMode.WordWrap && !_enableKinsoku && (maxFit > 0) && aline.Length > maxFit && aline[maxFit] != '\t') // kinsoku disabled, char wrap
							{
								drawFormat.Trimming = StringTrimming.Character;
								size = MeasureString(cache, aline, font, measureSize, drawFormat, out maxFit, out lineCount);
							}

							// The text before the tab is added as a piece, then a tab piece is
							// added and the line's content width becomes the tab position. The
							// loop continues with the text after the tab, and its offset moves
							// past the tab.
							if (hasTabs)
							{
								if (firstTabIndex != 0)
								{

									var piece = aline.Substring(0, firstTabIndex);
									var pieceSize = MeasureString(cache, piece, font, measureSize, drawFormat, out maxFit, out lineCount);
									// A line's height is the largest line spacing of the text
									// placed on it.
									curLine._lineHeight = System.Math.Max(curLine._lineHeight, lineSpacing);
									addLinePiece(piece, pieceSize.Width, drawFormat);
									curLine._contentWidth += pieceSize.Width / tabScale;
								}

								curLine._contentWidth = advanceToTab(curLine.Pieces.OfType<TabPiece>().Count(), TabSize);

								aline = aline.Substring(firstTabIndex + 1);
								textOffset += firstTabIndex + 1;
								// Past the right edge without wrapping, the rest of the part goes
								// in as one zero-width piece and the part ends.
								if (_wrapMode == WrapMode.NoWrap && wline >= docWidth)
								{
									addLinePiece(aline, 0, drawFormat);
									break;
								}
								continue;
							}

							// add incomplete line
							if (maxFit >= aline.Length && crIndexd == -1)
							{
								// All of the remaining text fits and holds no CR or LF, so it
								// stays on the open line and the next part continues after it.
								curLine._lineHeight = System.Math.Max(curLine._lineHeight, lineSpacing);
								addLinePiece(aline, size.Width, drawFormat);
								curLine._contentWidth += size.Width / tabScale;
								break;
							}

							curLine._contentWidth += size.Width / tabScale;

							// cr is where the line is cut. When the whole part fits, it is the
							// first CR or LF. Otherwise it is maxFit, or the earlier CR or LF when
							// MultiParagraphProcessing is off and the text is not justified, not
							// no-wrap and not vertical.
							int cr;
							// found carriage return ?
							if (maxFit >= aline.Length && crIndexd != -1)
								cr = crIndexd;
							else
								cr = (_align != TextAlignment.Justify &&
									  _wrapMode != WrapMode.NoWrap &&
									  !_verticalText &&
									  crIndexd >= 0 &&
									  maxFit < crIndexd &&
									  !MultiParagraphProcessing)
									? crIndexd
									: maxFit;
							
							// Kinsoku break rules apply only when kinsoku is on, the mode is not
							// CharWrap, and no hard break in word wrap lies within the fit. The
							// last flag tells the break finder that the line is still empty.
							var noHardBreak = _wrapMode != WrapMode.WordWrap || crIndexd < 0 || maxFit < crIndexd;
							var isCharWrap = _wrapMode == WrapMode.CharWrap;
							cr = LineBreakRules.FindBreakIndexWithOptions(aline, cr, noHardBreak && _enableKinsoku && !isCharWrap, isCharWrap, !curLine.Pieces.Any());

							// No break point was found on an empty line. The first character, or
							// two when the part starts with the resource prefix, becomes its own
							// piece and the line is closed, so the loop always makes progress.
							if (cr == 0 && !curLine.Pieces.Any())
							{
								curLine._lineHeight = System.Math.Max(curLine._lineHeight, lineSpacing);
								var head = aline;
								if (!string.IsNullOrEmpty(head))
									head = head.Substring(0, head.StartsWith(StringResources.GetString(17242)) ? 2 : 1);
								addLinePiece(head, 0, drawFormat);
								curLine.IsParaStart = true;
								if (!string.IsNullOrEmpty(aline))
								{
									aline = aline.Substring(head.Length, aline.Length - head.Length);
									textOffset++;
								}
								// In single-line mode, layout stops after the first line.
								if (!MultiLine)
								{
									singleLineDone = true;
									break;
								}
								wline = 0;
								heightD += curLine._lineHeight;
								breakLine();
								if (aline.Length == 0)
									curLine.IsParaStart = true;
								continue;
							}

							curLine._lineHeight = System.Math.Max(curLine._lineHeight, lineSpacing);
							// Adds the text before the break as a piece. A break at 0 adds nothing
							// and only closes the line.
							if (cr > 0)
								addLinePiece(aline.Substring(0, cr), size.Width, drawFormat);

							if (!MultiLine)
							{
								singleLineDone = true;
								break;
							}

							wline = 0;
							heightD += curLine._lineHeight;
							breakLine();

							// The new line is a paragraph start when the text just placed ended
							// with CR or LF.
							if (cr != 0)
							{
								var ch = aline[cr - 1];
								if (ch == '\r' || ch == '\n')
									curLine.IsParaStart = true;
							}

							aline = aline.Substring(cr);

							textOffset += cr;
							// The part is finished when nothing, or only an LF, remains.
							if (aline.Length == 0 || (aline.Length == 1 && aline[0] == '\n'))
								break;
						}

						if (singleLineDone)
							break;
					}

					if (singleLineDone)
						break;
				}
			}

			// The last line is still open, so its height is added here.
			heightD += curLine._lineHeight;

			// One LineSpacing is removed because the extra space after the last line is not part
			// of the text.
			m_outputSize.Height = heightD - _lineSpacing;
			m_outputSize.Width = System.Math.Max(maxWidth, curLine._contentWidth);

			// Measure selections
			if (!Selection.IsEmpty)
			{
				foreach (var line in m_lines)
				{
					var intersection = Selection.Intersect(new SelectionRange(line.TextOffset, line.GetText().Length));
					if (!intersection.IsEmpty)
						line.SetSelection(new SelectionRange(intersection.Start - line.TextOffset, intersection.Length));
				}
			}
		}


		private static RectangleF ScaleRect(RectangleF rect, float xScale, float yScale)
		{
			return new RectangleF(rect.X * xScale, rect.Y * yScale, rect.Width * xScale, rect.Height * yScale);
		}

		/// <summary>
		/// Wraps the Graphics in a GraphicsCache that lives only for this call.
		/// </summary>
		public void RenderWithGraphics(Graphics g, RectangleF rect)
		{
			using (var cache = new GraphicsCache(g))
				Render(cache, rect);
		}

		/// <summary>
		/// Uses the height as the layout width when the text is turned 90 or 270 degrees. Padding
		/// is not subtracted because RenderImpl has already removed it from outRect.
		/// </summary>
		public virtual void FormatText(GraphicsCache cache, RectangleF outRect, ref RectangleF outRectDev)
		{
			bool swappedWidthHeight = TextAngle == 90 || TextAngle == 270;
			FormatText(cache, Font,
				swappedWidthHeight ? outRect.Height : outRect.Width, false);
		}

		private float MeasureTextWidth(GraphicsCache cache, string text, SizeF layoutArea, StringFormat format)
		{
			int charactersFitted, linesFilled;
			return MeasureString(cache, text, Font, layoutArea, format, out charactersFitted, out linesFilled).Width;
		}

		private bool HasTabStops => _tabStops != null && _tabStops.Count > 0;

		/// <summary>
		/// With custom stops, skips the first index entries in list order, sorts the rest by
		/// position and returns the first one at or after position. Returns null when there are no
		/// custom stops or none lies ahead, and advanceToTab then uses the default grid.
		/// </summary>
		private TabStop GetTabStop(int index, float position)
		{
			if (!HasTabStops)
				return null;
			var curPos = position;
			return _tabStops
				.Skip(index)
				.OrderBy(t => t.Position)
				.FirstOrDefault(t => curPos <= t.Position);
		}

		/// <summary>
		/// Draws a line that contains tab pieces. Each piece is placed at bounds.X plus its X in
		/// device units plus an alignment offset, and tab pieces are filled with their leading
		/// character.
		/// </summary>
		private void DrawTabbedLine(GraphicsCache cache, RectangleF bounds, Line line, Brush brush, StringFormat format)
		{
			var gg = cache.Graphics;
			var tabScale = GetHorizontalDpi(cache);
			var widths = new float[line.GetPieceCount()];
			// Tab pieces start with the distance to their anchor. From the third piece on, a text
			// piece that starts after the tab piece before it widens that tab so it reaches the
			// text.
			for (int j = 0; j < line.GetPieceCount(); j++)
			{
				var piece = line.GetPiece(j);
				if (piece is TabPiece tabPiece)
					widths[j] = (tabPiece.Anchor - tabPiece.X)*tabScale;
				if (piece is TextPiece textPiece)
				{
					widths[j] = MeasureTextWidth(cache, textPiece.Text, bounds.Size, format);
					var prev = j - 1 > 0 ? line.GetPiece(j - 1) as TabPiece : null;
					if (prev != null && prev.X < textPiece.X)
						widths[j-1] = (textPiece.X - prev.X)*tabScale;
				}
			}

			float curPos = 0;
			var sumWidth = widths.DefaultIfEmpty().Sum();

			// Right alignment shifts the line by the free width, which can be negative. Center
			// shifts it only when the pieces fit.
			switch (Alignment)
			{
				case TextAlignment.Right: curPos = bounds.Width - sumWidth; break;
				case TextAlignment.Center:
					if (sumWidth <= bounds.Width)
						curPos = (bounds.Width - sumWidth)/2;
					break;
			}

			for (int j = 0; j < line.GetPieceCount(); j++)
			{
				var piece = line.GetPiece(j);
				RectangleF rect = new RectangleF(bounds.X + curPos +piece.X * tabScale, bounds.Y, widths[j], bounds.Height);

				if (piece is TextPiece)
					gg.DrawString(piece.Text, Font, brush, rect, format);
				// Leader characters fill the tab width with whole copies of LeadingChar, and the
				// leftover is spread as gaps. With a width of 50 and an 8-unit character there are
				// 6 copies and 2 units left over, so each gap is 0.4.
				if (piece is TabPiece tabPiece && tabPiece.Tab != null && tabPiece.Tab.LeadingChar != null && rect.Width > 0)
				{
					var tabString = tabPiece.Tab.LeadingChar;
					if (string.IsNullOrEmpty(tabString))
						continue;
					var step = MeasureTextWidth(cache, tabString, bounds.Size, format);
					int repeats = (int) Math.Floor(rect.Width/step);
					if (repeats <= 0)
						continue;
					var restWidth = rect.Width - repeats*step;
					var gapWidth = repeats > 1 ? restWidth/(repeats - 1) : restWidth;
					// Each copy is drawn at rect.X + i·step, and rect.X moves by one gap until the
					// leftover is used up.
					for (int i = 0; i < repeats; i++)
					{
						gg.DrawString(tabString, Font, brush, new RectangleF(rect.X + i*step, rect.Y, step, rect.Height), format);
						if (restWidth > 0)
						{
							rect.X += Math.Min(gapWidth, restWidth);
							restWidth -= gapWidth;
						}
					}
				} 
			}
		}

		public void Render(GraphicsCache cache, RectangleF outRect)
		{
			RenderImpl(cache, outRect);
		}

		/// <summary>
		/// Draws the formatted lines inside outRect, which is in inches. Padding is removed, the
		/// rectangle is scaled to device units, and the text is laid out if needed. Clip and
		/// transform are then set for overflow and rotation, and each line is drawn according to
		/// its alignment until the bottom of the box is passed. The Graphics transform and clip are
		/// restored at the end.
		/// </summary>
		protected virtual void RenderImpl(GraphicsCache cache, RectangleF outRect)
		{
			// A width that differs from the last layout width marks the layout stale.
			if (outRect.Width != m_formattedWidth)
				m_bFormatted = false;

			// Scale the outRectangle to printing resolution if needed.
			float xScale = GetHorizontalDpi(cache);
			float yScale = GetVerticalDpi(cache);
			outRect = ApplyPadding(outRect, _padding);
			var outRectDev = ScaleRect(outRect, xScale, yScale);

			var testAngle = _textAngle;
			bool swappedSize = testAngle == 90 || testAngle == 270;

			if (!m_bFormatted)
			{
				FormatText(cache, outRect, ref outRectDev);
			}

			if (m_lines == null || m_lines.Count == 0) return;

			var g = cache.Graphics;
			// A copy of the world transform, restored as the last step.
			Matrix original = g.Transform.Clone();

			outRectDev.Height += 1;
			float dx = 0;
			float dy = 0;
			float verticalProtectionTrim = 0;
			Region clip = null;
			bool hasClip = false;

			// When the text is taller than the box and is either not top-aligned or justified,
			// unrotated output is clipped to the box, extended by about a pixel at the top and
			// right.
			if (m_outputSize.Height > outRect.Height)
			{
				if (VertAlignment != VerticalTextAlignment.Top ||
					Alignment == TextAlignment.Justify)
				{
					if (TextAngle == 0)
					{
						clip = g.Clip.Clone();
						var fittedClip = new Region(RectangleF.FromLTRB(
							outRectDev.Left,
							((int)Math.Floor((double)outRectDev.Top) - 1),
							((int)Math.Ceiling((double)outRectDev.Right) + 1),
							outRectDev.Bottom));
						g.IntersectClip(fittedClip);
						hasClip = true;
					}
				}
			}

			Matrix trans = null;
			// For rotated text, clips to the box and sizes the unrotated text in device units,
			// capped by the box, with the box sides swapped at 90 and 270 degrees.
			// CalcRectRotation then finds the bounding box of the rotated text.
			if (TextAngle != 0)
			{
				// Rotate and translate the graphics to the text position.
				clip = g.Clip.Clone();
				trans = g.Transform.Clone();
				var rotateInDevice = outRectDev;
				g.IntersectClip(rotateInDevice);
				hasClip = true;
				// Calculate the bounds of the text without rotation in display device coordinate.
				float xm = 0;
				var ym = 0f;

				float dwMeasuredWidth;
				float dwMeasuredHeight;
				if (!swappedSize)
				{
					dwMeasuredWidth = Math.Min(m_outputSize.Width * xScale, rotateInDevice.Width);
					dwMeasuredHeight = Math.Min(m_outputSize.Height * yScale, rotateInDevice.Height);
				}
				else
				{
					dwMeasuredWidth = Math.Min(m_outputSize.Width * xScale, rotateInDevice.Height);
					dwMeasuredHeight = Math.Min(m_outputSize.Height * yScale, rotateInDevice.Width);
				}

				CalcRectRotation(dwMeasuredWidth, dwMeasuredHeight, -TextAngle, out float x1n, out float y1n, out xm, out ym);
				var adjAngleVector = new PointF(x1n, y1n);
				// The offset to the rotated box's left-most and top-most corner is turned from
				// page into world space by transforming two points and taking their difference, so
				// any existing transform on the Graphics is respected.
				var adjAngleVector2 = new[] { rotateInDevice.Location, rotateInDevice.Location - new SizeF(adjAngleVector) };

				g.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Page, System.Drawing.Drawing2D.CoordinateSpace.World, adjAngleVector2);
				var adjRectLocation = adjAngleVector2[0];
				adjAngleVector = adjRectLocation - new SizeF(adjAngleVector2[1]);

				// The readjustment of alignment to be done after the rotation.
				if (VertAlignment != VerticalTextAlignment.Top)
				{
					var cos = Math.Cos(TextAngle * Math.PI / 180);
					var sin = Math.Sin(TextAngle * Math.PI / 180);
					switch (VertAlignment)
					{
						case VerticalTextAlignment.Bottom:
							dy = outRect.Height * yScale - ym;
							break;
						case VerticalTextAlignment.Middle:
							dy = (outRect.Height * yScale - ym) / 2;
							break;
					}

					dx = -(float)(dy * sin);
					dy = (float)(dy * cos);
				}

				// Readjust for horizontal alignment.
				verticalProtectionTrim = 0f;
				// The horizontal alignment offset is the box width minus the rotated width, halved
				// for Center. At 180 degrees the right-aligned offset is always used.
				if (Alignment == TextAlignment.Right)
					verticalProtectionTrim = outRectDev.Width - xm;
				else if (Alignment == TextAlignment.Center)
					verticalProtectionTrim = (outRectDev.Width - xm) / 2;

				if (TextAngle == 180)
					verticalProtectionTrim = outRectDev.Width - xm;

				var adjXcVector = new[] { new PointF(verticalProtectionTrim, 0), new PointF() };

				g.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Page, System.Drawing.Drawing2D.CoordinateSpace.World, adjXcVector);
				adjXcVector[0] -= new SizeF(adjXcVector[1]);

				// Moves the box origin to 0,0, rotates by -TextAngle, then moves back, correcting
				// for the rotated corner and the alignment offset. Each step is appended after the
				// existing transform.
				g.TranslateTransform(-adjRectLocation.X, -adjRectLocation.Y, MatrixOrder.Append);
				g.RotateTransform(-TextAngle, MatrixOrder.Append);
				// Translate to the centre of the control
				g.TranslateTransform(adjRectLocation.X - adjAngleVector.X + adjXcVector[0].X,
					adjRectLocation.Y - adjAngleVector.Y, MatrixOrder.Append);
			}
			else
			{

				// Unrotated vertical alignment shifts the first line by the free height, or half
				// of it, in device units. The shift is negative when the text is taller than the
				// box.
				if (VertAlignment != VerticalTextAlignment.Top)
				{
					switch (VertAlignment)
					{
						case VerticalTextAlignment.Bottom:
							dy = (outRect.Height - (float)m_outputSize.Height) * yScale;
							break;
						case VerticalTextAlignment.Middle:
							dy = ((outRect.Height - (float)m_outputSize.Height) * yScale) / 2;
							break;
					}
				}
			}

			var drawFormat = (StringFormat)cache.StringFormat.Clone();

			// Sets half-inch default tabs in device units.
			ApplyTabStops(cache, drawFormat);
			if (_verticalText)
				// Vertical orientation
				drawFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			else
			{
				if (_wrapMode == WrapMode.NoWrap)
					drawFormat.FormatFlags = StringFormatFlags.NoWrap;
				else
				{
					// NoClip is used only when the text is not justified and
					// MultiParagraphProcessing is off; otherwise all flags are cleared.
					bool ifLocalNoClipMeasureTrailingSpaces =
						_align != TextAlignment.Justify && !MultiParagraphProcessing;
					drawFormat.FormatFlags = ifLocalNoClipMeasureTrailingSpaces ? StringFormatFlags.NoClip : 0;
				}
			}

			var drawRect = RectangleF.Empty;

			drawRect.Y = outRectDev.Top + dy;
			var brush = new SolidBrush(TextColor);
			var backbrush = new SolidBrush(BackColor);

			// Each line rectangle is at least as tall as the font's line spacing, converted from
			// design units through the em height.
			var lineHeight = Font.GetHeight(cache.Graphics);
			var emHeight = Font.FontFamily.GetEmHeight(Font.Style);
			var linedHeightActual = lineHeight / emHeight * Font.FontFamily.GetLineSpacing(Font.Style); //in emwise
			for (int i = 0; i < m_lines.Count; i++)
			{
				Line curLine = m_lines[i];

				var lineText = curLine.GetText();
				var trimmedLineText = lineText.TrimEnd();

				var outmax = outRect.Bottom * yScale;
				// Stops once a line starts below the box.
				if (drawRect.Y > outmax) break;

				drawRect.X = outRectDev.Left + dx;
				// At 90 and 270 degrees the line rectangle is a square with the box height as its
				// side.
				if (swappedSize)
				{
					drawRect.Height = outRectDev.Height;
					drawRect.Width = drawRect.Height;
				}
				else
				{
					drawRect.Width = outRectDev.Width;
					drawRect.Height = Math.Max(linedHeightActual, lineHeight);
				}

				// Trim bottom
				if (drawRect.Bottom > outmax)
				{
					// Cuts the last visible line at the box bottom, plus one unit.
					drawRect.Height = outmax - drawRect.Y + 1;
				}

				// For RTL text the near edge is the right edge, so Far and Near swap.
				if (Alignment == TextAlignment.Right)
				{
					var alignment = _isRightToLeft ? StringAlignment.Near : StringAlignment.Far;
					drawFormat.Alignment = alignment;
					drawFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
				}
				else if (_isRightToLeft)
				{
					drawFormat.Alignment = StringAlignment.Far;
				}

				if (_isRightToLeft)
					drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

				// Rounds the left edge to the nearest unit and nearly always rounds the width and
				// height up, so the drawn area covers the fractional rectangle.
				var rectangle = new Rectangle((int)(drawRect.Left + 0.5f), (int)drawRect.Top, (int)(drawRect.Width + 0.999f), (int)(drawRect.Height + 0.999f));

				// Justified text draws the last line of each paragraph like left-aligned text,
				// unless DistributeAllLines is set.
				bool isLastLine =IsLastLineInParagraph(i) &&
					!(Alignment == TextAlignment.Justify && TextJustify == TextJustify.DistributeAllLines);
				// Any custom tab stop sends every line through DrawTabbedLine, whatever the
				// alignment.
				if (HasTabStops)
				{
					if (BackColor != Color.Transparent)
						g.FillRectangle(backbrush, rectangle);
					// add NoClip to enable overhanging trailing whitespaces
					var format = (StringFormat) drawFormat.Clone();
					format.FormatFlags |= StringFormatFlags.NoClip;
					format.Trimming = StringTrimming.Character; // HACK workaround 279699, looks like no-wrap lines might not have char AND no-clip flags set, yet tailing whitespaces trimming occurs.
					using (format)
						DrawTabbedLine(cache, rectangle, curLine, brush, format);
				}
				else if (Alignment == TextAlignment.Left ||
					Alignment == TextAlignment.Justify && (isLastLine || (TextAngle != 0 && TextAngle != 180)))
				{
					if (_isRightToLeft)
					{
						drawFormat.Alignment = StringAlignment.Near;
						drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}
					if (BackColor != Color.Transparent)
						g.FillRectangle(backbrush, rectangle);
					DrawTextLine(cache, lineText, Font, brush, (RectangleF)rectangle, drawFormat, LayoutMode2.Normal, curLine.Selection);
				}
				else if (Alignment == TextAlignment.Right)
				{
					// Right alignment starts from a fresh typographic format that copies only
					// digit substitution, tab stops and the hotkey prefix from the cache format.
					drawFormat.Dispose();
					drawFormat = CopyFormatSettings(StringFormats.GetTypographicFormat(), cache.StringFormat);
					ApplyTabStops(cache, drawFormat);

					// GDI+ seems to mess up if the usable area is not the same as the
					// area that needs to be covered. Actually it should not.
					// However, the Y axis doesn't to be adjusted.
					if (TextAngle == 0 || TextAngle == 180)
						drawFormat.Alignment = StringAlignment.Far;
					else
						drawFormat.Alignment = StringAlignment.Near;

					drawFormat.FormatFlags = 0;
					drawFormat.FormatFlags |= StringFormatFlags.FitBlackBox;

					if (_isRightToLeft)
						drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

					if (_wrapMode == WrapMode.NoWrap)
						drawFormat.FormatFlags |= StringFormatFlags.NoWrap;

					if (TextAngle != 0 && TextAngle != 180)
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backbrush, rectangle);
						DrawTextLine(cache, trimmedLineText, Font, brush, (RectangleF)rectangle, drawFormat, LayoutMode2.Normal, curLine.Selection);
					}
					else
					{
						// measure first and manually clip
						if (_wrapMode == WrapMode.NoWrap)
						{
							float orizWidth = drawRect.Width;
							drawRect.Width = MaxFormatSizeWidth;
							RectangleF rawS = RectangleF.Empty;
							if (trimmedLineText.Length > 0)
							{
								CharacterRange[] ranges1 = { new CharacterRange(0, trimmedLineText.Length) };
								drawFormat.SetMeasurableCharacterRanges(ranges1);
								rawS = g.MeasureCharacterRanges(trimmedLineText, Font, drawRect, drawFormat)[0].GetBounds(g);
							}

							if (rawS.Width > outRectDev.Width)
							{
								if (!hasClip)
								{
									clip = g.Clip.Clone();
									var fittedClip = new Region(outRectDev);
									g.IntersectClip(fittedClip);
									hasClip = true;
								}
								var right = outRectDev.Right;
								drawRect.X = right - rawS.Width + 1;
								drawRect.Width = rawS.Width + 1;
							}
							else
								drawRect.Width = orizWidth;
						}
					}

					if (trimmedLineText.Length != 0)
					{
						var tempRect = (RectangleF)rectangle;
						// The background covers only the content and ends at the box's right edge.
						tempRect.X = outRectDev.Left + dx + outRectDev.Width - curLine._contentWidth * xScale;

						tempRect.Width = curLine._contentWidth * xScale - RoundUpTolerance;

						if (BackColor != Color.Transparent)
							g.FillRectangle(backbrush, tempRect);
						DrawTextLine(cache, trimmedLineText, Font, brush, (RectangleF)rectangle, drawFormat, LayoutMode2.Normal, curLine.Selection);
					}
				}
				else if (Alignment == TextAlignment.Center)
				{
					// Center alignment uses the same kind of fresh format. At 0 and 180 degrees
					// only non-empty lines are drawn.
					drawFormat.Dispose();
					drawFormat = CopyFormatSettings(StringFormats.GetTypographicFormat(), cache.StringFormat);
					ApplyTabStops(cache, drawFormat);
					drawFormat.Alignment = StringAlignment.Near;
					drawFormat.FormatFlags = (_wrapMode == WrapMode.NoWrap && !_verticalText) ? StringFormatFlags.NoClip : 0;
					if (_isRightToLeft)
					{
						drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
						drawFormat.Alignment = StringAlignment.Far;
					}

					if (TextAngle != 0 && TextAngle != 180)
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backbrush, rectangle);
						DrawTextLine(cache, trimmedLineText, Font, brush, (RectangleF)rectangle, drawFormat, LayoutMode2.Normal, curLine.Selection);
					}
					else
					{
						if (trimmedLineText.Length != 0)
						{
							drawFormat.Alignment = StringAlignment.Center;
							if (BackColor != Color.Transparent)
								g.FillRectangle(backbrush, rectangle);
							DrawTextLine(cache, trimmedLineText, Font, brush, (RectangleF)rectangle, drawFormat, LayoutMode2.Normal, curLine.Selection);
						}
					}
				}
				else if (Alignment == TextAlignment.Justify)
				{
					// Justified lines that do not end a paragraph go through DrawJustifiedLine,
					// which may replace rectangle.
					DrawJustifiedLine(cache, curLine, outRectDev, drawRect, backbrush, brush, ref rectangle);
				}

				// Advances by the laid-out line height, which includes LineSpacing, converted to
				// device units.
				drawRect.Y += curLine._lineHeight * yScale;
			}

			drawFormat.Dispose();
			brush.Dispose();
			backbrush.Dispose();

			// Restores the clip saved by the overflow or no-wrap clipping, then, for rotated text,
			// the transform and clip from before rotation. The original transform is set last.
			if (hasClip)
				g.Clip = clip;

			if (TextAngle != 0)
			{
				g.Transform = trans;

				g.Clip = clip;
			}

			g.Transform = original;
		}

		/// <summary>
		/// Copies digit substitution, tab stops and the hotkey prefix from source into format and
		/// returns format. Alignment, flags and trimming are not copied.
		/// </summary>
		private static StringFormat CopyFormatSettings(StringFormat format, StringFormat source)
		{
			format.SetDigitSubstitution(source.DigitSubstitutionLanguage, source.DigitSubstitutionMethod);
			var tabStops = source.GetTabStops(out float firstTabOffset);
			format.SetTabStops(firstTabOffset, tabStops);
			format.HotkeyPrefix = source.HotkeyPrefix;

			return format;
		}

		/// <summary>
		/// Stores the value and clears m_bFormatted only when CompareTo reports a difference.
		/// </summary>
		private void SetValue<T0>(ref T0 field, T0 value) where T0 : IComparable
		{
			int num = field.CompareTo(value);
			if (num != 0)
			{
				field = value;
				m_bFormatted = false;
			}
		}

		/// <summary>
		/// Uses an identity comparison, so equal but distinct objects still count as a change.
		/// </summary>
		private void SetReference<T0>(ref T0 field, T0 value)
		{
			if ((object)field != (object)value)
			{
				field = value;
				m_bFormatted = false;
			}
		}
		
		/// <summary>
		/// Snaps the spacing in inches to whole pixels at the first captured DPI, then returns it
		/// in whole device units at the current DPI, or at 100 when printing. At 96 DPI, 0.03 inch
		/// gives floor(2.88)/96 ≈ 0.0208, which becomes floor(2.0) = 2 on screen and floor(2.08) =
		/// 2 when printing.
		/// </summary>
		private float AlignCharacterSpacing(GraphicsCache cache, float spacing)
		{
			if (s_cachedDpi == 0)
				s_cachedDpi = cache.DpiX;
			spacing = (float)System.Math.Floor(spacing * s_cachedDpi) / s_cachedDpi;

			return (float)System.Math.Floor(spacing * (_printing ? PrintingDpi : cache.DpiX));
		}

		/// <summary>
		/// Measures with variation selectors removed, then counts them back into charactersFitted.
		/// When there is character spacing, the slower loop in MeasureStringWithSpacing is used.
		/// </summary>
		private SizeF MeasureString(GraphicsCache cache, string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
		{
			var removedIndexes = RemoveVariationSelectors(text, out string cleanText);
			int fitted;
			SizeF sizef = _characterSpacing == 0.0f || text.Length == 0 ? cache.Graphics.MeasureString(cleanText, font, layoutArea, format, out fitted, out linesFilled) : MeasureStringWithSpacing(cache, cleanText, font, layoutArea, format, _characterSpacing, out fitted, out linesFilled);
			charactersFitted = AdjustFittedChars(fitted, removedIndexes);
			return sizef;
		}

		/// <summary>
		/// Maps a fitted count in the clean text back to the original text: every removed pair at
		/// or before the running index adds 2. With one selector pair at index 1 and 3 clean
		/// characters fitted, the result is 5.
		/// </summary>
		private int AdjustFittedChars(int fitted, List<int> removedIndexes)
		{
			int index = fitted;
			for (int index1 = 0; index1 < removedIndexes.Count; index1 += 2)
			{
				int num = removedIndexes[index1];
				if (num <= index)
					index += 2;
				else
					break;
			}

			return index;
		}

		/// <summary>
		/// Records both indexes of each removed surrogate pair as positions in the original text.
		/// index1 - intList.Count is the same position in the shortened string, since each earlier
		/// removal took out two characters.
		/// </summary>
		private List<int> RemoveVariationSelectors(string text, out string cleanText)
		{
			var intList = new List<int>();
			cleanText = text;
			for (int index1 = 0; index1 < text.Length; ++index1)
			{
				if (char.IsSurrogatePair(text, index1))
				{
					if (VariationSelectorExtensions.IsVariationSelector(text, index1))
					{
						cleanText = cleanText.Remove(index1 - intList.Count, 2);
						intList.Add(index1);
						intList.Add(index1 + 1);
					}

					// Skips the low surrogate of the pair.
					++index1;
				}
			}

			return intList;
		}

		/// <summary>
		/// Shrinks the candidate string until its GDI+ width plus the spacing between its text
		/// elements fits the box. Each pass cuts the string to what GDI+ fits and drops one
		/// trailing resource character when present. It then adds spacing for the trimmed text and,
		/// if the result is still too wide, drops one more character or surrogate pair and repeats.
		/// </summary>
		private SizeF MeasureStringWithSpacing(GraphicsCache cache, string text, Font font, SizeF layoutArea, StringFormat format, float characterSpacing, out int charactersFitted, out int linesFilled)
		{
			SizeF sizef = SizeF.Empty;
			charactersFitted = 0;
			linesFilled = 0;
			var str1 = text;
			var measureFormat = CopyFormatSettings(StringFormats.GetDefaultFormat(), format);
			measureFormat.Alignment = format.Alignment;
			measureFormat.FormatFlags = format.FormatFlags;
			measureFormat.LineAlignment = format.LineAlignment;
			measureFormat.Trimming = format.Trimming;
			while (str1.Length > 0)
			{
				sizef = cache.Graphics.MeasureString(str1, font, layoutArea, measureFormat, out charactersFitted, out linesFilled);
				if (charactersFitted < str1.Length)
					str1 = str1.Substring(0, charactersFitted);
				if (str1.EndsWith(StringResources.GetString(17241)))
				{
					text = str1;
					str1 = str1.Substring(0, str1.Length - 1);
					sizef = cache.Graphics.MeasureString(str1, font, layoutArea, measureFormat);
				}
				string str2 = str1.TrimEnd();
				sizef.Width += MeasureCharacterSpacing(cache, str2, characterSpacing);
				if (sizef.Width <= layoutArea.Width)
					break;
				if (str1.Length > 0)
					str1 = str1.Substring(0, str1.Length - (NumericSymbolMapper.IsLowSurrogate(str1[str1.Length - 1]) && str1.Length > 1 && NumericSymbolMapper.IsHighSurrogate(str1[str1.Length - 2]) ? 2 : 1));
			}

			measureFormat.Dispose();
			// Without wrapping, the whole string counts as fitted.
			if ((format.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap)
				charactersFitted = text.Length;
			return sizef;
		}

		/// <summary>
		/// Multiplies the spacing in device units by the number of gaps between text elements.
		/// "abc" has 2 gaps, so if the spacing snaps to 2 units the result is 4.
		/// </summary>
		protected float MeasureCharacterSpacing(GraphicsCache cache, string text, float characterSpacing)
		{
			characterSpacing = AlignCharacterSpacing(cache, characterSpacing);
			return characterSpacing * CountCharacterGaps(text);
		}

		/// <summary>
		/// Counts text elements after removing a resource string; a base character and its
		/// combining marks count as one.
		/// </summary>
		private static int CountTextElements(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			text = text.Replace(StringResources.GetString(17247), "");
			return StringInfo.ParseCombiningCharacters(text).Length;
		}

		private static int CountCharacterGaps(string text)
		{
			int count = CountTextElements(text);
			if (count > 0)
				count--;
			return count;
		}

		/// <summary>
		/// Floors a value to the device pixel grid. 0.1234 at 96 DPI gives floor(11.85)/96 = 11/96
		/// ≈ 0.1146.
		/// </summary>
		protected static float AlignValue(float value, float dpi)
		{
			return (float)System.Math.Floor(value * dpi) / dpi;
		}

		/// <summary>
		/// Sets ten equal tab stops of half an inch in device units, starting at 0; at 96 DPI each
		/// is 48. The arrays are shared through the static cache.
		/// </summary>
		internal void ApplyTabStops(GraphicsCache cache, StringFormat format)
		{
			float key = 0.5f * GetHorizontalDpi(cache);
			float[] numArray;
			lock (s_tabStopsCache)
			{
				if (!s_tabStopsCache.TryGetValue(key, out numArray))
				{
					numArray = new float[10];
					for (int index = 0; index < numArray.Length; ++index)
						numArray[index] = key;
					s_tabStopsCache[key] = numArray;
				}
			}
			format.SetTabStops(0.0f, numArray);
		}

		/// <summary>
		/// Draws one line along one of three paths: GDI+ DrawString, per-word placement in
		/// DrawTextWithCharacterRanges, or the GDI text renderer. The path is chosen from
		/// PreferGdiRendering, the character spacing, the layout mode and ScriptDetector.ttn.
		/// </summary>
		private void DrawTextLine(GraphicsCache cache, string text, Font font, Brush brush, RectangleF rect, StringFormat format, LayoutMode2 mode, SelectionRange selection)
		{
			if (!selection.IsEmpty)
			{
				// Clamps the selection to the text. Start 2 with length 10 on 5 characters becomes
				// length 3.
				if (selection.End >= text.Length)
					selection = new SelectionRange(selection.Start, Math.Max(0, text.Length - selection.Start));
			}
			bool isComplexScript = ScriptDetector.ttn(text);
			bool flag1 = !selection.IsEmpty && _isRightToLeft && isComplexScript;
			bool flag2 = CharacterSpacing == 0.0f && mode == LayoutMode2.Fitted && (!isComplexScript && !GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility.GraphicsExtensions.PreferGdiRendering(text));

			// The DrawString path is also used for a selection on RTL text when ttn returns true
			// for it.
			if ((!GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility.GraphicsExtensions.PreferGdiRendering(text) && CharacterSpacing == 0.0f && mode == LayoutMode2.Normal) || flag1)
			{
				// An ExternalException from GDI+ is swallowed, so the line is skipped rather than
				// failing the whole render.
				try
				{
					var graphics = cache.Graphics;
					ApplyTabStops(cache, format);
					var layoutRectangle = rect;

					graphics.DrawString(text, font, brush, layoutRectangle, format);
					// A selection is drawn by filling the measured range, then drawing the text
					// again in the selection colour, clipped to that range. The previous clip is
					// put back even if drawing fails.
					if (!selection.IsEmpty)
					{
						using (Brush backBrush = new SolidBrush(_selectionBackColor))
						using (Brush inkBrush = new SolidBrush(_selectionForeColor))
						{
							format.SetMeasurableCharacterRanges(new[] { new CharacterRange(selection.Start, selection.Length) });
							var region = graphics.MeasureCharacterRanges(text, font, layoutRectangle, format).First();
							graphics.FillRegion(backBrush, region);
							var clip = graphics.Clip;
							try
							{
								if (clip != null)
									region.Intersect(clip);

								graphics.Clip = region;
								graphics.DrawString(text, font, inkBrush, layoutRectangle, format);
							}
							finally
							{
								graphics.Clip = clip;
							}
						}
					}
				}
				catch (ExternalException)
				{
				}
			}
			else if (flag2)
				DrawTextWithCharacterRanges(cache.Graphics, text, font, brush, rect, format);
			else
			{
				// The renderer's state is saved, set for this line, and restored before the
				// renderer is disposed. TextAngle is passed multiplied by ten.
				var renderer = new GdiTextRenderer(cache.Graphics, Printing);
				var oldSmoothing = renderer.bcau;
				var oldColor = renderer.bcat;
				var oldSpacing = renderer.bcar;
				var oldBackgroundMode = renderer.bcas;
				var oldAlignment = renderer.bcaw;
				renderer.bcau = GdiTextRenderer.TextSmoothing.Enabled;
				renderer.tvq(font);
				renderer.bcaq = TextAngle * 10;
				if (brush is SolidBrush brushColor)
					renderer.bcat = brushColor.Color;
				var scaledSpacing = AlignCharacterSpacing(cache, _characterSpacing);
				renderer.bcar = scaledSpacing;
				// Only a fully opaque back colour uses the opaque background mode.
				if (BackColor.A == 255)
				{
					renderer.bcas = GdiTextRenderer.BackgroundMode.Opaque;
					renderer.tvn(BackColor);
				}
				else
					renderer.bcas = GdiTextRenderer.BackgroundMode.Transparent;
				if (rect.Width > 0 && rect.Height > 0)
					renderer.bcav = rect;
				int adjustedX;
				bool isRtl = format.FormatFlags.HasFlag(StringFormatFlags.DirectionRightToLeft);
				uint just = 0u;
				// The x handed to the renderer follows the alignment: the centre for Center, the
				// left edge for Near (or for Far under RTL), and the right edge otherwise.
				if (format.Alignment == StringAlignment.Center)
				{
					adjustedX = (int)(rect.Left + (rect.Width / 2f));
					just |= TextAlignCenter;
				}
				else if ((format.Alignment == StringAlignment.Near && !isRtl) || (format.Alignment == StringAlignment.Far && isRtl))
				{
					adjustedX = (int) rect.Left;
					just |= TextAlignLeft;
				}
				else
				{
					adjustedX = (int) rect.Right;
					just |= TextAlignRight;
				}

				if (isRtl)
					just |= TextAlignRtlReading;
				
				renderer.bcaw = just;
				text = text.Replace(StringResources.GetString(17245), "");
				if (!selection.IsEmpty)
					renderer.tvl(selection.Start, selection.Length, _selectionBackColor, _selectionForeColor);
				// The layout mode is cast directly to TextEffect.
				renderer.bcax = (GdiTextRenderer.TextEffect)mode;
				renderer.twf(adjustedX, rect.Top, rect.Size.ToSize(), text);
				renderer.bcau = oldSmoothing;
				renderer.bcat = oldColor;
				renderer.bcar = oldSpacing;
				renderer.bcas = oldBackgroundMode;
				renderer.bcaw = oldAlignment;
				renderer.Dispose();
			}
		}

		/// <summary>
		/// With Traditional digit substitution and a non-zero language, each character is passed
		/// through the culture's NumericSymbolMapper. Other substitution methods return the text
		/// unchanged.
		/// </summary>
		private string SubstituteDigits(string text, StringFormat format)
		{
			switch (format.DigitSubstitutionMethod)
			{
				case StringDigitSubstitute.Traditional:
					int digitSubstitutionLanguage = format.DigitSubstitutionLanguage;
					if (digitSubstitutionLanguage == 0)
						break;
					if (_digitCultureProvider == null)
						_digitCultureProvider = new DigitCultureProvider();
					var culture = _digitCultureProvider.GetDigitCulture(new CultureInfo(format.DigitSubstitutionLanguage));
					var mapper = new NumericSymbolMapper(culture);
					var chArray = text.ToCharArray();
					for (int index = 0; index < chArray.Length; ++index)
						chArray[index] = (char)mapper[chArray[index]];
					text = new string(chArray);
					break;
			}
			return text;
		}

		/// <summary>
		/// Spreads the words of a line across rect. Words are measured in blocks of at most 32
		/// ranges, the GDI+ limit for MeasureCharacterRanges. The width left after the words is
		/// shared between the gaps, and the last word of a block is drawn against the block's right
		/// edge. If the words of a block do not fit, the whole text is drawn once with DrawString
		/// and the method returns.
		/// </summary>
		internal static void DrawTextWithCharacterRanges(Graphics graphics, string text, Font font, Brush brush, RectangleF rect, StringFormat sourceFormat)
		{
			if (string.IsNullOrEmpty(text))
				return;
			var format = (StringFormat)sourceFormat.Clone();
			try
			{
				// Clears the lowest flag bit, StringFormatFlags.DirectionRightToLeft.
				format.FormatFlags = (StringFormatFlags)((int)format.FormatFlags & -2);
				const int x = 32;
				var ranges = new List<CharacterRange>(GetWordRanges(text));
				int rangeCount = ranges.Count;
				int block = 0;
				// For 70 words this gives 3 blocks of 32, 32 and 6 ranges.
				int blockCount = (int)Math.Ceiling(rangeCount / (float)x);
				float xPos = rect.X;
				int index = 0;
				do
				{
					int count = Math.Min(rangeCount, x);
					var crange = ranges.GetRange(index, count);
					int skippedChars = crange[crange.Count - 1].First - crange[0].First + crange[crange.Count - 1].Length;
					// Each block gets the share of rect's width that its characters have of the
					// whole text. The last block runs to rect's right edge, and every other block
					// loses 2 units.
					float width = rect.Width * skippedChars / text.Length;
					var left = new RectangleF(xPos, rect.Y, width, rect.Height);
					if (blockCount == 1)
						left = rect;
					else if (block == blockCount - 1)
						left = new RectangleF(left.X, left.Y, rect.Right - left.X, rect.Height);
					if (block != blockCount - 1)
						left.Width -= 2f;
					format.SetMeasurableCharacterRanges(crange.ToArray());
					var regionArray = graphics.MeasureCharacterRanges(text, font, rect, format);
					var rectList = new CharacterBounds[crange.Count];
					for (int j = 0; j < crange.Count; ++j)
					{
						var bounds = regionArray[j].GetBounds(graphics);
						rectList[j] = new CharacterBounds(crange[j], bounds);
					}

					var freeSpace = left.Width;
					foreach (var region in regionArray)
						freeSpace -= region.GetBounds(graphics).Width;
					if (freeSpace < 0.0f)
					{
						graphics.DrawString(text, font, brush, left, format);
						return;
					}

					format.Alignment = StringAlignment.Near;
					// twq is given the free space and the number of gaps; its enumerator supplies
					// the extra space placed after each word except the last.
					var step = GdiTextRenderer.twq((int)freeSpace, rectList.Length - 1).GetEnumerator();
					var currentX = left.Left;
					for (int j = 0; j < rectList.Length; ++j)
					{
						var crangeAndRect = rectList[j];
						bool last = j > 0 && j == rectList.Length - 1;
						string charsInRange = text.Substring(crangeAndRect.charRange.First, crangeAndRect.charRange.Length);
						if (last)
						{
							format.Alignment = StringAlignment.Far;
							graphics.DrawString(charsInRange, font, brush, left, format);
						}
						else
						{
							graphics.DrawString(charsInRange, font, brush, currentX, left.Top, format);
							step.MoveNext();
							currentX = currentX + crangeAndRect.bounds.Width + step.Current;
						}
					}
					index += count;
					rangeCount -= count;
					xPos += width;
					block++;
				}
				while (rangeCount > 0);
			}
			finally
			{
				format.Dispose();
			}
		}

		/// <summary>
		/// Yields ranges of non-blank text separated by runs of whitespace; leading whitespace
		/// joins the first range. "a  bc d" gives (0,1), (3,2) and (6,1), and "  a" gives (0,3).
		/// </summary>
		private static IEnumerable<CharacterRange> GetWordRanges(string text)
		{
			int old = 0;

			for (int i = 0; i < text.Length; ++i)
			{
				if (!char.IsWhiteSpace(text[i]) || text.Substring(old, i - old).Trim().Length == 0)
					continue;
				yield return new CharacterRange(old, i - old);
				while (i < text.Length && char.IsWhiteSpace(text[i]))
					++i;
				old = i;
			}

			if (old >= text.Length)
				yield break;
			if (text.Substring(old).Trim().Length <= 0)
				yield break;
			yield return new CharacterRange(old, text.Length - old);
		}

		/// <summary>
		/// Returns null or empty input, and input with no CR or LF, unchanged. Otherwise it
		/// replaces two resource strings with a third, in that order.
		/// </summary>
		public static string NormalizeLineFeeds(string inputString)
		{
			if (!string.IsNullOrEmpty(inputString))
				if (inputString.IndexOfAny(new[] { '\n', '\r' }) >= 0)
					return inputString.Replace(StringResources.GetString(17251), StringResources.GetString(17254)).Replace(StringResources.GetString(17252), StringResources.GetString(17254));
			return inputString;
		}

		/// <summary>
		/// Rotates the corners of a width × height box about its origin by angle degrees and
		/// returns the bounding box. leftMostX and topMostY are its minimum corner, never above 0,
		/// and dx and dy are its size. For a 10 × 5 box at 90 degrees the corners go to (0,10),
		/// (-5,0) and (-5,10), so leftMostX is -5, dx is 5, topMostY is 0 and dy is 10.
		/// </summary>
		public static void CalcRectRotation(float width, float height, float angle, out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			var p0 = new PointF(width, 0);
			var p1 = new PointF(0, height);
			var p2 = new PointF(width, height);

			var cos = Math.Cos(angle * Math.PI / 180);
			var sin = Math.Sin(angle * Math.PI / 180);

			var r0 = new PointF((float)(p0.X * cos - p0.Y * sin), (float)(p0.X * sin + p0.Y * cos));
			var r1 = new PointF((float)(p1.X * cos - p1.Y * sin), (float)(p1.X * sin + p1.Y * cos));
			var r2 = new PointF((float)(p2.X * cos - p2.Y * sin), (float)(p2.X * sin + p2.Y * cos));

			leftMostX = Math.Min(0, Math.Min(r0.X, Math.Min(r1.X, r2.X)));
			dx = Math.Max(0, Math.Max(r0.X, Math.Max(r1.X, r2.X))) - leftMostX;

			topMostY = Math.Min(0, Math.Min(r0.Y, Math.Min(r1.Y, r2.Y)));
			dy = Math.Max(0, Math.Max(r0.Y, Math.Max(r1.Y, r2.Y))) - topMostY;
		}

		/// <summary>
		/// Draws a justified line without its trailing whitespace. If the measured text plus
		/// character spacing is wider than bounds, it is squeezed with a horizontal scale about the
		/// line's left edge. Otherwise the line is passed on in Justified or Fitted mode, depending
		/// on TextJustify.
		/// </summary>
		private void DrawJustifiedLine(GraphicsCache cache, Line line, RectangleF bounds, RectangleF drawRect, Brush backBrush, Brush brush, ref Rectangle rectangle)
		{
			var gg = cache.Graphics;
			var lineText = line.GetText();
			var trimmedLine = lineText.TrimStart();
			// The leading whitespace is drawn, so the selection start already lines up with the
			// text as drawn.
			int indent = lineText.Length - trimmedLine.Length;
			trimmedLine = lineText.TrimEnd();
			if (trimmedLine.Length == 0) return;
			var trimmedSelection = line.Selection;
			// The selection is cut to the trimmed length, as in DrawTextLine.
			if (!trimmedSelection.IsEmpty && trimmedLine != lineText)
			{
				trimmedSelection = new SelectionRange(trimmedSelection.Start, trimmedSelection.Length);
				if (trimmedSelection.End >= trimmedLine.Length)
				{
					trimmedSelection = new SelectionRange(trimmedSelection.Start,  Math.Max(0, trimmedLine.Length - trimmedSelection.Start));
				}
			}

			StringFormat format = _characterSpacing == 0.0f
				? CopyFormatSettings(StringFormats.GetTypographicFormat(), cache.StringFormat)
				: CopyFormatSettings(StringFormats.GetDefaultFormat(), cache.StringFormat);
			format.Alignment = StringAlignment.Near;
			format.FormatFlags = 0;
			if (_isRightToLeft)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			var characterRanges = new[] { new CharacterRange(0, trimmedLine.Length) };
			format.SetMeasurableCharacterRanges(characterRanges);

			var measureRect = gg.MeasureCharacterRanges(trimmedLine, Font, drawRect, format)[0].GetBounds(gg);
			if (_characterSpacing != 0.0f)
				measureRect.Width += MeasureCharacterSpacing(cache, trimmedLine, _characterSpacing);

			if (measureRect.Width > bounds.Width)
			{
				// With 120 units of text in a 100-unit box, overSize is 0.2. Drawing is scaled by
				// 1/1.2 and the rectangle is widened by 1.2, so after scaling it still spans the
				// line.
				var overSize = (measureRect.Width - bounds.Width) / bounds.Width;
				var bakTrans = gg.Transform.Clone();
				gg.TranslateTransform(drawRect.Left, 0);
				gg.ScaleTransform(1 / (1 + overSize), 1);
				gg.TranslateTransform(-drawRect.Left, 0);

				rectangle = new Rectangle((int)(drawRect.Left + 0.5f), (int)drawRect.Top, (int)(drawRect.Width * (1 + overSize) + 0.999f), (int)(drawRect.Height + 0.999f));
				if (BackColor != Color.Transparent)
					gg.FillRectangle(backBrush, rectangle);
				DrawTextLine(cache, trimmedLine, Font, brush, (RectangleF)rectangle, format, LayoutMode2.Normal, trimmedSelection);
				// The transform is restored right after drawing.
				gg.Transform = bakTrans;
				format.Dispose();
				return;
			}

			rectangle = new Rectangle((int)(drawRect.Left + 0.5f), (int)drawRect.Top, (int)(drawRect.Width + 0.999f), (int)(drawRect.Height + 0.999f));
			// The default TextJustify gives Fitted and any other value gives Justified;
			// DrawTextLine then chooses its drawing path from that mode.
			DrawTextLine(cache, trimmedLine, Font, brush, (RectangleF)rectangle, format, _textJustify != default(TextJustify) ? LayoutMode2.Justified : LayoutMode2.Fitted, trimmedSelection);
			format.Dispose();
		}

		/// <summary>
		/// Always true unless the alignment is Justify. For justified text it is true for the last
		/// line, when there is only one line, or when every later line has no pieces. Otherwise it
		/// looks at the next line with pieces and returns true only if that line has exactly one
		/// piece and either the piece equals or ends with a resource string or the line is a
		/// paragraph start.
		/// </summary>
		public bool IsLastLineInParagraph(int line)
		{
			int count = m_lines.Count;
			if (Alignment != TextAlignment.Justify)
				return true;

			if (count <= 1)
				return true;

			if (line == count - 1)
				return true;
			bool carReturn = false;
			int lines = line + 1;
			int i;

			for (i = line + 1; i < count; ++i)
			{
				RText.Line nextPara = m_lines[i];
				if (nextPara != null)
				{
					if (nextPara.GetPieceCount() == 0)
						lines = lines + 1;
					else
					{
						lines = -1;
						string curWord = null;
						if (nextPara.GetPieceCount() > 0)
							curWord = nextPara.GetPiece(0).Text;

						if (nextPara.GetPieceCount() == 1 && curWord != null &&
							(curWord == StringResources.GetString(17258) || curWord.EndsWith(StringResources.GetString(17258)) || nextPara.IsParaStart))
							carReturn = true;

						break;
					}
				}
			}

			// lines, counted from line + 1, reaches count only when every later line was empty.
			if (lines == i)
				return true;

			return carReturn;
		}

		/// <summary>
		/// Printing uses a fixed 100 DPI, so the layout does not depend on the printer's
		/// resolution.
		/// </summary>
		internal float GetHorizontalDpi(GraphicsCache cache)
		{
			if (!_printing)
				return cache.DpiX;
			return PrintingDpi;
		}

		internal float GetVerticalDpi(GraphicsCache cache)
		{
			if (!_printing)
				return cache.DpiY;
			return PrintingDpi;
		}

		/// <summary>
		/// Converts padding from points to inches and shrinks rect by it. 36 points on the left and
		/// 36 on the right take 1 inch from the width.
		/// </summary>
		private static RectangleF ApplyPadding(RectangleF rect, PaddingEx padding)
		{
			rect.X += padding.Left / PointsPerInch;
			rect.Y += padding.Top / PointsPerInch;
			rect.Width -= padding.Horizontal / PointsPerInch;
			rect.Height -= padding.Vertical / PointsPerInch;
			return rect;
		}

		#endregion
		#region ARK
		/// <summary>
		/// Exposes the live list, unlike the copy returned by GetBlocks.
		/// </summary>
		internal IList<Line> Lines => this.m_lines;
		#endregion
		/// <summary>
		/// When either side of the box is below MinShrinkSize, the text is just measured at the
		/// given font. Without wrapping, the font is stepped down until it fits both width and
		/// height; otherwise only the height is searched, since wrapping adapts to the width.
		/// </summary>
		internal static Font ShrinkFontToFit(Func<Font, SizeF> measure, Font font, float maxWidth, float maxHeight, WrapMode wrapMode, bool multiLine)
		{
			if (maxWidth < MinShrinkSize || maxHeight < MinShrinkSize)
			{
				measure(font);
				return font;
			}

			if (wrapMode == WrapMode.NoWrap)
				return ShrinkFontByWidth(measure, font, maxWidth, maxHeight);
			return ShrinkFontByHeight(measure, font, maxHeight);
		}

		/// <summary>
		/// Steps down by half a point until the text fits both ways or the size is 2 points or
		/// less. Each new font replaces the last one, which is disposed unless it is the font
		/// passed in.
		/// </summary>
		private static Font ShrinkFontByWidth(Func<Font, SizeF> measure, Font font, float maxWidth, float maxHeight)
		{
			var font1 = font;
			while (true)
			{
				var sizef = measure(font);
				if ((sizef.Height <= maxHeight && sizef.Width <= maxWidth) ||
					font.SizeInPoints <= ShrinkToFitMinFontSize)
					break;

				if ((object)font != (object)font1)
					font.Dispose();
				font = new Font(font.FontFamily, font.SizeInPoints - 0.5f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
			}

			return font;
		}

		/// <summary>
		/// Searches in half points, using floor(size × 2) as both the starting point and the upper
		/// bound, so the result is never larger than the font passed in; 10.5 points gives 21.
		/// </summary>
		private static Font ShrinkFontByHeight(Func<Font, SizeF> measure, Font font, float maxHeight)
		{
			var num = (int)Math.Floor((double)font.SizeInPoints * 2);

			int iterations = 0;
			return ShrinkFontBinarySearch(measure, maxHeight, font, font, null, num, num, 0, false, ref iterations);
		}

		/// <summary>
		/// Each call measures font and estimates, from the height ratio, the half-point size whose
		/// height would match maxHeight. A large shrink on the first step jumps straight to that
		/// size; later shrinks move one half point, and growth moves by 2 or 1, up to
		/// maxHalfPoints. It stops when the step is 0, when a font that fits on the first step
		/// would have to grow, when the slack is tiny, or at the minimum size.
		/// </summary>
		private static Font ShrinkFontBinarySearch(Func<Font, SizeF> measure, float maxHeight, Font initialFont, Font font, Font prevFont, int maxHalfPoints, int halfPoints, int lastStep, bool narrowing, ref int iterations)
		{
			iterations++;
			SizeF sizef = measure(font);
			if (sizef.Height < MinShrinkSize)
				return font;

			int step;
			// 12 points (24 half points) measuring 3 inches tall in a 2-inch box gives a target of
			// 16, so the first step is -8, to 8 points. If 8 points measures 1.9 inches, the
			// target is 16 again, the step is 0 and 8 points is returned.
			int targetHalfPoints = (int) (halfPoints / sizef.Height * maxHeight);
			if (targetHalfPoints < halfPoints)
			{
				step = halfPoints - targetHalfPoints >= 3 && prevFont == null ? targetHalfPoints - halfPoints : -1;
				if (targetHalfPoints < ShrinkToFitMinFontSize * 2)
					step = (int)(ShrinkToFitMinFontSize * 2) - halfPoints;
			}
			else if (targetHalfPoints == halfPoints)
				step = 0;
			else
			{
				step = targetHalfPoints - halfPoints >= 2 && !narrowing ? 2 : 1;
				if (halfPoints + step > maxHalfPoints)
					step = maxHalfPoints - halfPoints;
			}

			if (step == 0 || (step > 0 && prevFont == null) || (step > 0 && maxHeight >= sizef.Height && maxHeight - sizef.Height < MinShrinkSize) || (step < 0 && halfPoints <= ShrinkToFitMinFontSize * 2))
			{
				DisposeFont(initialFont, font, prevFont);
				return font;
			}
			// After growing by one half point, a shrink means the previous size was the largest
			// that fits. That size is returned and measured again so the layout state matches it.
			// After a larger growth, the search switches to narrowing with single steps.
			if (prevFont != null && step < 0 && lastStep > 0)
			{
				if (lastStep == 1)
				{
					DisposeFont(initialFont, prevFont, font);
					iterations++;
					measure(prevFont);
					return prevFont;
				}

				narrowing = true;
			}
			// While narrowing, a growth right after a one-step shrink keeps the current font.
			if (step > 0 && lastStep < 0 && narrowing && lastStep == -1)
			{
				DisposeFont(initialFont, font, prevFont);
				return font;
			}

			// The previous font is disposed unless it is the initial font or the current one, then
			// the search continues at halfPoints + step.
			DisposeFont(initialFont, font, prevFont);
			prevFont = font;
			font = new Font(font.FontFamily, (halfPoints + step) / 2f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
			return ShrinkFontBinarySearch(measure, maxHeight, initialFont, font, prevFont, maxHalfPoints, halfPoints + step, step, narrowing, ref iterations);
		}

		/// <summary>
		/// Disposes font unless it is null or one of the two fonts to keep.
		/// </summary>
		private static void DisposeFont(Font keep1, Font keep2, Font font)
		{
			if ((object)font != null && (object)font != (object)keep1 && (object)font != (object)keep2)
				font.Dispose();
		}
	}
}
