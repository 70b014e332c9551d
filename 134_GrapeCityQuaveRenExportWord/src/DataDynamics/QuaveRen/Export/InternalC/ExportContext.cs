/*
 * Holds the drawing state that an exporter carries while it walks one filtered page: colors, pen,
 * font, text layout, padding, border, and a clip rectangle with a stack of saved clips. The
 * constructor keeps the page, whose font list SelectFont reads, then calls Reset for the default
 * colors and text settings. Clip handling works in pairs: PushClipRect saves the active clip,
 * IntersectClipRect narrows it or starts it, and PopClipRect restores the last saved clip or turns
 * clipping off. Clone copies every setting, gives the copy its own clip stack, and shares the font
 * and border objects. A static default font, derived once from the system menu font, seeds every
 * instance.
 */
namespace DataDynamics.QuaveRen.Export.InternalC
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Document.Section.Document.Filters;
	using GrapeCity.QuaveRen.Document.Section;
	using GrapeCity.QuaveRen;

	internal class ExportContext : ICloneable
	{
		public ExportContext(IFilteredPage page)
		{
			m_page = page;
			Reset();
		}

		/// <summary>
		/// Builds the shared default font once and caches it in a static field, so later calls
		/// return the same object. The Arial 9 value assigned first is overwritten in both branches
		/// below by a font derived from the system menu font.
		/// </summary>
		public static GrapeCity.QuaveRen.Document.Drawing.Font GetDefaultFontWithPointUnit()
		{
			if (DEFAULT_FONT_WITH_POINT_UNIT == null)
			{
				// declare DEFAULT_FONT_WITH_POINT_UNIT as Arial with size 9
				DEFAULT_FONT_WITH_POINT_UNIT = new GrapeCity.QuaveRen.Document.Drawing.Font("Arial", 9);
				System.Drawing.Font gdiMenuFont = System.Drawing.SystemFonts.MenuFont;
				if (gdiMenuFont.Unit != System.Drawing.GraphicsUnit.Point)
				{
					float sizeInPoint;
					using (Bitmap bmp = new Bitmap(1, 1))
					using (Graphics graphics = Graphics.FromImage(bmp))
					{
						// Pixels per point is DpiY divided by 72 points per inch, e.g. 96 / 72 ≈
						// 1.333.
						float dpi = (float)(graphics.DpiY / 72);
						// GetHeight gives the line height in pixels. Scaling by em height over
						// line spacing leaves the em size in pixels, and dividing by pixels per
						// point gives points. Example: 16 px height, em 2048, line spacing 2355 at
						// 96 DPI gives 16 × 2048 / 2355 ≈ 13.9 px, then / 1.333 ≈ 10.4 pt.
						sizeInPoint = gdiMenuFont.GetHeight(graphics) * gdiMenuFont.FontFamily.GetEmHeight(gdiMenuFont.Style) / gdiMenuFont.FontFamily.GetLineSpacing(gdiMenuFont.Style) / dpi;
					}
					// Rebuilt with GraphicsUnit.Point so that the cached font's Size is in points,
					// keeping the family, style, charset and vertical flag.
					System.Drawing.Font font = new System.Drawing.Font(gdiMenuFont.FontFamily, sizeInPoint, gdiMenuFont.Style, GraphicsUnit.Point, gdiMenuFont.GdiCharSet, gdiMenuFont.GdiVerticalFont);
					DEFAULT_FONT_WITH_POINT_UNIT = new GrapeCity.QuaveRen.Document.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
				}
				else
				{
					// The menu font is already in points, so it is assigned directly, relying on a
					// conversion to the document font type.
					DEFAULT_FONT_WITH_POINT_UNIT = gdiMenuFont;
				}
			}
			return DEFAULT_FONT_WITH_POINT_UNIT;
		}

		public bool IsClipActive
		{
			get
			{
				return m_isClipActive;
			}
		}

		/// <summary>
		/// Saves the current clip only while one is active; with clipping off, nothing is pushed.
		/// </summary>
		public void PushClipRect()
		{
			if (IsClipActive)
			{
				this.ClipStack.Push(ClipRect);
			}
		}

		/// <summary>
		/// Restores the most recently saved clip and marks clipping active. With no saved clip,
		/// clipping is switched off and ClipRect keeps its last value.
		/// </summary>
		public void PopClipRect()
		{
			if (m_stkClipRegions != null && this.ClipStack.Count > 0)
			{
				m_clipRect = this.ClipStack.Pop();
				m_isClipActive = true;
			}
			else
			{
				m_isClipActive = false;
				return;
			}
		}

		/// <summary>
		/// Narrows an active clip to its overlap with the given rectangle, or starts clipping with
		/// it. Example: active (0,0,100,100) intersected with (50,50,100,100) becomes
		/// (50,50,50,50). Rectangles that do not overlap leave RectangleF.Empty, which is still
		/// marked active.
		/// </summary>
		public void IntersectClipRect(RectangleF intersectClip)
		{
			if (IsClipActive)
			{
				m_clipRect.Intersect(intersectClip);
			}
			else
			{
				m_clipRect = intersectClip;
			}
			m_isClipActive = true;
		}

		public RectangleF ClipRect
		{
			get
			{
				return m_clipRect;
			}
		}

		/// <summary>
		/// Created on first access, so reading this allocates; Clone and PopClipRect test the field
		/// instead to avoid that.
		/// </summary>
		public Stack<RectangleF> ClipStack
		{
			get
			{
				if (m_stkClipRegions == null)
				{
					m_stkClipRegions = new Stack<RectangleF>();
				}
				return m_stkClipRegions;
			}
		}

		public object Clone()
		{
			// The constructor runs Reset, and every assignment below then overwrites those
			// defaults.
			ExportContext ret = new ExportContext(m_page);
			ret.BackColor = this.BackColor;
			ret.m_crBack = this.m_crBack;
			ret.BackStyleTransparent = this.BackStyleTransparent;
			// The copy receives the same font reference; the font is not duplicated.
			ret.m_theFont = this.Font;
			ret.m_nCurrentFontIndex = this.m_nCurrentFontIndex;
			ret.ForeColor = this.ForeColor;
			// Set through the property so that the copy's pen-transparency flag follows the style.
			// The flag starts false for Solid, and the setter returns early when the style is
			// unchanged.
			ret.PenStyle = this.PenStyle;
			ret.PenThickness = this.PenThickness;
			ret.TextAlignment = this.TextAlignment;
			ret.m_nTextAngle = this.m_nTextAngle;
			ret.VerticalTextAlignment = this.VerticalTextAlignment;
			if (m_stkClipRegions != null)
				ret.m_stkClipRegions = new Stack<RectangleF>(m_stkClipRegions.Reverse());
			ret.m_clipRect = this.m_clipRect;
			ret.m_isClipActive = this.m_isClipActive;
			ret.m_fOrigX = this.m_fOrigX;
			ret.m_fOrigY = this.m_fOrigY;
			ret.m_fScaleFactor = this.m_fScaleFactor;
			ret.border = this.border;
			ret._wrapMode = _wrapMode;
			ret._enableKinsoku = _enableKinsoku;
			ret._textJustify = _textJustify;
			ret.SectionName = this.SectionName;
			ret.SectionType = this.SectionType;
			ret.ControlName = this.ControlName;
			ret.ControlType = this.ControlType;
			ret.m_fCharacterSpacing = this.m_fCharacterSpacing;
			ret.m_fLineSpacing = this.m_fLineSpacing;
			ret.m_padding = this.m_padding;
			ret.m_verticalText = this.m_verticalText;
			ret._scaleX = _scaleX;
			ret.RightToLeft = this.RightToLeft;
			return ret;
		}

		/// <summary>
		/// Records the index even when it cannot be applied. With no page, no font list, or an
		/// index outside 0..Count-1, CurrentFontIndex changes but Font keeps its previous value.
		/// Example: with 3 fonts, SelectFont(5) sets the index to 5 and leaves the font unchanged.
		/// </summary>
		public void SelectFont(Int16 fontIndex)
		{
			m_nCurrentFontIndex = fontIndex;

			if (m_page == null || m_page.Fonts == null) return;

			if (fontIndex >= m_page.Fonts.Count || fontIndex < 0) return;

			m_theFont = m_page.Fonts[fontIndex];
		}

		public float CharacterSpacing
		{
			get
			{
				return m_fCharacterSpacing;
			}
			set
			{
				m_fCharacterSpacing = value;
			}
		}

		public float LineSpacing
		{
			get
			{
				return m_fLineSpacing;
			}
			set
			{
				m_fLineSpacing = value;
			}
		}

		/// <summary>
		/// True to obey vertical text settings.
		/// </summary>
		public bool VerticalText
		{
			get
			{
				return m_verticalText;
			}
			set
			{
				m_verticalText = value;
			}
		}

		/// <summary>
		/// The getter treats the stored value as tenths of a degree and negates it, while the
		/// setter stores the raw value. Example: setting 900 reads back as -90; setting -900 wraps
		/// through uint and reads back as 90.
		/// </summary>
		public int TextAngle
		{
			get
			{
				return -((int)m_nTextAngle / 10);
			}
			set
			{
				m_nTextAngle = (uint)value;
			}
		}

		public TextAlignment TextAlignment
		{
			get
			{
				return m_theAlignment;
			}
			set
			{
				m_theAlignment = value;
			}
		}

		public GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment VerticalTextAlignment
		{
			get
			{
				return m_theVertAlignment;
			}
			set
			{
				m_theVertAlignment = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return m_crBack;
			}
			set
			{
				m_crBack = value;
			}
		}

		public Color ForeColor
		{
			get
			{
				return m_crFore;
			}
			set
			{
				m_crFore = value;
			}
		}

		public bool BackStyleTransparent
		{
			get
			{
				return m_bBackStyleTransparent;
			}
			set
			{
				m_bBackStyleTransparent = value;
			}
		}

		public PenStyles PenStyle
		{
			get
			{
				return m_psStyle;
			}
			set
			{
				// Returning early when the value is unchanged leaves the transparency flag as it
				// is; values outside the six listed styles also leave it untouched.
				if (m_psStyle == value)
					return;

				m_psStyle = value;

				switch (m_psStyle)
				{
					case PenStyles.Solid:
						m_bPenStyleTransparent = false;
						break;
					case PenStyles.Dash:
						m_bPenStyleTransparent = false;
						break;
					case PenStyles.Dot:
						m_bPenStyleTransparent = false;
						break;
					case PenStyles.DashDot:
						m_bPenStyleTransparent = false;
						break;
					case PenStyles.DashDotDot:
						m_bPenStyleTransparent = false;
						break;
					case PenStyles.Transparent:
						m_bPenStyleTransparent = true;
						break;
					default:
						break;
				}
			}
		}

		public bool PenStyleTransparent
		{
			get
			{
				return m_bPenStyleTransparent;
			}
		}

		public Int16 PenThickness
		{
			get
			{
				return m_nPenThickness;
			}
			set
			{
				m_nPenThickness = value;
			}
		}

		public GrapeCity.QuaveRen.Document.Drawing.Font Font
		{
			get
			{
				return m_theFont;
			}
			set
			{
				m_theFont = value;
			}
		}

		#region Write Method Support

		public WrapMode WrapMode
		{
			get
			{
				return _wrapMode;
			}
			set
			{
				_wrapMode = value;
			}
		}

		public bool EnableKinsoku {
			get
			{
				return _enableKinsoku;
			}
			set
			{
				_enableKinsoku = value;
			}
		}

		public TextJustify TextJustify
		{
			get
			{
				return _textJustify;
			}
			set
			{
				_textJustify = value;
			}
		}

		#endregion

		/// <summary>
		/// Restores the colors, font index, pen thickness, text layout, clip rectangle, border,
		/// spacing and padding. Pen style, font object, clip stack, clip-active flag, back-style
		/// transparency, right-to-left and ScaleX keep their values.
		/// </summary>
		public void Reset()
		{
			m_crFore = Color.FromArgb(0, 0, 0);
			m_crBack = Color.FromArgb(255, 255, 255);
			m_nCurrentFontIndex = -1;
			m_nPenThickness = 1;
			_wrapMode = WrapMode.NoWrap;
			_enableKinsoku = false;
			_textJustify = TextJustify.Auto;
			m_nTextAngle = 0;
			m_theAlignment = TextAlignment.Left;
			m_theVertAlignment = GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top;
			// Only the rectangle is cleared; IsClipActive is not changed here.
			m_clipRect = RectangleF.Empty;
			border = null;
			m_fCharacterSpacing = 0;
			m_fLineSpacing = 0;
			m_padding = PaddingEx.Empty;
			m_verticalText = false;
		}

		public int CurrentFontIndex
		{
			get
			{
				return m_nCurrentFontIndex;
			}
		}

		public bool RightToLeft
		{
			get
			{
				return m_bRightToLeft;
			}
			set
			{
				m_bRightToLeft = value;
			}
		}

		public Border Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		/// <summary>
		/// Uses Color.Empty rather than the white that Reset sets, so an unset background stays
		/// distinguishable from white.
		/// </summary>
		internal void ResetBackColor()
		{
			m_crBack = Color.Empty;
		}

		public PaddingEx Padding
		{
			get
			{
				return m_padding;
			}
			set
			{
				m_padding = value;
			}
		}

		public float ScaleX
		{
			get
			{
				return _scaleX;
			}
			set
			{
				_scaleX = value;
			}
		}

		/// <summary>
		/// Filled lazily by GetDefaultFontWithPointUnit and shared by all instances.
		/// </summary>
		private static GrapeCity.QuaveRen.Document.Drawing.Font DEFAULT_FONT_WITH_POINT_UNIT;

		private bool m_bRightToLeft;
		// scaling for any primitive to be drawn
		private float _scaleX = 1f;
		// angle is in 10ths of degree
		private uint m_nTextAngle;
		// alignment
		private TextAlignment m_theAlignment;
		private GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment m_theVertAlignment;
		private Color m_crFore;
		private Color m_crBack;
		private bool m_bBackStyleTransparent;
		private bool m_bPenStyleTransparent;
		// pen style
		private PenStyles m_psStyle = PenStyles.Solid;
		private Int16 m_nPenThickness = 1;
		// clipping rectangle
		private RectangleF m_clipRect = RectangleF.Empty;
		/// <summary>
		/// Null until ClipStack is first read.
		/// </summary>
		private Stack<RectangleF> m_stkClipRegions;
		private float m_fOrigX;
		private float m_fOrigY;
		private float m_fScaleFactor;
		// font
		private int m_nCurrentFontIndex = -1;
		/// <summary>
		/// Evaluated for each instance, but the static cache means every instance starts with the
		/// same font object.
		/// </summary>
		private GrapeCity.QuaveRen.Document.Drawing.Font m_theFont = GetDefaultFontWithPointUnit();

		private bool m_isClipActive;

		private WrapMode _wrapMode;
		private bool _enableKinsoku;
		private TextJustify _textJustify;

		/// <summary>
		/// Clone copies these identifying fields, and Reset does not clear them.
		/// </summary>
		internal string SectionName;
		internal SectionType SectionType = SectionType.Report;
		internal string ControlName;

		internal ControlType ControlType;

		private GrapeCity.QuaveRen.Border border;

		private float m_fCharacterSpacing;

		private float m_fLineSpacing;


		/// <summary>
		/// True if the vertical text setting should be respected
		/// </summary>
		private bool m_verticalText;

		/// <summary>
		/// Source of the font list for SelectFont; SelectFont tolerates a null page.
		/// </summary>
		private readonly IFilteredPage m_page;

		private PaddingEx m_padding = PaddingEx.Empty;
	}
}
