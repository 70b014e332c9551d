/*
 * Holds the drawing state an export uses while laying out a page: colours, font, pen, text layout,
 * padding, border and a clip rectangle with a stack of saved clips. The constructor ties a context
 * to a filtered page, whose font list `SelectFont` indexes, and then calls `Reset` to set
 * defaults. `IntersectClipRect` narrows or starts a clip, `PushClipRect` saves the active clip,
 * and `PopClipRect` restores the last saved one or turns clipping off. `Clone` copies the state
 * field by field and gives the copy its own clip stack, so nested drawing can change a copy
 * without touching the parent.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Drawing;
using PaddingEx = GrapeCity.QuaveRen.PaddingEx;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.QuaveRen.Export.InternalC
{
  /// <summary>
  /// ExportContext
  /// </summary>
  internal class ExportContext : ICloneable
  {
    #region Fields

    /// <summary>
    /// One font is cached for the whole process and shared by every instance; it is built on the
    /// first call to `GetDefaultFontWithPointUnit`.
    /// </summary>
    private static Font DEFAULT_FONT_WITH_POINT_UNIT;
    private bool m_bRightToLeft;
    /// <summary>
    /// Holds the value exactly as given to the `TextAngle` setter; the getter rescales and negates
    /// it.
    /// </summary>
    private uint m_nTextAngle;
    private WrapMode _wrapMode;
    private bool _enableKinsoku;
    private TextAlignment m_theAlignment;
    private VerticalTextAlignment m_theVertAlignment;
    private Color m_crFore;
    private Color m_crBack;
    private bool m_bBackStyleTransparent;
    /// <summary>
    /// Only the `PenStyle` setter changes this flag, so it starts false to match the initial Solid
    /// style.
    /// </summary>
    private bool m_bPenStyleTransparent;
    private Stack m_stkClipRegions;
    private float m_fOrigX;
    private float m_fOrigY;
    private float m_fScaleFactor;
    private bool m_isClipActive;
    private float m_fCharacterSpacing;
    private float m_fLineSpacing;
    private bool m_verticalText;

    #endregion Fields 

    #region Properties

    public bool IsClipActive
    {
      get { return m_isClipActive; }
    }

    public RectangleF ClipRect
    {
      get { return m_clipRect; }
    }

    public Stack ClipStack
    {
      get
      {
        // The stack is created on first use, so a context that never saves a clip never allocates
        // one.
        if (m_stkClipRegions == null)
        {
          m_stkClipRegions = new Stack();
        }
        return m_stkClipRegions;
      }
    }

    /// <summary>
    /// -1 means no font has been chosen from the page's list; `Reset` puts it back to -1.
    /// </summary>
    private int m_nCurrentFontIndex = -1;
    /// <summary>
    /// The field initializer runs before the constructor, so every context starts with the default
    /// font; `Reset` does not change the font.
    /// </summary>
    private Font m_theFont = GetDefaultFontWithPointUnit();

    internal SectionType SectionType = SectionType.Detail;

    private PenStyles m_psStyle = PenStyles.Solid;

    private short m_nPenThickness = 1;

    private RectangleF m_clipRect = RectangleF.Empty;

    private readonly IFilteredPage m_page;

    private global::GrapeCity.QuaveRen.Border border;

    /// <summary>
    /// Select font by index
    /// </summary>
    /// <param name="fontIndex"></param>
    public void SelectFont(short fontIndex)
    {
      // The index is stored even when it is out of range or the page has no fonts; the font then
      // stays as it was, so `CurrentFontIndex` and `Font` can disagree.
      m_nCurrentFontIndex = fontIndex;
      if (m_page == null || m_page.Fonts == null)
        return;

      if ((fontIndex >= m_page.Fonts.Count) || (fontIndex < 0))
        return;

      m_theFont = m_page.Fonts[fontIndex];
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
      get
      {
        // Divides by ten and flips the sign. For example, a stored 900 gives -90, and 455 gives
        // -45 because integer division truncates.
        return -((int)m_nTextAngle / 10);
      }
      set
      {
        m_nTextAngle = (uint)value;
      }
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
      set { m_bBackStyleTransparent = value; }
    }

    public PenStyles PenStyle
    {
      get { return m_psStyle; }
      set
      {
        // Setting the same style again returns early, so the transparency flag is not recomputed;
        // a style missing from the switch also leaves the flag as it was.
        if (m_psStyle == value)
          return;

        m_psStyle = value;
        switch (m_psStyle)
        {
          case PenStyles.Dash:
          case PenStyles.DashDot:
          case PenStyles.DashDotDot:
          case PenStyles.Dot:
          case PenStyles.Solid:
            {
              m_bPenStyleTransparent = false;
              break;
            }
          case PenStyles.Transparent:
            {
              m_bPenStyleTransparent = true;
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
      set { m_nPenThickness = value; }
    }

    public Font Font
    {
      get { return m_theFont; }
      set { m_theFont = value; }
    }

    public static Font GetDefaultFontWithPointUnit()
    {
      if (DEFAULT_FONT_WITH_POINT_UNIT == null)
      {
        // The menu font is used as is when it is already in points; otherwise its size is
        // converted below.
        Font defaultFont = System.Windows.Forms.SystemInformation.MenuFont;
        if (defaultFont.Unit == GraphicsUnit.Point)
        {
          DEFAULT_FONT_WITH_POINT_UNIT = defaultFont;
        }
        else
        {
          float emSize;
          // A reference graphics is used when not fully trusted or when graphics from an HDC fail;
          // otherwise a screen graphics is used. The `using` block disposes either one.
          using (var g = (!SafeGraphics.IsFullTrust || !SafeGraphics.GraphicsFromHDCWorks) ? SafeGraphics.CreateReferenceGraphics() : Graphics.FromHwnd(IntPtr.Zero))
          {
            float zoom = (float)(g.DpiY / 72d);
            // Pixel height times em height over line spacing gives the em size in pixels, and
            // dividing by DpiY/72 gives points. For example, a 16 px em at 96 dpi becomes 16 /
            // 1.333 = 12 pt.
            emSize = defaultFont.GetHeight(g) * defaultFont.FontFamily.GetEmHeight(defaultFont.Style) / defaultFont.FontFamily.GetLineSpacing(defaultFont.Style) / zoom;
          }
          DEFAULT_FONT_WITH_POINT_UNIT = new Font(defaultFont.FontFamily, emSize, defaultFont.Style, GraphicsUnit.Point, defaultFont.GdiCharSet, defaultFont.GdiVerticalFont);
        }
      }
      return DEFAULT_FONT_WITH_POINT_UNIT;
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

    /// <summary>
    /// How justified text spreads (the section HTML export lays text out with it).
    /// </summary>
    public TextJustify TextJustify { get; set; }

    #endregion Properties 

    #region Methods

    // Public Methods

    public ExportContext(IFilteredPage page)
    {
      // `page` may be null; `SelectFont` checks for this before reading fonts.
      m_page = page;
      this.Reset();
    }

    public void PushClipRect()
    {
      // Only an active clip is saved; when none is active the stack is left unchanged.
      if (this.IsClipActive)
      {
        this.ClipStack.Push(this.ClipRect);
      }
    }

    public void PopClipRect()
    {
      // Restores the most recently saved clip and marks it active. With nothing saved, clipping is
      // turned off but `m_clipRect` keeps its last value.
      if ((this.m_stkClipRegions != null) && (this.ClipStack.Count > 0))
      {
        this.m_clipRect = (RectangleF)this.ClipStack.Pop();
        this.m_isClipActive = true;
      }
      else
      {
        this.m_isClipActive = false;
      }
    }

    public void IntersectClipRect(RectangleF intersectClip)
    {
      if (this.IsClipActive)
      {
        // Narrows the clip in place. For example, (0,0,100,100) intersected with (50,50,100,100)
        // gives (50,50,50,50). Rectangles that do not overlap give `RectangleF.Empty` while
        // clipping stays active.
        this.m_clipRect.Intersect(intersectClip);
      }
      else
      {
        this.m_clipRect = intersectClip;
      }
      this.m_isClipActive = true;
    }

    public object Clone()
    {
      // The constructor runs `Reset` first, and the assignments below then overwrite those
      // defaults.
      ExportContext theObj = new ExportContext(this.m_page);
      theObj.BackColor = this.BackColor;
      theObj.m_crBack = this.m_crBack;
      theObj.BackStyleTransparent = this.BackStyleTransparent;

      // The font and `border` references are shared with the copy, not duplicated.
      theObj.m_theFont = this.Font;
      theObj.m_nCurrentFontIndex = this.m_nCurrentFontIndex;

      theObj.ForeColor = this.ForeColor;

      // Going through the setter recomputes the transparency flag for the new object, which starts
      // as Solid.
      theObj.PenStyle = this.PenStyle;
      theObj.PenThickness = this.PenThickness;

      theObj.TextAlignment = this.TextAlignment;

      theObj.m_nTextAngle = this.m_nTextAngle;

      theObj.VerticalTextAlignment = this.VerticalTextAlignment;

      if (this.m_stkClipRegions != null)
        theObj.m_stkClipRegions = (Stack)this.m_stkClipRegions.Clone();

      theObj.m_clipRect = this.m_clipRect;
      theObj.m_isClipActive = this.m_isClipActive;
      theObj.m_fOrigX = this.m_fOrigX;
      theObj.m_fOrigY = this.m_fOrigY;
      theObj.m_fScaleFactor = this.m_fScaleFactor;
      theObj.border = this.border;
      theObj._wrapMode = this._wrapMode;
      theObj._enableKinsoku = this._enableKinsoku;
      theObj.SectionName = SectionName;
      theObj.SectionType = SectionType;
      theObj.ControlName = ControlName;
      theObj.ControlType = ControlType;
      theObj.m_fCharacterSpacing = m_fCharacterSpacing;
      theObj.m_fLineSpacing = m_fLineSpacing;
      theObj.m_padding = m_padding;
      theObj.m_verticalText = m_verticalText;
      theObj._scaleX = _scaleX;
      theObj.m_bRightToLeft = m_bRightToLeft;
      theObj.TextJustify = TextJustify;
      return theObj;
    }

    public int CurrentFontIndex
    {
      get { return this.m_nCurrentFontIndex; }
    }

    /// <summary>
    /// Get or Set Current Context RightToLeft Effect
    /// </summary>
    /// <value></value>
    /// <returns></returns>
    public bool RightToLeft
    {
      set { m_bRightToLeft = value; }
      get { return m_bRightToLeft; }
    }

    /// <summary>
    /// Border of the current context
    /// </summary>
    public Border Border
    {
      get { return border; }
      set { border = value; }
    }

    /// <summary>
    /// Leaves the font, pen style, back-style transparency, right-to-left, `ScaleX`, `TextJustify`
    /// and the section and control fields as they were.
    /// </summary>
    public void Reset()
    {
      // Opaque black foreground and opaque white background.
      this.m_crFore = Color.FromArgb(0, 0, 0);
      this.m_crBack = Color.FromArgb(255, 255, 255);
      this.m_nCurrentFontIndex = -1;
      this.m_nPenThickness = 1;
      this._wrapMode = WrapMode.NoWrap;
      this._enableKinsoku = false;
      this.m_nTextAngle = 0;
      this.m_theAlignment = TextAlignment.Left;
      this.m_theVertAlignment = VerticalTextAlignment.Top;
      this.m_clipRect = RectangleF.Empty;
      this.border = null;
      this.m_fCharacterSpacing = 0.0f;
      this.m_fLineSpacing = 0.0f;
      this.m_padding = PaddingEx.Empty;
      this.m_verticalText = false;
    }

    internal void ResetBackColor()
    {
      // `Color.Empty` is distinct from the white that `Reset` sets, so "no back colour" can be
      // told apart from white.
      m_crBack = Color.Empty;
    }

    #endregion Methods 

    #region Padding

    /// <summary>
    /// Padding
    /// </summary>
    private PaddingEx m_padding = PaddingEx.Empty;

    public PaddingEx Padding
    {
      get { return m_padding; }
      set { m_padding = value; }
    }

    #endregion

    #region Listing

    internal string SectionName;

    internal string ControlName;

    internal ControlType ControlType;

    /// <summary>
    /// Starts at 1 and is not changed by `Reset`; `Clone` copies it.
    /// </summary>
    private float _scaleX = 1;

    public float ScaleX
    {
      get { return _scaleX; }
      set { _scaleX = value; }
    }
    #endregion
  }
}
