/*
 * Holds the changing drawing state used while exporting one filtered page: colors, font, pen, text
 * layout, padding, border, section and control identity, and a clip rectangle with a stack of
 * saved clips. The constructor keeps the page so SelectFont can resolve font indexes against its
 * font list, then calls Reset to restore the default text and color settings. Clip state is
 * handled in pairs: PushClipRect saves the current clip, IntersectClipRect narrows it, and
 * PopClipRect restores the saved one. Clone makes a separate context with its own clip stack but
 * the same Font and Border objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Document.Section;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace DataDynamics.QuaveRen.Export.InternalC
{
    #region	class ExportContext
    internal class ExportContext: ICloneable
    {

        #region	ICloneable Implementation

        /// <summary>
        /// Builds a context on the same page and copies each state field. Assigning through
        /// PenStyle also recomputes the pen transparency flag whenever the style differs from the
        /// new context's Solid default. Font and Border are reference assignments, so both contexts
        /// point to the same objects.
        /// </summary>
        public object Clone()
        {
            ExportContext context = new ExportContext(this.m_page);
            context.BackColor = this.BackColor;
            context.m_crBack = this.m_crBack;
            context.BackStyleTransparent = this.BackStyleTransparent;
            context.m_theFont = this.Font;
            context.m_nCurrentFontIndex = this.m_nCurrentFontIndex;
            context.ForeColor = this.ForeColor;
            context.PenStyle = this.PenStyle;
            context.PenThickness = this.PenThickness;
            context.TextAlignment = this.TextAlignment;
            context.m_nTextAngle = this.m_nTextAngle;
            context.VerticalTextAlignment = this.VerticalTextAlignment;

            // The Stack constructor pushes items in the order they are enumerated, and a stack
            // enumerates from the top, so the items are reversed first to keep the same order.
            if (this.m_stkClipRegions != null)
                context.m_stkClipRegions = new Stack<RectangleF>(m_stkClipRegions.Reverse());

            context.m_clipRect = this.m_clipRect;
            context.m_isClipActive = this.m_isClipActive;
            context.m_fOrigX = this.m_fOrigX;
            context.m_fOrigY = this.m_fOrigY;
            context.m_fScaleFactor = this.m_fScaleFactor;
            context.border = this.border;
            context._wrapMode = this._wrapMode;
            context._enableKinsoku = this._enableKinsoku;
            context._textJustify = this._textJustify;
            context.SectionName = this.SectionName;
            context.SectionType = this.SectionType;
            context.ControlName = this.ControlName;
            context.ControlType = this.ControlType;
            context.m_fCharacterSpacing = m_fCharacterSpacing;
            context.m_fLineSpacing = m_fLineSpacing;
            context.m_padding = m_padding;
            context.m_verticalText = m_verticalText;
            context._scaleX = _scaleX;
            context.RightToLeft = RightToLeft;
            return context;
        }

        #endregion		// ICloneable Implementation

        internal SectionType SectionType = SectionType.Body;

		internal string SectionName;
		internal string ControlName;
		internal ControlType ControlType;

		public ExportContext(IFilteredPage page)
		{
			m_page = page;
			Reset();
		}

		#region	member variables

		private PenStyles	m_psStyle = PenStyles.Solid;
		private int			m_nCurrentFontIndex = -1;
		/// <summary>
		/// Field initializers run before the constructor body, so the first ExportContext ever
		/// created triggers building the shared default font.
		/// </summary>
		private Font		m_theFont = GetDefaultFontWithPointUnit();
        private bool m_bRightToLeft = false;
        private uint m_nTextAngle = 0;
        private WrapMode _wrapMode;
        private bool _enableKinsoku;
        private TextJustify _textJustify;
		private TextAlignment m_theAlignment = TextAlignment.Left;
		private VerticalTextAlignment m_theVertAlignment = VerticalTextAlignment.Top;

		private short m_nPenThickness = 1;

		private Color m_crFore = Color.FromArgb(0, 0, 0);
        private Color m_crBack = Color.FromArgb(255, 255, 255);
        private bool m_bBackStyleTransparent = false;
        private bool m_bPenStyleTransparent = false;

        private Stack<RectangleF> m_stkClipRegions = null;
        private RectangleF m_clipRect = RectangleF.Empty;
        private float m_fOrigX = 0.0f;
        private float m_fOrigY = 0.0f;
        private float m_fScaleFactor = 0.0f;
        private bool m_isClipActive = false;
        private float m_fCharacterSpacing = 0f;
        private float m_fLineSpacing = 0f;
		private PaddingEx m_padding = PaddingEx.Empty;
		private bool m_verticalText = false;
		private static Font DEFAULT_FONT_WITH_POINT_UNIT;
		/// <summary>
		/// Lazily builds a font that matches the system menu font but is measured in points, and
		/// caches it in a static field. A menu font that already uses points is converted directly.
		/// Otherwise its point size is derived from its height as measured on a 1x1 bitmap's
		/// graphics.
		/// </summary>
		public static Font GetDefaultFontWithPointUnit()
		{
			if (DEFAULT_FONT_WITH_POINT_UNIT == null)
			{
				DEFAULT_FONT_WITH_POINT_UNIT = new Font("Arial", 9);
				System.Drawing.Font f = SystemFonts.MenuFont;
				if (f.Unit == GraphicsUnit.Point)
					DEFAULT_FONT_WITH_POINT_UNIT = (Font)f;
				else
				{
					float sz;
					using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(1, 1))
					{
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
						{
							// Gives pixels per point at the graphics resolution; there are 72
							// points in an inch, so 96 dpi gives about 1.333.
							float dpiY = (float)(g.DpiY / 72d);
							// GetHeight returns the line spacing in pixels. Scaling it by em
							// height over line spacing gives the em size in pixels, and dividing
							// by pixels per point gives points. Example: a 15 px line with em 2048
							// and spacing 2355 is about 13.04 px, or about 9.78 pt at 96 dpi.
							sz = f.GetHeight(g) * f.FontFamily.GetEmHeight(f.Style) / f.FontFamily.GetLineSpacing(f.Style) / dpiY;
						}
					}
					System.Drawing.Font font = new System.Drawing.Font(f.FontFamily, sz, f.Style, GraphicsUnit.Point, f.GdiCharSet, f.GdiVerticalFont);
					DEFAULT_FONT_WITH_POINT_UNIT = new Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
				}
			}
			return DEFAULT_FONT_WITH_POINT_UNIT;
		}

		private readonly GrapeCity.QuaveRen.Document.Section.Document.Filters.IFilteredPage m_page = null;

		#endregion

		#region	properties

		public bool IsClipActive
		{
			get { return this.m_isClipActive; }
		}

		/// <summary>
		/// Saves the current clip so that PopClipRect can restore it after IntersectClipRect
		/// narrows it. Nothing is pushed when no clip is active. Example: with clip A active, Push
		/// then Intersect with B gives A∩B, and Pop gives A again; with no clip active, Intersect
		/// makes B active, and Pop on an empty stack turns clipping off.
		/// </summary>
		public void PushClipRect()
		{
			if (this.IsClipActive)
			{
				this.ClipStack.Push(this.ClipRect);
			}
		}

		public void PopClipRect()
		{
			// Checks the field first, so that popping a stack that was never used does not
			// allocate one through ClipStack.
			if ((m_stkClipRegions == null) || (this.ClipStack.Count < 1))
			{
				this.m_isClipActive = false;
			}
			else
			{
				this.m_clipRect = this.ClipStack.Pop();
				this.m_isClipActive = true;
			}
		}

		/// <summary>
		/// With a clip active, the rectangle is narrowed in place, and RectangleF.Intersect leaves
		/// it Empty when the two do not overlap. With no clip active, the argument becomes the clip
		/// as given. Either way, clipping is active afterwards.
		/// </summary>
		public void IntersectClipRect(RectangleF intersectClip)
		{
			if (this.IsClipActive)
			{
				this.m_clipRect.Intersect(intersectClip);
			}
			else
			{
				this.m_clipRect = intersectClip;
			}
			this.m_isClipActive = true;
		}

		public RectangleF ClipRect
		{
			get { return this.m_clipRect; }
		}

		public Stack<RectangleF> ClipStack
		{
			get
			{
				if (this.m_stkClipRegions == null)
				{
					this.m_stkClipRegions = new Stack<RectangleF>();
				}
				return this.m_stkClipRegions;
			}
		}

        public float CharacterSpacing
        {
            get { return m_fCharacterSpacing; }
            set { m_fCharacterSpacing = value; }
        }

        public float LineSpacing
        {
            get { return m_fLineSpacing; }
            set { m_fLineSpacing = value; }
        }

		public bool VerticalText
		{
			get { return m_verticalText; }
			set { m_verticalText = value; }
		}

        public int TextAngle
        {
            // The setter stores the value cast to uint; the getter divides by ten and negates. So
            // setting 900 reads back -90. A negative value wraps in the uint field, but the int
            // cast restores it, so setting -450 reads back 45.
            get { return -((int)m_nTextAngle / 10); }
            set { m_nTextAngle = (uint)value; }
        }

        public TextAlignment TextAlignment
        {
            get { return m_theAlignment; }
            set { m_theAlignment = value; }
        }

        public VerticalTextAlignment VerticalTextAlignment
        {
            get { return m_theVertAlignment; }
            set { m_theVertAlignment = value; }
        }

        public Color BackColor
        {
            get { return m_crBack; }
            set { m_crBack = value; }
        }

        public Color ForeColor
        {
            get { return m_crFore; }
            set { m_crFore = value; }
        }

        public bool BackStyleTransparent
        {
            get { return m_bBackStyleTransparent; }
            set { m_bBackStyleTransparent = value; ; }
        }

        public PenStyles PenStyle
		{
			get { return m_psStyle; }
			set
            {
				// The transparency flag is recomputed only when the style actually changes; a
				// style outside the listed cases keeps the previous flag.
				if (this.m_psStyle != value)
                {
					this.m_psStyle = value;
					switch (this.m_psStyle)
					{
						case PenStyles.Transparent:
							this.m_bPenStyleTransparent = true;
							break;
						case PenStyles.Solid:
						case PenStyles.Dash:
						case PenStyles.Dot:
						case PenStyles.DashDot:
						case PenStyles.DashDotDot:
							this.m_bPenStyleTransparent = false;
							break;
					}
				}
			}
		}

        public bool PenStyleTransparent
        {
            get { return m_bPenStyleTransparent; }
        }

        public short PenThickness
		{
			get { return m_nPenThickness; }
			set { m_nPenThickness	= value; }
		}

		public Font Font
		{
			get	{ return m_theFont;	}
			set	{ m_theFont = value; }
		}

        public WrapMode WrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }

        public bool EnableKinsoku
        {
            get { return _enableKinsoku; }
            set { _enableKinsoku = value; }
        }

        public TextJustify TextJustify
        {
            get { return _textJustify; }
            set { _textJustify = value; }
        }

        #endregion

		#region	methods

		/// <summary>
		/// Restores the default colors, font index, pen thickness, text layout, clip rectangle,
		/// border, spacing, padding and vertical text. The Font object, pen style, back
		/// transparency, right-to-left, ScaleX, the clip stack and the active-clip flag keep their
		/// values.
		/// </summary>
		public void Reset()
		{
			m_crFore				= Color.FromArgb(0, 0, 0);
			m_crBack				= Color.FromArgb(255, 255, 255);
			m_nCurrentFontIndex		= -1;
			m_nPenThickness			= 1;
			_wrapMode                   = WrapMode.NoWrap;
			_enableKinsoku          = false;
			_textJustify            = TextJustify.Auto;
			m_nTextAngle            = 0;
			m_theAlignment = TextAlignment.Left;
			m_theVertAlignment = VerticalTextAlignment.Top;
			m_clipRect = RectangleF.Empty;
			border = null;
			m_fCharacterSpacing = 0;
			m_fLineSpacing = 0;
			m_padding = PaddingEx.Empty;
			m_verticalText = false;
		}

		/// <summary>
		/// The index is recorded even when it cannot be resolved. The Font changes only when the
		/// page and its font list exist and the index is from 0 to Count - 1. Example: with 3
		/// fonts, index 3 sets CurrentFontIndex to 3 but keeps the previous Font.
		/// </summary>
		public void SelectFont(short fontIndex)
		{
			m_nCurrentFontIndex = fontIndex;
			if (m_page == null || m_page.Fonts == null) return;
			if (fontIndex >= m_page.Fonts.Count || fontIndex < 0) return;
			m_theFont = m_page.Fonts[fontIndex];
		}

		public int CurrentFontIndex
		{
			get { return m_nCurrentFontIndex; }
		}

        public bool RightToLeft
        {
            get { return m_bRightToLeft; }
            set { this.m_bRightToLeft = value; }
        }

        public Border Border
        {
            get { return border; }
            set { border = value; }
        }

		private Border border = null;

        #endregion

        /// <summary>
        /// Uses Color.Empty rather than the white that Reset restores; Color.Empty compares unequal
        /// to every ARGB color, transparent included.
        /// </summary>
        internal void ResetBackColor()
        {
            m_crBack = System.Drawing.Color.Empty;
        }

        public PaddingEx Padding
        {
            get { return m_padding; }
            set { m_padding = value; }
        }

        private float _scaleX = 1;

        public float ScaleX
        {
            get { return _scaleX; }
            set
            {
                this._scaleX = value;
            }
        }
    }
    #endregion
}
