/*
 * Draws themed scroll bars in a Windows Forms control's non-client area and turns mouse input on
 * them into WM_VSCROLL and WM_HSCROLL messages sent back to that control. The host passes its
 * window messages to the public handlers. NcCalcSize reserves room beside and below the client
 * area, NcHitTest claims the bar areas, NcPaint draws them, and the mouse handlers track hover,
 * clicks, thumb drags and press-and-hold repeats. ApplyScrollBarsStyle reads sizes, brushes,
 * colors and glyphs from a theme and sets Use, which hides the native bars by giving them an empty
 * range; ResetScrollBarsStyle restores the defaults and the native range. Range, page size,
 * positions and computed rectangles are shared fields, and layout changes request a SetWindowPos
 * frame change so Windows recalculates and repaints the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// Don't use, intended for internal use only.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ThemeScrollBars
    {
        /// <summary>
        /// Milliseconds a button must be held before repeats begin; IsHoldDelayElapsed compares the
        /// time since the press against it, so the first repeat comes on the first 50 ms tick after
        /// 500 ms have passed.
        /// </summary>
        const int HOLD_FIRST_DELAY = 500;
        /// <summary>
        /// Timer interval in milliseconds between repeat checks. Once the 500 ms wait has passed,
        /// each tick sends one more scroll command, so holding for one second yields about ten
        /// repeats after the initial one.
        /// </summary>
        const int HOLD_SECOND_DELAY = 50;

        /// <summary>
        /// Path suffixes appended to the scrollBarsPath argument of ApplyScrollBarsStyle to form
        /// theme keys. Each key is read only when the theme has a value for it, so a missing key
        /// leaves the current field value unchanged.
        /// </summary>
        private const string _xpVerticalWidth = "\\VerticalWidth";
        private const string _xpHorizontalHeight = "\\HorizontalHeight";
        private const string _xpVerticalButtonHeight = "\\Buttons\\VerticalButtonHeight";
        private const string _xpHorizontalButtonWidth = "\\Buttons\\HorizontalButtonWidth";
        private const string _xpVerticalThumbPadding = "\\Thumb\\VerticalThumbPadding";
        private const string _xpHorizontalThumbPadding = "\\Thumb\\HorizontalThumbPadding";
        private const string _xpThumbRoundedCorners = "\\Thumb\\RoundedCorners";
        private const string _xpTrackBackground = "\\TrackBackground";
        /// <summary>
        /// Second key for the same track brush. ApplyScrollBarsStyle reads it after the key above,
        /// so when a theme has both, this one wins.
        /// </summary>
        private const string _xpTrackBackgroundNew = "\\Track\\TrackBackground";
        private const string _xpTrackPaddingAreaBackground = "\\Track\\TrackPaddingAreaBackground";
        private const string _xpVerticalTrackPadding = "\\Track\\VerticalTrackPadding";
        private const string _xpHorizontalTrackPadding = "\\Track\\HorizontalTrackPadding";
        private const string _xpTrackRoundedCorners = "\\Track\\RoundedCorners";
        private const string _xpButtonRoundedCorners = "\\Buttons\\RoundedCorners";
        private const string _xpButtonDefaultBackground = "\\Buttons\\Default\\Background";
        private const string _xpButtonDefaultBorderColor = "\\Buttons\\Default\\BorderColor";
        private const string _xpButtonDefaultArrowColor = "\\Buttons\\Default\\ArrowColor";
        private const string _xpButtonHotBackground = "\\Buttons\\Hot\\Background";
        private const string _xpButtonHotBorderColor = "\\Buttons\\Hot\\BorderColor";
        private const string _xpButtonHotArrowColor = "\\Buttons\\Hot\\ArrowColor";
        private const string _xpButtonHotPressedBackground = "\\Buttons\\HotPressed\\Background";
        private const string _xpButtonHotPressedBorderColor = "\\Buttons\\HotPressed\\BorderColor";
        private const string _xpButtonHotPressedArrowColor = "\\Buttons\\HotPressed\\ArrowColor";
        private const string _xpButtonDisabledBackground = "\\Buttons\\Disabled\\Background";
        private const string _xpButtonDisabledBorderColor = "\\Buttons\\Disabled\\BorderColor";
        private const string _xpButtonDisabledArrowColor = "\\Buttons\\Disabled\\ArrowColor";
        private const string _xpArrowUpGlyph = "\\Buttons\\ArrowUpGlyph";
        private const string _xpArrowDownGlyph = "\\Buttons\\ArrowDownGlyph";
        private const string _xpArrowLeftGlyph = "\\Buttons\\ArrowLeftGlyph";
        private const string _xpArrowRightGlyph = "\\Buttons\\ArrowRightGlyph";
        private const string _xpThumbDefaultBackground = "\\Thumb\\Default\\Background";
        private const string _xpThumbDefaultBorderColor = "\\Thumb\\Default\\BorderColor";
        private const string _xpThumbHotBackground = "\\Thumb\\Hot\\Background";
        private const string _xpThumbHotBorderColor = "\\Thumb\\Hot\\BorderColor";
        private const string _xpThumbHotPressedBackground = "\\Thumb\\HotPressed\\Background";
        private const string _xpThumbHotPressedBorderColor = "\\Thumb\\HotPressed\\BorderColor";

        // ********************************************************
        // Constructing
        private Control _control;
        /// <summary>
        /// When true and the control is right-to-left, the horizontal thumb is placed and dragged
        /// as if measured from the right end. Without it, horizontal positions always grow from the
        /// left.
        /// </summary>
        private bool _invertOnRtl;
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ThemeScrollBars(Control control) : this(control, false)
        { }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ThemeScrollBars(Control control, bool invertOnRtl)
        {
            // The control is stored as given. NcPaint, NcCalcSize, ContainPoint and the mouse
            // handlers use it without a null check, so it must be non-null before any message is
            // passed in.
            _control = control;
            _invertOnRtl = invertOnRtl;
        }

        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Use
        {
            get { return _use; }
            set
            {
                // _use is set before Initialize because Initialize ends in a SetWindowPos frame
                // change, and NcCalcSize and Redraw read _use when they run in response to it.
                _use = value;
                Initialize(value);
            }
        }
        private bool _use;

        // ********************************************************
        // Properties

        private int _verticalWidth = SystemInformation.VerticalScrollBarWidth;
        /// <summary>
        /// Bar thickness and arrow-button length start from the system metrics. A theme may
        /// override them, and ResetScrollBarsStyle puts the system values back.
        /// </summary>
        private int _horizontalHeight = SystemInformation.HorizontalScrollBarHeight;
        private int _verticalButtonHeight = SystemInformation.VerticalScrollBarArrowHeight;
        private int _horizontalButtonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
        /// <summary>
        /// When set, the bar for that axis keeps its space even when the content fits, and it is
        /// painted in the disabled style (see DrawVerticalScrollBar).
        /// </summary>
        private bool _forceVerticalScrollBar;
        private bool _forceHorizontalScrollBar;
        /// <summary>
        /// Insets between the full thumb slot and the thumb rectangle that is drawn and hit-tested.
        /// </summary>
        private Padding _verticalThumbPadding;
        private Padding _horizontalThumbPadding;

        /// <summary>
        /// Which axes are managed; IsVertical and IsHorizontal read it, and an axis that is off
        /// reserves no space.
        /// </summary>
        private ScrollBars _scrollBars;
        /// <summary>
        /// Vertical range and page size. _visible is the page size; SetScrollSize sets it to client
        /// height plus one, so the largest valid position becomes maximum minus client height.
        /// </summary>
        private int _minimum;
        private int _maximum;
        private int _visible;
        /// <summary>
        /// The committed position and the position the thumb is drawn at. Only the track position
        /// moves during a drag; VerticalPosition copies the clamped track value into the committed
        /// one.
        /// </summary>
        private int _verticalCurrentPosition;
        private int _verticalTrackPosition;
        private int _horizontalMinimum;
        private int _horizontalMaximum;
        private int _horizontalVisible;
        private int _horizontalCurrentPosition;
        private int _horizontalTrackPosition;
        /// <summary>
        /// Space reserved for each bar in the non-client area; zero means the bar is hidden.
        /// Computed only in NcCalcSize, so these values reflect the last layout pass.
        /// </summary>
        private int _verticalSBExtraNcWidth;
        private int _horizontalSBExtraNcHeight;
        /// <summary>
        /// Border thickness from the window styles. Bar rectangles are laid out relative to the
        /// top-left corner inside these margins.
        /// </summary>
        private Padding _ncMargins = Padding.Empty;
        /// <summary>
        /// Whole bar rectangles, in coordinates whose origin is the top-left inside the border.
        /// Rectangle.Empty means the bar is not shown.
        /// </summary>
        private Rectangle _verticalScrollBarsArea = Rectangle.Empty;
        private Rectangle _horizontalScrollBarsArea = Rectangle.Empty;
        /// <summary>
        /// Arrow button rectangles inside each bar, inset by the track padding.
        /// </summary>
        private Rectangle _verticalUpArrowBounds = Rectangle.Empty;
        private Rectangle _verticalDownArrowBounds = Rectangle.Empty;
        private Rectangle _horizontalLeftArrowBounds = Rectangle.Empty;
        private Rectangle _horizontalRightArrowBounds = Rectangle.Empty;
        /// <summary>
        /// Three-point triangles used to draw arrows when no glyph images are set.
        /// </summary>
        private Point[] _verticalArrowUpPoints;
        private Point[] _verticalArrowDownPoints;
        private Point[] _horizontalArrowLeftPoints;
        private Point[] _horizontalArrowRightPoints;
        /// <summary>
        /// True while the mouse is over the matching arrow. ProcessMouseHover redraws only when one
        /// of these or the thumb flags changes.
        /// </summary>
        private bool _verticalUpArrowHot;
        private bool _verticalDownArrowHot;
        private bool _horizontalLeftArrowHot;
        private bool _horizontalRightArrowHot;
        /// <summary>
        /// Guards TrackMouseMove so leave tracking is requested only once until NcMouseLeave clears
        /// it.
        /// </summary>
        private bool _trackingMosue;
        /// <summary>
        /// Smallest thumb length allowed, taken from the system metrics. It is also used whole when
        /// the proportional size cannot be computed.
        /// </summary>
        private int _verticalTrackThumbHeight = SystemInformation.VerticalScrollBarThumbHeight;
        private int _horizontalTrackThumbWidth = SystemInformation.HorizontalScrollBarThumbWidth;
        /// <summary>
        /// The thumb slot spans the full bar thickness; the fixed area is that slot minus thumb
        /// padding, and it is what gets painted and hit-tested.
        /// </summary>
        private Rectangle _verticalThumbArea = Rectangle.Empty;
        private Rectangle _horizontalThumbArea = Rectangle.Empty;
        private Rectangle _verticalThumbFixedArea = Rectangle.Empty;
        private Rectangle _horizontalThumbFixedArea = Rectangle.Empty;
        /// <summary>
        /// Insets around the track inside each bar. Arrow buttons, thumb travel and the rounded
        /// track path all shrink by them.
        /// </summary>
        private Padding _horizontalTrackPadding = Padding.Empty;
        private Padding _verticalTrackPadding = Padding.Empty;
        private bool _verticalThumbHot;
        private bool _horizontalThumbHot;
        /// <summary>
        /// True while the mouse is over the track between an arrow and the thumb. A press there
        /// pages instead of stepping a line. These are recomputed on every hover but never trigger
        /// a redraw themselves.
        /// </summary>
        private bool _verticalAboveArrowHot;
        private bool _verticalBelowArrowHot;
        private bool _horizontalLeftAreaHot;
        private bool _horizontalRightAreaHot;
        /// <summary>
        /// True while the thumb is being dragged with the left button. Set in NcLButtonDown and
        /// cleared by ResetMouseDownState or ResetMouseHotState.
        /// </summary>
        private bool _verticalTrackDrag;
        private bool _horizontalTrackDrag;
        /// <summary>
        /// UTC time of the last press that started hold scrolling; IsHoldDelayElapsed measures from
        /// it.
        /// </summary>
        private DateTime _mouseKeyDownTime;
        /// <summary>
        /// Set when a press starts on an arrow or page area. The hold timer repeats the matching
        /// command while one is set, stops once all are clear, and the arrows paint as pressed
        /// while it is set.
        /// </summary>
        private bool _firstVerticalUpArrowPressed;
        private bool _firstVerticalDownArrowPressed;
        private bool _firstHorizontalLeftArrowPressed;
        private bool _firstHorizontalRightArrowPressed;
        private bool _firstAboveVerticalPressed;
        private bool _firstBelowVerticalPressed;
        private bool _firstLeftHorizontalPressed;
        private bool _firstRightHorizontalPressed;
        /// <summary>
        /// Distance from the thumb's leading edge to the mouse at press time. Subtracting it keeps
        /// the thumb from jumping so its edge lands under the cursor.
        /// </summary>
        private int _verticalMouseDownDragOffset;
        private int _horizontalMouseDownDragOffset;
        /// <summary>
        /// Corner square where the two bars meet; it is empty-sized when either bar is hidden.
        /// </summary>
        private Rectangle _rightBottomSquareArea = Rectangle.Empty;

        /// <summary>
        /// Track brushes. The vertical one has passed through TransformImage(ThemeBrush2) and the
        /// horizontal one has not.
        /// </summary>
        private ThemeBrush2 _verticalTrackBackground;
        private ThemeBrush2 _horizontalTrackBackground;
        private ThemeBrush2 _verticalTrackPaddingAreaBackground;
        private ThemeBrush2 _horizontalTrackPaddingAreaBackground;
        /// <summary>
        /// Corner brush: the track brush, or the track padding-area brush when the theme defines
        /// one.
        /// </summary>
        private ThemeBrush2 _cornerBackground;

        /// <summary>
        /// Each button state keeps two brushes. The plain one has passed through TransformImage and
        /// is used for vertical buttons; the New one is used as read, for horizontal buttons.
        /// </summary>
        private ThemeBrush2 _buttonDefaultBackground;
        private ThemeBrush2 _buttonDefaultBackgroundNew;
        private Color _buttonDefaultBorderColor = Color.Empty;
        private Color _buttonDefaultArrowColor = Color.Empty;
        private ThemeBrush2 _buttonHotBackground;
        private ThemeBrush2 _buttonHotBackgroundNew;
        private Color _buttonHotBorderColor = Color.Empty;
        private Color _buttonHotArrowColor = Color.Empty;
        private ThemeBrush2 _buttonHotPressedBackground;
        private ThemeBrush2 _buttonHotPressedBackgroundNew;
        private Color _buttonHotPressedBorderColor = Color.Empty;
        private Color _buttonHotPressedArrowColor = Color.Empty;
        private ThemeBrush2 _buttonDisabledBackground;
        private ThemeBrush2 _buttonDisabledBackgroundNew;
        private Color _buttonDisabledBorderColor = Color.Empty;
        private Color _buttonDisabledArrowColor = Color.Empty;

        /// <summary>
        /// Arrow glyphs as read from the theme. They serve as masks that are recolored per state
        /// below.
        /// </summary>
        private Image _arrowUpImage;
        private Image _arrowDownImage;
        private Image _arrowLeftImage;
        private Image _arrowRightImage;
        /// <summary>
        /// Per-state recolored glyphs. Each is rebuilt whenever its glyph or its state color
        /// changes, so all four for a direction are null together or set together.
        /// </summary>
        private Image _buttonDefaultArrowImageUp;
        private Image _buttonDefaultArrowImageDown;
        private Image _buttonDefaultArrowImageLeft;
        private Image _buttonDefaultArrowImageRight;
        private Image _buttonHotArrowImageUp;
        private Image _buttonHotArrowImageDown;
        private Image _buttonHotArrowImageLeft;
        private Image _buttonHotArrowImageRight;
        private Image _buttonHotPressedArrowImageUp;
        private Image _buttonHotPressedArrowImageDown;
        private Image _buttonHotPressedArrowImageLeft;
        private Image _buttonHotPressedArrowImageRight;
        private Image _buttonDisabledArrowImageUp;
        private Image _buttonDisabledArrowImageDown;
        private Image _buttonDisabledArrowImageLeft;
        private Image _buttonDisabledArrowImageRight;

        /// <summary>
        /// Thumb brushes per state. The plain ones are used for the vertical thumb and the New ones
        /// for the horizontal thumb.
        /// </summary>
        private ThemeBrush2 _thumbDefaultBackground;
        private ThemeBrush2 _thumbDefaultBackgroundNew;
        private Color _thumbDefaultBorderColor = Color.Empty;
        private ThemeBrush2 _thumbHotBackground;
        private ThemeBrush2 _thumbHotBackgroundNew;
        private Color _thumbHotBorderColor = Color.Empty;
        private ThemeBrush2 _thumbHotPressedBackground;
        private ThemeBrush2 _thumbHotPressedBackgroundNew;
        private Color _thumbHotPressedBorderColor = Color.Empty;

        /// <summary>
        /// Theme switches for rounded shapes. When off, the matching GraphicsPath fields stay null
        /// and painting uses plain rectangles.
        /// </summary>
        private bool _trackRoundedCorners;
        private bool _thumbRoundedCorners;
        private bool _buttonRoundedCorners;

        /// <summary>
        /// Rounded outlines rebuilt on each layout pass. Background paths are filled with the state
        /// brush and border paths are filled with the border color.
        /// </summary>
        private GraphicsPath _horizontalTrackBackgroundPathNew;
        private GraphicsPath _horizontalFixedThumbBackgroundPathNew;
        private GraphicsPath _verticalTrackBackgroundPathNew;
        private GraphicsPath _verticalFixedThumbBorderPathNew;
        private GraphicsPath _verticalFixedThumbBackgroundPathNew;
        private GraphicsPath _horizontalFixedThumbBorderPathNew;
        private GraphicsPath _horizontalButtonRightBackgroundPathNew;
        private GraphicsPath _horizontalButtonLeftBackgroundPathNew;
        private GraphicsPath _verticalButtonUpBackgroundPathNew;
        private GraphicsPath _verticalButtonDownBackgroundPathNew;
        private GraphicsPath _horizontalButtonDownBorderPathNew;
        private GraphicsPath _horizontalButtonUpBorderPathNew;
        private GraphicsPath _verticalButtonUpBorderPathNew;
        private GraphicsPath _verticalButtonDownBorderPathNew;

        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ApplyScrollBarsStyle(object theme, string scrollBarsPath)
        {
            // Delegates with both force flags false.
            ApplyScrollBarsStyle(theme, scrollBarsPath, false);
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ApplyScrollBarsStyle(object theme, string scrollBarsPath,
            bool forceVerticalScrollBar)
        {
            ApplyScrollBarsStyle(theme, scrollBarsPath, forceVerticalScrollBar, false);
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ApplyScrollBarsStyle(object theme, string scrollBarsPath,
            bool forceVerticalScrollBar, bool forceHorizontalScrollBar)
        {
            // A null theme returns to the default look and gives control back to the native scroll
            // bars.
            if (theme == null)
            {
                ResetScrollBarsStyle();
                return;
            }
            var xmlTheme = new ThemeReader(theme);
            // Each setting is read only when its key exists. Applying a second theme that lacks a
            // key keeps the value from the earlier theme, not the system default.
            if (xmlTheme != null)
            {
                // Dimensions
                if (xmlTheme.HasValue(scrollBarsPath + _xpVerticalWidth))
                    _verticalWidth = xmlTheme.GetInt(scrollBarsPath + _xpVerticalWidth);
                if (xmlTheme.HasValue(scrollBarsPath + _xpHorizontalHeight))
                    _horizontalHeight = xmlTheme.GetInt(scrollBarsPath + _xpHorizontalHeight);
                if (xmlTheme.HasValue(scrollBarsPath + _xpVerticalButtonHeight))
                    _verticalButtonHeight = xmlTheme.GetInt(scrollBarsPath + _xpVerticalButtonHeight);
                if (xmlTheme.HasValue(scrollBarsPath + _xpHorizontalButtonWidth))
                    _horizontalButtonWidth = xmlTheme.GetInt(scrollBarsPath + _xpHorizontalButtonWidth);
                if (xmlTheme.HasValue(scrollBarsPath + _xpVerticalThumbPadding))
                    _verticalThumbPadding = xmlTheme.GetThickness(scrollBarsPath + _xpVerticalThumbPadding);
                if (xmlTheme.HasValue(scrollBarsPath + _xpHorizontalThumbPadding))
                    _horizontalThumbPadding = xmlTheme.GetThickness(scrollBarsPath + _xpHorizontalThumbPadding);

                // Styleset
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbRoundedCorners))
                    _thumbRoundedCorners = xmlTheme.GetBool(scrollBarsPath + _xpThumbRoundedCorners);
                // One key feeds the vertical track, the horizontal track and the corner. The
                // vertical brush goes through TransformImage, which subtracts 90 from a gradient
                // brush's Factor.
                if (xmlTheme.HasValue(scrollBarsPath + _xpTrackBackground))
                {
                    _verticalTrackBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackground, null));
                    _horizontalTrackBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackground, null);
                    _cornerBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackground, null);
                }
                // The new-style key overrides whatever the legacy key above set.
                if (xmlTheme.HasValue(scrollBarsPath + _xpTrackBackgroundNew))
                {
                    _verticalTrackBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackgroundNew, null));
                    _horizontalTrackBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackgroundNew, null);
                    _cornerBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackBackgroundNew, null);
                }
                // The padding-area brush also replaces the corner brush, so when present the
                // corner square uses it rather than the track brush.
                if (xmlTheme.HasValue(scrollBarsPath + _xpTrackPaddingAreaBackground))
                {
                    _verticalTrackPaddingAreaBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpTrackPaddingAreaBackground, null));
                    _horizontalTrackPaddingAreaBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackPaddingAreaBackground, null);
                    _cornerBackground = xmlTheme.GetBrush(scrollBarsPath + _xpTrackPaddingAreaBackground, null);
                }
                // Thickness values become Padding insets for the track on each axis.
                if (xmlTheme.HasValue(scrollBarsPath + _xpVerticalTrackPadding))
                    _verticalTrackPadding = xmlTheme.GetThickness(scrollBarsPath + _xpVerticalTrackPadding);
                if (xmlTheme.HasValue(scrollBarsPath + _xpHorizontalTrackPadding))
                    _horizontalTrackPadding = xmlTheme.GetThickness(scrollBarsPath + _xpHorizontalTrackPadding);
                if (xmlTheme.HasValue(scrollBarsPath + _xpTrackRoundedCorners))
                    _trackRoundedCorners = xmlTheme.GetBool(scrollBarsPath + _xpTrackRoundedCorners);
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonRoundedCorners))
                    _buttonRoundedCorners = xmlTheme.GetBool(scrollBarsPath + _xpButtonRoundedCorners);

                // States
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDefaultBackground))
                {
                    // The vertical copy is passed through TransformImage and the horizontal New
                    // copy is kept as read; the vertical and horizontal draw methods each pick
                    // their own copy.
                    _buttonDefaultBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpButtonDefaultBackground, null));
                    _buttonDefaultBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpButtonDefaultBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDefaultBorderColor))
                    _buttonDefaultBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpButtonDefaultBorderColor);
                // Going through the setter recolors all four arrow glyphs for this state with the
                // new color.
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDefaultArrowColor))
                    SetButtonDefaultArrowColor(xmlTheme.GetColor(scrollBarsPath + _xpButtonDefaultArrowColor));
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotBackground))
                {
                    _buttonHotBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpButtonHotBackground, null));
                    _buttonHotBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpButtonHotBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotBorderColor))
                    _buttonHotBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpButtonHotBorderColor);
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotArrowColor))
                    SetButtonHotArrowColor(xmlTheme.GetColor(scrollBarsPath + _xpButtonHotArrowColor));
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotPressedBackground))
                {
                    _buttonHotPressedBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpButtonHotPressedBackground, null));
                    _buttonHotPressedBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpButtonHotPressedBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotPressedBorderColor))
                    _buttonHotPressedBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpButtonHotPressedBorderColor);
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonHotPressedArrowColor))
                    SetButtonHotPressedArrowColor(xmlTheme.GetColor(scrollBarsPath + _xpButtonHotPressedArrowColor));
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDisabledBackground))
                {
                    _buttonDisabledBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpButtonDisabledBackground, null));
                    _buttonDisabledBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpButtonDisabledBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDisabledBorderColor))
                    _buttonDisabledBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpButtonDisabledBorderColor);
                if (xmlTheme.HasValue(scrollBarsPath + _xpButtonDisabledArrowColor))
                    SetButtonDisabledArrowColor(xmlTheme.GetColor(scrollBarsPath + _xpButtonDisabledArrowColor));
                // Glyphs are set after the colors, and each glyph setter recolors its image for
                // all four states. The images therefore end up consistent whichever order keys
                // appear in.
                if (xmlTheme.HasValue(scrollBarsPath + _xpArrowUpGlyph))
                    SetArrowUpGlyph(xmlTheme.GetImage(scrollBarsPath + _xpArrowUpGlyph));
                if (xmlTheme.HasValue(scrollBarsPath + _xpArrowDownGlyph))
                    SetArrowDownGlyph(xmlTheme.GetImage(scrollBarsPath + _xpArrowDownGlyph));
                if (xmlTheme.HasValue(scrollBarsPath + _xpArrowLeftGlyph))
                    SetArrowLeftGlyph(xmlTheme.GetImage(scrollBarsPath + _xpArrowLeftGlyph));
                if (xmlTheme.HasValue(scrollBarsPath + _xpArrowRightGlyph))
                    SetArrowRightGlyph(xmlTheme.GetImage(scrollBarsPath + _xpArrowRightGlyph));
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbDefaultBackground))
                {
                    _thumbDefaultBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpThumbDefaultBackground, null));
                    _thumbDefaultBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpThumbDefaultBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbDefaultBorderColor))
                    _thumbDefaultBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpThumbDefaultBorderColor);
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbHotBackground))
                {
                    _thumbHotBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpThumbHotBackground, null));
                    _thumbHotBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpThumbHotBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbHotBorderColor))
                    _thumbHotBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpThumbHotBorderColor);
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbHotPressedBackground))
                {
                    _thumbHotPressedBackground = TransformImage(xmlTheme.GetBrush(scrollBarsPath + _xpThumbHotPressedBackground, null));
                    _thumbHotPressedBackgroundNew = xmlTheme.GetBrush(scrollBarsPath + _xpThumbHotPressedBackground, null);
                }
                if (xmlTheme.HasValue(scrollBarsPath + _xpThumbHotPressedBorderColor))
                    _thumbHotPressedBorderColor = xmlTheme.GetColor(scrollBarsPath + _xpThumbHotPressedBorderColor);

                // The force flags are stored only when a theme is given. Use = true then hides the
                // native bars and triggers a frame change.
                _forceVerticalScrollBar = forceVerticalScrollBar;
                _forceHorizontalScrollBar = forceHorizontalScrollBar;

                // Enable scrollbars
                Use = true;
            }
        }

        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetScrollBarsStyle()
        {
            // Turning Use off first restores the native scroll range. The fields below then return
            // to system sizes and empty colors and brushes.
            Use = false;

            // Dimensions
            _verticalWidth = SystemInformation.VerticalScrollBarWidth;
            // Vertical width is reset on the line above; these restore the remaining system
            // dimensions.
            _horizontalHeight = SystemInformation.HorizontalScrollBarHeight;
            _verticalButtonHeight = SystemInformation.VerticalScrollBarArrowHeight;
            _horizontalButtonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
            _forceVerticalScrollBar = false;
            _forceHorizontalScrollBar = false;
            _verticalThumbPadding = new Padding();
            _horizontalThumbPadding = new Padding();

            // Styleset
            _verticalTrackBackground = null;
            _horizontalTrackBackground = null;
            _verticalTrackPaddingAreaBackground = null;
            _horizontalTrackPaddingAreaBackground = null;
            _verticalTrackPadding = Padding.Empty;
            _horizontalTrackPadding = Padding.Empty;
            _cornerBackground = null;

            // States
            _buttonDefaultBackground = null;
            _buttonDefaultBackgroundNew = null;
            _buttonDefaultBorderColor = Color.Empty;
            // The setter also clears the recolored default images, because TransformImage returns
            // null for null glyphs and for glyphs recolored later.
            SetButtonDefaultArrowColor(Color.Empty);
            _buttonHotBackground = null;
            _buttonHotBackgroundNew = null;
            _buttonHotBorderColor = Color.Empty;
            _buttonHotPressedBackground = null;
            _buttonHotPressedBackgroundNew = null;
            _buttonHotPressedBorderColor = Color.Empty;
            _buttonDisabledBackground = null;
            _buttonDisabledBackgroundNew = null;
            _buttonDisabledBorderColor = Color.Empty;
            SetButtonDisabledArrowColor(Color.Empty);

            // Clearing the glyphs nulls every recolored image, so DrawArrow falls back to
            // polygons.
            SetArrowUpGlyph(null);
            SetArrowDownGlyph(null);
            SetArrowLeftGlyph(null);
            SetArrowRightGlyph(null);

            _thumbDefaultBackground = null;
            _thumbDefaultBackgroundNew = null;
            _thumbDefaultBorderColor = Color.Empty;
            _thumbHotBackground = null;
            _thumbHotBackgroundNew = null;
            _thumbHotBorderColor = Color.Empty;
            _thumbHotPressedBackground = null;
            _thumbHotPressedBackgroundNew = null;
            _thumbHotPressedBorderColor = Color.Empty;

            _thumbRoundedCorners = false;
            _trackRoundedCorners = false;
            _buttonRoundedCorners = false;

            // Rounded paths are dropped here; they are rebuilt by the next layout pass if rounded
            // corners are turned on again.
            _verticalButtonUpBackgroundPathNew = null;
            _verticalButtonDownBackgroundPathNew = null;
            _verticalTrackBackgroundPathNew = null;
            _verticalFixedThumbBackgroundPathNew = null;
            _verticalFixedThumbBorderPathNew = null;
            _verticalButtonUpBorderPathNew = null;
            _verticalButtonDownBorderPathNew = null;

            _horizontalButtonLeftBackgroundPathNew = null;
            _horizontalButtonRightBackgroundPathNew = null;
            _horizontalTrackBackgroundPathNew = null;
            _horizontalFixedThumbBackgroundPathNew = null;
            _horizontalFixedThumbBorderPathNew = null;
            _horizontalButtonUpBorderPathNew = null;
            _horizontalButtonDownBorderPathNew = null;
        }

        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool VerticalScrollBarIsVisible
        {
            // Reports whether the last NcCalcSize pass reserved room for the bar, not whether the
            // content needs one.
            get { return _verticalSBExtraNcWidth > 0; }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool HorizontalScrollBarIsVisible
        {
            get { return _horizontalSBExtraNcHeight > 0; }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int VerticalScrollBarWidth
        {
            get { return _verticalWidth; }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int HorizontalScrollBarHeight
        {
            get { return _horizontalHeight; }
        }

        /// <summary>
        /// Stores the color and rebuilds the four default-state glyphs from the current glyph
        /// images. Null glyphs give null results.
        /// </summary>
        private void SetButtonDefaultArrowColor(Color color)
        {
            _buttonDefaultArrowColor = color;
            _buttonDefaultArrowImageUp = TransformImage(_arrowUpImage, _buttonDefaultArrowColor);
            _buttonDefaultArrowImageDown = TransformImage(_arrowDownImage, _buttonDefaultArrowColor);
            _buttonDefaultArrowImageLeft = TransformImage(_arrowLeftImage, _buttonDefaultArrowColor);
            _buttonDefaultArrowImageRight = TransformImage(_arrowRightImage, _buttonDefaultArrowColor);
        }
        private void SetButtonHotArrowColor(Color color)
        {
            _buttonHotArrowColor = color;
            _buttonHotArrowImageUp = TransformImage(_arrowUpImage, _buttonHotArrowColor);
            _buttonHotArrowImageDown = TransformImage(_arrowDownImage, _buttonHotArrowColor);
            _buttonHotArrowImageLeft = TransformImage(_arrowLeftImage, _buttonHotArrowColor);
            _buttonHotArrowImageRight = TransformImage(_arrowRightImage, _buttonHotArrowColor);
        }
        private void SetButtonHotPressedArrowColor(Color color)
        {
            _buttonHotPressedArrowColor = color;
            _buttonHotPressedArrowImageUp = TransformImage(_arrowUpImage, _buttonHotPressedArrowColor);
            _buttonHotPressedArrowImageDown = TransformImage(_arrowDownImage, _buttonHotPressedArrowColor);
            _buttonHotPressedArrowImageLeft = TransformImage(_arrowLeftImage, _buttonHotPressedArrowColor);
            _buttonHotPressedArrowImageRight = TransformImage(_arrowRightImage, _buttonHotPressedArrowColor);
        }
        private void SetButtonDisabledArrowColor(Color color)
        {
            _buttonDisabledArrowColor = color;
            _buttonDisabledArrowImageUp = TransformImage(_arrowUpImage, _buttonDisabledArrowColor);
            _buttonDisabledArrowImageDown = TransformImage(_arrowDownImage, _buttonDisabledArrowColor);
            _buttonDisabledArrowImageLeft = TransformImage(_arrowLeftImage, _buttonDisabledArrowColor);
            _buttonDisabledArrowImageRight = TransformImage(_arrowRightImage, _buttonDisabledArrowColor);
        }

        /// <summary>
        /// Stores the glyph and rebuilds its recolored copy for each of the four states using the
        /// current state colors.
        /// </summary>
        private void SetArrowUpGlyph(Image image)
        {
            _arrowUpImage = image;
            _buttonDefaultArrowImageUp = TransformImage(_arrowUpImage, _buttonDefaultArrowColor);
            _buttonHotArrowImageUp = TransformImage(_arrowUpImage, _buttonHotArrowColor);
            _buttonHotPressedArrowImageUp = TransformImage(_arrowUpImage, _buttonHotPressedArrowColor);
            _buttonDisabledArrowImageUp = TransformImage(_arrowUpImage, _buttonDisabledArrowColor);
        }
        private void SetArrowDownGlyph(Image image)
        {
            _arrowDownImage = image;
            _buttonDefaultArrowImageDown = TransformImage(_arrowDownImage, _buttonDefaultArrowColor);
            _buttonHotArrowImageDown = TransformImage(_arrowDownImage, _buttonHotArrowColor);
            _buttonHotPressedArrowImageDown = TransformImage(_arrowDownImage, _buttonHotPressedArrowColor);
            _buttonDisabledArrowImageDown = TransformImage(_arrowDownImage, _buttonDisabledArrowColor);
        }

        private void SetArrowLeftGlyph(Image image)
        {
            _arrowLeftImage = image;
            _buttonDefaultArrowImageLeft = TransformImage(_arrowLeftImage, _buttonDefaultArrowColor);
            _buttonHotArrowImageLeft = TransformImage(_arrowLeftImage, _buttonHotArrowColor);
            _buttonHotPressedArrowImageLeft = TransformImage(_arrowLeftImage, _buttonHotPressedArrowColor);
            _buttonDisabledArrowImageLeft = TransformImage(_arrowLeftImage, _buttonDisabledArrowColor);
        }
        private void SetArrowRightGlyph(Image image)
        {
            _arrowRightImage = image;
            _buttonDefaultArrowImageRight = TransformImage(_arrowRightImage, _buttonDefaultArrowColor);
            _buttonHotArrowImageRight = TransformImage(_arrowRightImage, _buttonHotArrowColor);
            _buttonHotPressedArrowImageRight = TransformImage(_arrowRightImage, _buttonHotPressedArrowColor);
            _buttonDisabledArrowImageRight = TransformImage(_arrowRightImage, _buttonDisabledArrowColor);
        }

        private bool IsVertical
        {
            // Both is treated as including each single axis.
            get { return (_scrollBars == ScrollBars.Vertical || _scrollBars == ScrollBars.Both); }
        }
        private bool IsHorizontal
        {
            get { return (_scrollBars == ScrollBars.Horizontal || _scrollBars == ScrollBars.Both); }
        }

        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set
            {
                // Only a real change triggers RefreshTheming, which recalculates the frame only
                // while Use is on.
                if (_scrollBars != value)
                {
                    _scrollBars = value;
                    RefreshTheming();
                }
            }
        }
        internal int VerticalMinimum
        {
            get { return _minimum; }
            set
            {
                // Each range setter triggers a frame recalculation, because range and page size
                // decide whether a bar is shown and how large its thumb is.
                if (_minimum != value)
                {
                    _minimum = value;
                    RefreshTheming();
                }
            }
        }
        internal int VerticalMaximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    RefreshTheming();
                }
            }
        }
        internal int VerticalPageSize
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RefreshTheming();
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int VerticalPosition
        {
            get { return _verticalCurrentPosition; }
            set
            {
                // The value goes through the clamping track setter first, so the committed
                // position is always a valid value. Example: range 0–1000 with page 301, setting
                // 900 stores 700.
                VerticalTrackPosition = value;
                _verticalCurrentPosition = VerticalTrackPosition;
            }
        }
        private int ValidateVerticalPosition(int position)
        {
            // Clamps to [minimum, max(minimum, maximum − page + 1)]. Example: 0, 1000, 301 gives
            // [0, 700], so −5 becomes 0 and 900 becomes 700. When the page exceeds the range, the
            // upper bound collapses to minimum.
            return Math.Min(Math.Max(_minimum, position), Math.Max(_minimum, _maximum - _visible + 1));
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int VerticalTrackPosition
        {
            get { return _verticalTrackPosition; }
            set
            {
                InternalVerticalTrackPosition(value);
            }
        }
        private void InternalVerticalTrackPosition(int position)
        {
            // Only a changed clamped value moves the thumb and requests a repaint.
            int validPosition = ValidateVerticalPosition(position);
            if (_verticalTrackPosition != validPosition)
            {
                _verticalTrackPosition = validPosition;
                // Only the thumb's Y is shifted here. Sizes and rounded paths are rebuilt by the
                // full layout in NcCalcSize.
                UpdateVerticalThumbStartPosition();
                Redraw();
            }
        }
        internal int HorizontalMinimum
        {
            get { return _horizontalMinimum; }
            set
            {
                if (_horizontalMinimum != value)
                {
                    _horizontalMinimum = value;
                    RefreshTheming();
                }
            }
        }
        internal int HorizontalMaximum
        {
            get { return _horizontalMaximum; }
            set
            {
                if (_horizontalMaximum != value)
                {
                    _horizontalMaximum = value;
                    RefreshTheming();
                }
            }
        }
        internal int HorizontalPageSize
        {
            get { return _horizontalVisible; }
            set
            {
                if (_horizontalVisible != value)
                {
                    _horizontalVisible = value;
                    RefreshTheming();
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void SetScrollSize(Size s)
        {
            // Updates content size and page sizes together and refreshes the frame once at the
            // end, instead of once per field as the property setters do.
            bool needRedraw = false;
            if (_horizontalMaximum != s.Width)
            {
                _horizontalMaximum = s.Width;
                needRedraw = true;
            }
            // The page size is the client size plus one. Example: client width 300 and content
            // 1000 give page 301 and a largest position of 1000 − 301 + 1 = 700.
            if (_horizontalVisible != _control.ClientSize.Width + 1)
            {
                _horizontalVisible = _control.ClientSize.Width + 1;
                needRedraw = true;
            }
            if (_maximum != s.Height)
            {
                _maximum = s.Height;
                needRedraw = true;
            }
            if (_visible != _control.ClientSize.Height + 1)
            {
                _visible = _control.ClientSize.Height + 1;
                needRedraw = true;
            }
            // After a resize the old position may be past the new end. It is clamped onto the
            // track position, and the control is told with a THUMBPOSITION scroll message.
            int validVerticalPosition = ValidateVerticalPosition(_verticalCurrentPosition);
            if (_verticalCurrentPosition != validVerticalPosition)
            {
                InternalVerticalTrackPosition(validVerticalPosition);
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.THUMBPOSITION, 0);
            }
            int validHorizontalPosition = ValidateHorizontalPosition(_horizontalCurrentPosition);
            if (_horizontalCurrentPosition != validHorizontalPosition)
            {
                InternalHorizontalTrackPosition(validHorizontalPosition);
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.THUMBPOSITION, 0);
            }
            // needRedraw is set only when a size or page value actually changed.
            if (needRedraw)
                RefreshTheming();
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int HorizontalPosition
        {
            get { return _horizontalCurrentPosition; }
            set
            {
                // Same clamping path as VerticalPosition, for the horizontal axis.
                HorizontalTrackPosition = value;
                _horizontalCurrentPosition = HorizontalTrackPosition;
            }
        }
        private int ValidateHorizontalPosition(int position)
        {
            // Horizontal counterpart of ValidateVerticalPosition. Example: minimum 0, maximum 800,
            // page 501 gives the range [0, 300].
            return Math.Min(Math.Max(_horizontalMinimum, position), Math.Max(_horizontalMinimum, _horizontalMaximum - _horizontalVisible + 1));
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int HorizontalTrackPosition
        {
            get { return _horizontalTrackPosition; }
            set
            {
                InternalHorizontalTrackPosition(value);
            }
        }
        private void InternalHorizontalTrackPosition(int position)
        {
            int validPosition = ValidateHorizontalPosition(position);
            if (_horizontalTrackPosition != validPosition)
            {
                _horizontalTrackPosition = validPosition;
                UpdateHorizontalThumbStartPosition();
                Redraw();
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool ForceVerticalScrollBar
        {
            get { return _forceVerticalScrollBar; }
            set
            {
                if (_forceVerticalScrollBar != value)
                {
                    _forceVerticalScrollBar = value;
                    // Refreshes only when the vertical axis is enabled, since the flag has no
                    // effect on layout otherwise.
                    if (IsVertical)
                        RefreshTheming();
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool ForceHorizontalScrollBar
        {
            get { return _forceHorizontalScrollBar; }
            set
            {
                if (_forceHorizontalScrollBar != value)
                {
                    _forceHorizontalScrollBar = value;
                    // Refreshes only when the horizontal axis is enabled.
                    if (IsHorizontal)
                        RefreshTheming();
                }
            }
        }

        // ********************************************************
        // Message Handlers
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcCalcSize(ref Message m)
        {
            // Runs on WM_NCCALCSIZE. It computes which bars show, the border margins and every bar
            // rectangle, then shrinks the proposed client rectangle to leave room for the bars.
            if (!_use)
                return;
            // Order matters: the reserved bar sizes and margins must be known before
            // CalculateBounds. Each bar's rectangle uses the other bar's reserved size, and the
            // corner uses both rectangles.
            CalculateNcMarginsBounds();
            CalculateNcMargins();
            CalculateBounds();
            // For WM_NCCALCSIZE, a non-zero wParam means lParam points to an NCCALCSIZE_PARAMS
            // whose first rectangle is the proposed client area. Otherwise lParam points to a
            // single RECT.
            if (m.WParam != IntPtr.Zero)
            {
                // The structure is copied out, its first rectangle adjusted, and the whole
                // structure written back.
                var calcSizeParams = (NativeMethods.NcCalcSizeParams)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.NcCalcSizeParams));
                calcSizeParams.rgrc[0] = GetBoundsModifiedRect(calcSizeParams.rgrc[0]);
                Marshal.StructureToPtr(calcSizeParams, m.LParam, true);
            }
            else
            {
                var rect = (NativeMethods.NativeRect)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.NativeRect));
                // Same adjustment for the single-rectangle form.
                rect = GetBoundsModifiedRect(rect);
                Marshal.StructureToPtr(rect, m.LParam, true);
            }
        }
        private void CalculateNcMargins()
        {
            // Margins start at zero and stay zero before the window handle exists.
            _ncMargins = Padding.Empty;
            if (_control.IsHandleCreated)
            {
                // A plain window border adds one border width on each side.
                int style = NativeMethods.GetWindowLong(_control.Handle, NativeMethods.WindowLongIndex.STYLE);
                if ((style & NativeMethods.StyleBorder) != 0)
                {
                    var size = SystemInformation.BorderSize;
                    _ncMargins.Left += size.Width;
                    _ncMargins.Right += size.Width;
                    _ncMargins.Top += size.Height;
                    _ncMargins.Bottom += size.Height;
                }
                // Each edge style adds its own thickness on top. A static edge uses the single
                // border size; a client edge uses the 3D border size.
                int exStyle = NativeMethods.GetWindowLong(_control.Handle, NativeMethods.WindowLongIndex.EXSTYLE);
                if ((exStyle & NativeMethods.ExStaticEdge) != 0)
                {
                    var size = SystemInformation.BorderSize;
                    _ncMargins.Left += size.Width;
                    _ncMargins.Right += size.Width;
                    _ncMargins.Top += size.Height;
                    _ncMargins.Bottom += size.Height;
                }
                if ((exStyle & NativeMethods.ExClientEdge) != 0)
                {
                    var size = SystemInformation.Border3DSize;
                    _ncMargins.Left += size.Width;
                    _ncMargins.Right += size.Width;
                    _ncMargins.Top += size.Height;
                    _ncMargins.Bottom += size.Height;
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcHitTest(ref Message m)
        {
            if (_use)
            {
                // The mouse position is converted to client coordinates; ContainPoint then shifts
                // it for right-to-left layout.
                var pt = GetClientPoint();
                var verticalHitArea = _verticalScrollBarsArea;
                // Each area is grown by one pixel on every side so the bar's outermost pixels also
                // count as hits.
                verticalHitArea.Inflate(1, 1);
                var horizontalHitArea = _horizontalScrollBarsArea;
                horizontalHitArea.Inflate(1, 1);
                if (ContainPoint(verticalHitArea, pt))
                {
                    // Reporting the scroll-bar hit codes makes Windows send non-client mouse
                    // messages for the bars. Outside both areas, m.Result is left as the caller
                    // set it.
                    m.Result = new IntPtr((int)NativeMethods.HitTestCode.VSCROLL);
                }
                else if (ContainPoint(horizontalHitArea, pt))
                {
                    m.Result = new IntPtr((int)NativeMethods.HitTestCode.HSCROLL);
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcPaint(IntPtr hdc)
        {
            // Drawing area is the whole control minus the border margins. A zero or negative size,
            // a null DC or Use off means nothing is painted.
            int width = _control.Width - _ncMargins.Horizontal;
            int height = _control.Height - _ncMargins.Vertical;
            if (_use && width > 0 && height > 0 && (hdc != IntPtr.Zero))
            {
                // The client rectangle is excluded so only the bar areas are touched. In
                // right-to-left layout it starts after the vertical bar and the left margin.
                Rectangle r = _control.ClientRectangle;
                if (_control.RightToLeft == RightToLeft.Yes)
                    r.X = _verticalSBExtraNcWidth + _ncMargins.Left;
                using (var graphics = Graphics.FromHdc(hdc))
                {
                    // Bars are drawn first into an off-screen 32-bit ARGB bitmap in
                    // margin-relative coordinates. The bitmap is then copied to the window DC at
                    // the margin offset in one step.
                    using (var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                    {
                        using (var bmpGraphics = Graphics.FromImage(bitmap))
                        {
                            bmpGraphics.ExcludeClip(r);
                            OnNcPaint(bmpGraphics);
                        }

                        // The window DC also excludes the client area, so copying the whole bitmap
                        // cannot paint over client content.
                        graphics.ExcludeClip(r);
                        graphics.DrawImage(bitmap, _ncMargins.Left, _ncMargins.Top);
                    }
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcMouseHover(ref Message m)
        {
            if (_use)
            {
                // Hover tracking is the same as for mouse moves.
                ProcessMouseHover(GetClientPoint());
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void MouseMove(ref Message m)
        {
            if (_use)
            {
                // Client and non-client moves share the same handling. While the mouse is captured
                // for a drag, client moves keep updating the thumb.
                var pt = GetClientPoint();
                OnMouseMove(pt);
                TrackMouseMove();
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcMouseMove(ref Message m)
        {
            if (_use)
            {
                var pt = GetClientPoint();
                OnMouseMove(pt);
                TrackMouseMove();
            }
        }
        private void TrackMouseMove()
        {
            // Asks Windows for a non-client leave notification, which arrives as the message
            // passed to NcMouseLeave. The flag stops repeat registrations until then.
            if (_control.IsHandleCreated && !_trackingMosue)
            {
                _trackingMosue = true;
                var track = new NativeMethods.TRACKMOUSEEVENTS();
                track.cbSize = Marshal.SizeOf(typeof(NativeMethods.TRACKMOUSEEVENTS));
                // LEAVE with NONCLIENT requests WM_NCMOUSELEAVE; the hover time is the system
                // default.
                track.dwFlags = NativeMethods.TrackMouseEventFlags.LEAVE | NativeMethods.TrackMouseEventFlags.NONCLIENT;
                track.hwndTrack = _control.Handle;
                track.dwHoverTime = SystemInformation.MouseHoverTime;
                NativeMethods.TrackMouseEvent(ref track);
            }
        }
        private void OnMouseMove(Point point)
        {
            // Hot flags are refreshed before any drag handling so painting reflects the current
            // cursor position.
            ProcessMouseHover(point);
            // Drag updates happen only while the left button is down. Releasing it ends the drag
            // through LButtonUp.
            if (Control.MouseButtons == MouseButtons.Left)
            {
                if (_verticalTrackDrag)
                {
                    // Maps the thumb's travel in pixels onto the scroll range. Example: bar 400,
                    // buttons 17, thumb 110 give 256 px; Y 145 with offset 10 gives 118, so 699 /
                    // 256 × 118 ≈ 322.
                    double viewableSize = _verticalScrollBarsArea.Height - 2 * _verticalButtonHeight - VerticalThumbHeightFromCalc();
                    double current = point.Y - _verticalButtonHeight - _verticalMouseDownDragOffset;
                    double value = (double)(_maximum - _minimum - _visible) / viewableSize * current;
                    // A zero-length track makes the ratio infinite or NaN; such values are skipped
                    // so the position stays put.
                    if (HasValue(value))
                        InternalVerticalTrackPosition(Convert.ToInt32(value));
                    // TOP or BOTTOM is sent when the clamped position reaches an end, otherwise
                    // THUMBTRACK, so the control can scroll live while the thumb is dragged.
                    if (_minimum == _verticalTrackPosition)
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.TOP, 0);
                    }
                    else if (_maximum - _visible + 1 == _verticalTrackPosition)
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.BOTTOM, 0);
                    }
                    else
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.THUMBTRACK, 0);
                    }
                }
                else if (_horizontalTrackDrag)
                {
                    // Same mapping as the vertical drag, using widths and the horizontal range.
                    int w = HorizontalThumbWidthFromCalc();
                    double viewableSize = _horizontalScrollBarsArea.Width - 2 * _horizontalButtonWidth - w;
                    double hSize = _horizontalMaximum - _horizontalMinimum - _horizontalVisible;
                    double current = 0d;
                    // In inverted right-to-left mode the offset is measured from the right end of
                    // the bar. The vertical bar's width is added back because points are in client
                    // coordinates.
                    if (_invertOnRtl)
                        current = (_control != null && _control.RightToLeft == RightToLeft.Yes ? _horizontalScrollBarsArea.Width - point.X - _horizontalButtonWidth - w + _horizontalMouseDownDragOffset + _verticalSBExtraNcWidth : point.X - _horizontalButtonWidth - _horizontalMouseDownDragOffset);
                    else
                        current = point.X - _horizontalButtonWidth - _horizontalMouseDownDragOffset;
                    double value = hSize / viewableSize * current;
                    if (HasValue(value))
                        InternalHorizontalTrackPosition(Convert.ToInt32(value));
                    // LEFT or RIGHT at either end, THUMBTRACK in between, matching the vertical
                    // case.
                    if (_horizontalMinimum == _horizontalTrackPosition)
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.LEFT, 0);
                    }
                    else if (_horizontalMaximum - _horizontalVisible + 1 == _horizontalTrackPosition)
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.RIGHT, 0);
                    }
                    else
                    {
                        NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.THUMBTRACK, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcMouseLeave(ref Message m)
        {
            if (_use)
            {
                // Hot states are cleared and leave tracking is re-armed. ResetMouseHotState skips
                // its work while the mouse is captured, so a drag outside the bars keeps going.
                ResetMouseHotState();
                _trackingMosue = false;
            }
        }
        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NcLButtonDown(ref Message m)
        {
            if (_use)
            {
                // Capturing the mouse keeps drag moves and the button release coming to this
                // control even after the cursor leaves the bars.
                _control.Capture = true;
                // Hot flags are checked in a fixed order, vertical before horizontal. At most one
                // action starts per press, and a press with nothing hot only takes capture.
                if (_verticalUpArrowHot)
                {
                    _firstVerticalUpArrowPressed = true;
                    // The first step is sent at once; StartHoldScrolling repeats it after the hold
                    // delay.
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.LINEUP, 0);
                    StartHoldScrolling();
                }
                else if (_verticalDownArrowHot)
                {
                    _firstVerticalDownArrowPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.LINEDOWN, 0);
                    StartHoldScrolling();
                }
                else if (_verticalAboveArrowHot)
                {
                    _firstAboveVerticalPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.PAGEUP, 0);
                    StartHoldScrolling();
                }
                else if (_verticalBelowArrowHot)
                {
                    _firstBelowVerticalPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.PAGEDOWN, 0);
                    StartHoldScrolling();
                }
                else if (_verticalThumbHot)
                {
                    // A thumb press starts a drag and redraws the thumb as pressed. No scroll
                    // message is sent until the mouse moves.
                    _verticalTrackDrag = true;
                    Redraw();
                    Point point = GetClientPoint();
                    // Records where in the thumb the press landed, so OnMouseMove can keep that
                    // point under the cursor.
                    _verticalMouseDownDragOffset = point.Y - _verticalThumbArea.Y;
                }
                // Horizontal
                else if (_horizontalLeftArrowHot)
                {
                    _firstHorizontalLeftArrowPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.LINELEFT, 0);
                    StartHoldScrolling();
                }
                else if (_horizontalRightArrowHot)
                {
                    _firstHorizontalRightArrowPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.LINERIGHT, 0);
                    StartHoldScrolling();
                }
                else if (_horizontalLeftAreaHot)
                {
                    _firstLeftHorizontalPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.PAGELEFT, 0);
                    StartHoldScrolling();
                }
                else if (_horizontalRightAreaHot)
                {
                    _firstRightHorizontalPressed = true;
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.PAGERIGHT, 0);
                    StartHoldScrolling();
                }
                else if (_horizontalThumbHot)
                {
                    _horizontalTrackDrag = true;
                    Redraw();
                    Point point = GetClientPoint();
                    _horizontalMouseDownDragOffset = point.X - _horizontalThumbArea.X;
                }
                // Zero marks the message as handled for the caller.
                m.Result = IntPtr.Zero;
            }
        }
        //record mouse down key
        private void StartHoldScrolling()
        {
            // A new WinForms timer is created for each press, so ticks run on the UI thread. The
            // timer disposes itself once no press flag remains.
            var timer = new Timer();
            timer.Interval = HOLD_SECOND_DELAY;
            timer.Tick += OnTimerTick;
            _mouseKeyDownTime = DateTime.UtcNow;
            timer.Start();
        }
        /// <summary>
        /// Each tick repeats the command for whichever press flag is set, but only after the hold
        /// delay. When ResetMouseDownState has cleared all flags, the timer stops, unhooks and
        /// disposes itself.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            #region vertical
            if (_firstVerticalUpArrowPressed)
            {
                // Ticks before the 500 ms mark do nothing, so a quick click scrolls only once.
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.LINEUP, 0);
            }
            else if (_firstVerticalDownArrowPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.LINEDOWN, 0);
            }
            else if (_firstAboveVerticalPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.PAGEUP, 0);
            }
            else if (_firstBelowVerticalPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.PAGEDOWN, 0);
            }
            #endregion

            #region horizontal
            else if (_firstHorizontalLeftArrowPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.LINELEFT, 0);
            }
            else if (_firstHorizontalRightArrowPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.LINERIGHT, 0);
            }
            else if (_firstLeftHorizontalPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.PAGELEFT, 0);
            }
            else if (_firstRightHorizontalPressed)
            {
                if (IsHoldDelayElapsed())
                    NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.PAGERIGHT, 0);
            }
            #endregion

            //stop
            else
            {
                // Only the timer that raised the tick is stopped, so this handler can end its own
                // timer.
                if (sender is Timer timer)
                {
                    timer.Stop();
                    timer.Tick -= OnTimerTick;
                    timer.Dispose();
                }
            }
        }
        private bool IsHoldDelayElapsed()
        {
            // UTC is used so local clock adjustments do not distort the measured hold time.
            var span = (DateTime.UtcNow.Subtract(_mouseKeyDownTime));
            return span.TotalMilliseconds > HOLD_FIRST_DELAY;
        }


        /// <summary>
        /// Don't use, intended for internal use only.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void LButtonUp(ref Message m)
        {
            if (_use)
            {
                // Ends drags and hold scrolling, then reports the message as handled.
                ResetMouseDownState();
                m.Result = IntPtr.Zero;
            }
        }


        /// <summary>
        /// Switches scrolling between the themed and native bars. Either way it ends with a frame
        /// change so NcCalcSize runs again with the new setting.
        /// </summary>
        private void Initialize(bool scrollbars)
        {
            if (scrollbars)
            {
                if (_control != null && _control.IsHandleCreated)
                {
                    NativeMethods.SCROLLINFO si = new NativeMethods.SCROLLINFO();
                    si.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(NativeMethods.SCROLLINFO)));
                    // Setting the native range to 0..0 without DISABLENOSCROLL makes Windows hide
                    // the native bars, so only the themed ones are painted.
                    si.fMask = (uint)NativeMethods.ScrollInfoMask.SIF_RANGE;
                    si.nMin = 0;
                    si.nMax = 0;
                    if (IsVertical)
                        NativeMethods.SetScrollInfo(_control.Handle, (int)NativeMethods.ScrollBarType.SB_VERT, ref si, false);
                    if (IsHorizontal)
                        NativeMethods.SetScrollInfo(_control.Handle, (int)NativeMethods.ScrollBarType.SB_HORZ, ref si, false);
                }
            }
            else
            {
                if (_control != null && _control.IsHandleCreated)
                {
                    NativeMethods.SCROLLINFO si = new NativeMethods.SCROLLINFO();
                    si.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(NativeMethods.SCROLLINFO)));
                    if (IsVertical)
                    {
                        // Turning theming off puts back the stored range so the native bar
                        // reappears when the content needs it.
                        si.fMask = (uint)NativeMethods.ScrollInfoMask.SIF_RANGE;
                        si.nMin = _minimum;
                        si.nMax = _maximum;
                        // DISABLENOSCROLL keeps a forced native bar visible but disabled when the
                        // range is not larger than the page.
                        if (_forceVerticalScrollBar)
                            si.fMask = si.fMask | (uint)NativeMethods.ScrollInfoMask.SIF_DISABLENOSCROLL;
                        NativeMethods.SetScrollInfo(_control.Handle, (int)NativeMethods.ScrollBarType.SB_VERT, ref si, false);
                    }
                    if (IsHorizontal)
                    {
                        si.fMask = (uint)NativeMethods.ScrollInfoMask.SIF_RANGE;
                        si.nMin = _horizontalMinimum;
                        si.nMax = _horizontalMaximum;
                        if (_forceHorizontalScrollBar)
                            si.fMask = si.fMask | (uint)NativeMethods.ScrollInfoMask.SIF_DISABLENOSCROLL;
                        NativeMethods.SetScrollInfo(_control.Handle, (int)NativeMethods.ScrollBarType.SB_HORZ, ref si, false);
                    }
                }
            }
            // Runs even when the handle is missing; UpdateWindowFrame itself checks the handle.
            UpdateWindowFrame(true);
        }

        private int GetVerticalScrollBTop()
        {
            // Distance of the thumb from the top arrow. Example: track 366 − thumb 110 = 256 px,
            // range 1000 − 301 = 699, position 350 gives 256 / 699 × 350 ≈ 128.2, which rounds to
            // 128.
            double viewableSize = _verticalScrollBarsArea.Height - 2 * _verticalButtonHeight - VerticalThumbHeightFromCalc() - _verticalTrackPadding.Vertical;
            double realHeight = _maximum - _minimum - _visible;
            double factor = viewableSize / realHeight * _verticalTrackPosition;
            // A range not larger than the page divides by zero or below; such results put the
            // thumb at offset 0.
            if (!HasValue(factor))
                return 0;
            return Convert.ToInt32(factor);
        }

        private int GetHorizontalScrollBLeft()
        {
            // Horizontal counterpart of GetVerticalScrollBTop, also reduced by the horizontal
            // track padding.
            double viewableSize = _horizontalScrollBarsArea.Width - 2 * _horizontalButtonWidth - HorizontalThumbWidthFromCalc() - _horizontalTrackPadding.Horizontal;
            double realWidth = _horizontalMaximum - _horizontalMinimum - _horizontalVisible;
            double factor = 0d;
            if (_invertOnRtl)
            {
                // In inverted right-to-left mode the position is mirrored within the range, so
                // position 0 draws the thumb at the right end of the track.
                factor = viewableSize / realWidth * (_control != null && _control.RightToLeft == RightToLeft.Yes ? _horizontalMaximum - _horizontalMinimum - _horizontalVisible - _horizontalTrackPosition : _horizontalTrackPosition);
            }
            else
            {
                factor = viewableSize / realWidth * _horizontalTrackPosition;
            }
            if (!HasValue(factor))
                return 0;
            return Convert.ToInt32(factor);
        }

        private int VerticalThumbHeightFromCalc()
        {
            // Thumb length is proportional to page ÷ range. Example: 400 − 34 = 366 px track,
            // range 1000, page 301 gives 366 / 1000 × 301 ≈ 110. The result is kept between the
            // system minimum and the full track length.
            double realSBWidth = _verticalScrollBarsArea.Height - 2 * _verticalButtonHeight - _verticalTrackPadding.Vertical;
            double realWidth = _maximum - _minimum;
            double value = realSBWidth / realWidth * _visible;
            if (!HasValue(value))
                return _verticalTrackThumbHeight;
            // Convert.ToInt32 rounds to the nearest integer after clamping.
            return Convert.ToInt32(Math.Min(Math.Max(value, _verticalTrackThumbHeight), realSBWidth));
        }

        private int HorizontalThumbWidthFromCalc()
        {
            // Horizontal thumb width follows the same proportion, using widths and horizontal
            // padding.
            double realSBWidth = _horizontalScrollBarsArea.Width - 2 * _horizontalButtonWidth - _horizontalTrackPadding.Horizontal;
            double realHeight = _horizontalMaximum - _horizontalMinimum;
            double value = realSBWidth / realHeight * _horizontalVisible;
            if (!HasValue(value))
                return _horizontalTrackThumbWidth;
            return Convert.ToInt32(Math.Min(Math.Max(value, _horizontalTrackThumbWidth), realSBWidth));
        }

        private void CalculateExtraNcSize()
        {
            // The vertical bar takes space only when the axis is enabled and either the range
            // exceeds the page or the bar is forced. Example: content 300 with client 300 gives
            // page 301, and 300 > 301 is false, so it hides.
            if (IsVertical)
            {
                if (_maximum - _minimum > _visible || _forceVerticalScrollBar)
                {
                    _verticalSBExtraNcWidth = _verticalWidth;
                    return;
                }
            }
            _verticalSBExtraNcWidth = 0;
        }
        private void CalculateVerticalBounds()
        {
            // No reserved width means an empty area and no track path. The arrow and thumb
            // rectangles below are still recomputed from that empty area.
            if (_control != null && _verticalSBExtraNcWidth != 0)
            {
                Rectangle bounds = new Rectangle();
                // In right-to-left layout the bar sits at the left edge; otherwise at the right
                // edge inside the margins. Its height stops above the horizontal bar.
                if (_control.RightToLeft == RightToLeft.Yes)
                {
                    _verticalScrollBarsArea = new Rectangle(0, 0, _verticalWidth, _control.Height - _horizontalSBExtraNcHeight - _ncMargins.Vertical);
                    bounds.X = _verticalScrollBarsArea.Left + _verticalTrackPadding.Right;
                }
                else
                {
                    _verticalScrollBarsArea = new Rectangle(_control.Width - _verticalWidth - _ncMargins.Horizontal, 0, _verticalWidth, _control.Height - _horizontalSBExtraNcHeight - _ncMargins.Vertical);
                    bounds.X = _verticalScrollBarsArea.Left + _verticalTrackPadding.Left;
                }
                // The rounded track path covers the bar minus its track padding.
                if (_trackRoundedCorners)
                {
                    bounds.Y = _verticalScrollBarsArea.Y + _verticalTrackPadding.Top;
                    bounds.Width = _verticalScrollBarsArea.Width - _verticalTrackPadding.Horizontal;
                    bounds.Height = _verticalScrollBarsArea.Height - _verticalTrackPadding.Vertical;
                    // Corner radius follows the bar's thickness through GetCorners.
                    var corners = GetCorners(bounds.Width);
                    _verticalTrackBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, bounds);
                }
                else
                {
                    _verticalTrackBackgroundPathNew = null;
                }
            }
            else
            {
                _verticalScrollBarsArea = Rectangle.Empty;
                _verticalTrackBackgroundPathNew = null;
            }
            // Arrows and thumb depend on the area just computed, so they are rebuilt after it.
            UpdateVerticalThumbBounds();
        }

        private C1.Framework.Corners GetCorners(int width)
        {
            // The radius value passed on is (width + 1) / 5 in integer math. Example: width 17
            // gives 3, and width 0 gives 0.
            return new C1.Framework.Corners(Math.Max((width + 1) / 5, 0));
        }

        private void UpdateVerticalThumbBounds()
        {
            UpdateVerticalArrowButtonsBounds();
            UpdateVerticalFixedThumbBounds();
        }

        private void UpdateVerticalArrowButtonsBounds()
        {
            // The up button sits at the top of the bar, inset by track padding, and is one
            // button-height tall.
            _verticalUpArrowBounds = new Rectangle(_verticalScrollBarsArea.Left + _verticalTrackPadding.Left, _verticalScrollBarsArea.Top + _verticalTrackPadding.Top,
                _verticalScrollBarsArea.Width - _verticalTrackPadding.Horizontal, _verticalButtonHeight);
            // Triangle points come from fifths and thirds of the button. Example: a 17×17 button
            // at (0,0) gives apex (8,5) and base points (4,10) and (12,10).
            Point upArrowPoint0 = new Point((_verticalUpArrowBounds.Left + _verticalUpArrowBounds.Right) / 2, _verticalUpArrowBounds.Top + _verticalUpArrowBounds.Height * 2 / 5 - 1);
            Point upArrowPoint1 = new Point(_verticalUpArrowBounds.Left + _verticalUpArrowBounds.Width / 3 - 1, _verticalUpArrowBounds.Top + _verticalUpArrowBounds.Height * 3 / 5);
            Point upArrowPoint2 = new Point(_verticalUpArrowBounds.Right - _verticalUpArrowBounds.Width / 3, _verticalUpArrowBounds.Top + _verticalUpArrowBounds.Height * 3 / 5);
            _verticalArrowUpPoints = new Point[] { upArrowPoint0, upArrowPoint1, upArrowPoint2 };

            // The down button sits at the bottom edge, above the bottom track padding.
            _verticalDownArrowBounds = new Rectangle(_verticalScrollBarsArea.Left + _verticalTrackPadding.Left, _verticalScrollBarsArea.Bottom - _verticalButtonHeight - _verticalTrackPadding.Bottom, 
                _verticalScrollBarsArea.Width - _verticalTrackPadding.Horizontal, _verticalButtonHeight);
            Point downArrowPoint0 = new Point((_verticalDownArrowBounds.Left + _verticalDownArrowBounds.Right) / 2, _verticalDownArrowBounds.Bottom - _verticalDownArrowBounds.Height * 2 / 5);
            Point downArrowPoint1 = new Point(_verticalDownArrowBounds.Left + _verticalDownArrowBounds.Width / 3, _verticalDownArrowBounds.Bottom - _verticalDownArrowBounds.Height * 3 / 5);
            Point downArrowPoint2 = new Point(_verticalDownArrowBounds.Right - _verticalDownArrowBounds.Width / 3, _verticalDownArrowBounds.Bottom - _verticalDownArrowBounds.Height * 3 / 5);
            _verticalArrowDownPoints = new Point[] { downArrowPoint0, downArrowPoint1, downArrowPoint2 };

            // Rounded paths are built only when the theme asks for them. Otherwise they are nulled
            // so DrawButton falls back to rectangles.
            if (_buttonRoundedCorners)
            {
                var corners = GetCorners(_verticalUpArrowBounds.Width);
                _verticalButtonUpBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _verticalUpArrowBounds);
                _verticalButtonDownBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _verticalDownArrowBounds);

                _verticalButtonUpBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _verticalUpArrowBounds, new C1.Framework.Thickness(1));
                _verticalButtonDownBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _verticalDownArrowBounds, new C1.Framework.Thickness(1));
            }
            else
            {
                _verticalButtonUpBackgroundPathNew = null;
                _verticalButtonUpBorderPathNew = null;

                _verticalButtonDownBackgroundPathNew = null;
                _verticalButtonDownBorderPathNew = null;
            }
        }

        private void UpdateVerticalThumbStartPosition()
        {
            // The thumb slot and its padded rectangle move together, so hit testing and painting
            // stay in step with the position.
            _verticalThumbArea.Y = _verticalUpArrowBounds.Bottom + GetVerticalScrollBTop();
            _verticalThumbFixedArea.Y = _verticalThumbArea.Top + _verticalThumbPadding.Top;
        }

        private void UpdateVerticalFixedThumbBounds()
        {
            // No thumb is shown when the content fits, even for a forced bar; hovering and
            // pressing then find no thumb.
            if (_maximum - _minimum > _visible)
            {
                // The thumb starts below the up button at the offset for the current track
                // position and spans the bar's width.
                _verticalThumbArea = new Rectangle(_verticalScrollBarsArea.Left, _verticalUpArrowBounds.Bottom + GetVerticalScrollBTop(), 
                    _verticalScrollBarsArea.Width, VerticalThumbHeightFromCalc());
            }
            else
            {
                _verticalThumbArea = Rectangle.Empty;
            }
            UpdateVerticalFixBoundsProp();
        }

        private void UpdateVerticalFixBoundsProp()
        {
            // An empty slot also clears the drawn thumb and its paths, so nothing stale is painted
            // or hit.
            if (_verticalThumbArea.IsEmpty)
            {
                _verticalThumbFixedArea = Rectangle.Empty;
                _verticalFixedThumbBackgroundPathNew = null;
                _verticalFixedThumbBorderPathNew = null;
            }
            else
            {
                // The drawn thumb is the slot shrunk by the thumb padding on each side.
                _verticalThumbFixedArea = new Rectangle(_verticalThumbArea.Left + _verticalThumbPadding.Left, _verticalThumbArea.Top + _verticalThumbPadding.Top,
                    _verticalThumbArea.Width - _verticalThumbPadding.Horizontal, _verticalThumbArea.Height - _verticalThumbPadding.Vertical);
                if (_thumbRoundedCorners)
                {
                    var corners = GetCorners(_verticalThumbFixedArea.Width);
                    _verticalFixedThumbBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _verticalThumbFixedArea);
                    _verticalFixedThumbBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _verticalThumbFixedArea, new C1.Framework.Thickness(1));
                }
                else
                {
                    _verticalFixedThumbBackgroundPathNew = null;
                    _verticalFixedThumbBorderPathNew = null;
                }
            }
        }

        private void CalculateHorizontalExtraNcSize()
        {
            // Same rule as the vertical bar: shown when the range exceeds the page or when forced.
            if (IsHorizontal)
            {
                if (_horizontalMaximum - _horizontalMinimum > _horizontalVisible || _forceHorizontalScrollBar)
                {
                    _horizontalSBExtraNcHeight = _horizontalHeight;
                    return;
                }
            }
            _horizontalSBExtraNcHeight = 0;
        }

        private void CalculateHorizontalBounds()
        {
            if (_control != null && _horizontalSBExtraNcHeight != 0)
            {
                Rectangle bounds = new Rectangle();
                // In right-to-left layout the bar starts after the vertical bar's reserved width.
                // Otherwise it starts at 0. Either way it is shortened by that width so the bars
                // do not overlap.
                if (_control.RightToLeft == RightToLeft.Yes)
                {
                    //If RTL then the horizontal bints to the corner between vertical and horizontal scrollbar
                    _horizontalScrollBarsArea = new Rectangle(_verticalSBExtraNcWidth, _control.Height - _horizontalHeight - _ncMargins.Vertical, _control.Width - _verticalSBExtraNcWidth - _ncMargins.Horizontal, _horizontalHeight);
                    bounds.X = _horizontalScrollBarsArea.Left + _horizontalTrackPadding.Right;
                }
                else
                {
                    // Left-to-right: the bar spans from the left edge to the vertical bar, along
                    // the bottom inside the margins.
                    _horizontalScrollBarsArea = new Rectangle(0, _control.Height - _horizontalHeight - _ncMargins.Vertical, _control.Width - _verticalSBExtraNcWidth - _ncMargins.Horizontal, _horizontalHeight);
                    bounds.X = _horizontalScrollBarsArea.Left + _horizontalTrackPadding.Left;
                }
                if (_trackRoundedCorners)
                {
                    bounds.Y = _horizontalScrollBarsArea.Y + _horizontalTrackPadding.Top;
                    bounds.Width = _horizontalScrollBarsArea.Width - _horizontalTrackPadding.Horizontal;
                    bounds.Height = _horizontalScrollBarsArea.Height - _horizontalTrackPadding.Vertical;
                    // For the horizontal track the radius follows its height, the bar's thickness.
                    var corners = GetCorners(bounds.Height);
                    _horizontalTrackBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, bounds);
                }
                else
                {
                    _horizontalTrackBackgroundPathNew = null;
                }
            }
            else
            {
                _horizontalScrollBarsArea = Rectangle.Empty;
                _horizontalTrackBackgroundPathNew = null;
            }
            UpdateHorizontalThumbBounds();
        }

        private void UpdateHorizontalThumbBounds()
        {
            UpdateHorizontalArrowButtonsBounds();
            UpdateHorizontalFixedThumbBounds();
        }

        private void UpdateHorizontalArrowButtonsBounds()
        {
            // The left button is one button-width wide at the start of the bar, inset by track
            // padding.
            _horizontalLeftArrowBounds = new Rectangle(_horizontalScrollBarsArea.Left + _horizontalTrackPadding.Left, _horizontalScrollBarsArea.Top + _horizontalTrackPadding.Top,
                _horizontalButtonWidth, _horizontalScrollBarsArea.Height - _horizontalTrackPadding.Vertical);
            // The arrow points left: the apex is two fifths across at mid-height, and the base is
            // three fifths across.
            Point leftArrowPoint0 = new Point(_horizontalLeftArrowBounds.Left + _horizontalLeftArrowBounds.Width * 2 / 5, (_horizontalLeftArrowBounds.Top + _horizontalLeftArrowBounds.Bottom) / 2);
            Point leftArrowPoint1 = new Point(_horizontalLeftArrowBounds.Left + _horizontalLeftArrowBounds.Width * 3 / 5, _horizontalLeftArrowBounds.Top + _horizontalLeftArrowBounds.Height / 3 - 1);
            Point leftArrowPoint2 = new Point(_horizontalLeftArrowBounds.Left + _horizontalLeftArrowBounds.Width * 3 / 5, _horizontalLeftArrowBounds.Bottom - _horizontalLeftArrowBounds.Height / 3);
            _horizontalArrowLeftPoints = new Point[] { leftArrowPoint0, leftArrowPoint1, leftArrowPoint2 };

            // The right button is placed so its right edge meets the bar's right edge minus
            // padding.
            _horizontalRightArrowBounds = new Rectangle(_horizontalScrollBarsArea.Right - _horizontalButtonWidth - _horizontalTrackPadding.Right, _horizontalScrollBarsArea.Top + _horizontalTrackPadding.Top,
                _horizontalButtonWidth, _horizontalScrollBarsArea.Height - _horizontalTrackPadding.Vertical);
            Point rightArrowPoint0 = new Point(_horizontalRightArrowBounds.Right - _horizontalRightArrowBounds.Width * 2 / 5, (_horizontalRightArrowBounds.Top + _horizontalRightArrowBounds.Bottom) / 2);
            Point rightArrowPoint1 = new Point(_horizontalRightArrowBounds.Right - _horizontalRightArrowBounds.Width * 3 / 5, _horizontalRightArrowBounds.Top + _horizontalRightArrowBounds.Height / 3 - 1);
            Point rightArrowPoint2 = new Point(_horizontalRightArrowBounds.Right - _horizontalRightArrowBounds.Width * 3 / 5, _horizontalRightArrowBounds.Bottom - _horizontalRightArrowBounds.Height / 3);
            _horizontalArrowRightPoints = new Point[] { rightArrowPoint0, rightArrowPoint1, rightArrowPoint2 };

            // The left and right borders are stored in the fields named Up and Down; the draw
            // methods pair them with the left and right buttons.
            if (_buttonRoundedCorners)
            {
                var corners = GetCorners(_horizontalLeftArrowBounds.Height);
                _horizontalButtonLeftBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _horizontalLeftArrowBounds);
                _horizontalButtonRightBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _horizontalRightArrowBounds);

                _horizontalButtonUpBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _horizontalLeftArrowBounds, new C1.Framework.Thickness(1));
                _horizontalButtonDownBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _horizontalRightArrowBounds, new C1.Framework.Thickness(1));
            }
            else
            {
                _horizontalButtonLeftBackgroundPathNew = null;
                _horizontalButtonUpBorderPathNew = null;

                _horizontalButtonRightBackgroundPathNew = null;
                _horizontalButtonDownBorderPathNew = null;
            }
        }

        private void UpdateHorizontalThumbStartPosition()
        {
            // Only X changes on scroll; width and paths are left for the next full layout pass.
            _horizontalThumbArea.X = _horizontalLeftArrowBounds.Right + GetHorizontalScrollBLeft();
            _horizontalThumbFixedArea.X = _horizontalThumbArea.Left + _horizontalThumbPadding.Left;
        }

        private void UpdateHorizontalFixedThumbBounds()
        {
            // Like the vertical thumb, it exists only when the content is wider than the page.
            if (_horizontalMaximum - _horizontalMinimum > _horizontalVisible)
            {
                _horizontalThumbArea = new Rectangle(_horizontalLeftArrowBounds.Right + GetHorizontalScrollBLeft(), _horizontalScrollBarsArea.Top, HorizontalThumbWidthFromCalc(), _horizontalScrollBarsArea.Height);
            }
            else
            {
                _horizontalThumbArea = Rectangle.Empty;
            }
            UpdateHorizontalFixBoundsProp();
        }

        private void UpdateHorizontalFixBoundsProp()
        {
            if (_horizontalThumbArea.IsEmpty)
            {
                _horizontalThumbFixedArea = Rectangle.Empty;
                _horizontalFixedThumbBackgroundPathNew = null;
                _horizontalFixedThumbBorderPathNew = null;
            }
            else
            {
                // The padded thumb rectangle is what gets painted and hit-tested.
                _horizontalThumbFixedArea = new Rectangle(_horizontalThumbArea.Left + _horizontalThumbPadding.Left, _horizontalThumbArea.Top + _horizontalThumbPadding.Top,
                    _horizontalThumbArea.Width - _horizontalThumbPadding.Horizontal, _horizontalThumbArea.Height - _horizontalThumbPadding.Vertical);
                if (_thumbRoundedCorners)
                {
                    var corners = GetCorners(_horizontalThumbFixedArea.Height);
                    _horizontalFixedThumbBackgroundPathNew = C1.Framework.DrawUtil.CreatePath(corners, false, _horizontalThumbFixedArea);
                    _horizontalFixedThumbBorderPathNew = C1.Framework.DrawUtil.CreateBorderPath(corners, false, _horizontalThumbFixedArea, new C1.Framework.Thickness(1));
                }
                else
                {
                    _horizontalFixedThumbBackgroundPathNew = null;
                    _horizontalFixedThumbBorderPathNew = null;
                }
            }
        }

        private NativeMethods.NativeRect GetBoundsModifiedRect(NativeMethods.NativeRect rect)
        {
            // In right-to-left layout the client area's left edge moves right to make room for the
            // vertical bar; otherwise its right edge moves left. The bottom always gives up the
            // horizontal bar's height.
            if (_control.RightToLeft == RightToLeft.Yes)
            {
                //Move to the right by the width of the vertical scrollbar 
                rect.Left += _verticalSBExtraNcWidth;
            }
            else
            {
                rect.Right -= _verticalSBExtraNcWidth;
            }
            rect.Bottom -= _horizontalSBExtraNcHeight;
            return rect;
        }
        private void OnNcPaint(Graphics graphics)
        {
            // The corner is drawn first and the vertical bar before the horizontal one; each bar
            // paints its track before its buttons and thumb.
            DrawRightBottomSquare(graphics);
            DrawVerticalScrollBar(graphics);
            DrawHorizontalScrollBar(graphics);
        }
        private void DrawVerticalScrollBar(Graphics graphics)
        {
            DrawVerticalBackground(graphics);
            // A forced bar whose content fits paints its buttons in the disabled style.
            bool drawBelowAboveArea = IsVertical && _forceVerticalScrollBar && !(_maximum - _minimum > _visible);
            DrawVerticalUpperArea(graphics, drawBelowAboveArea);
            DrawVerticalLowerArea(graphics, drawBelowAboveArea);
            DrawVerticalForeground(graphics);
        }
        private void DrawHorizontalScrollBar(Graphics graphics)
        {
            DrawHorizontalBackground(graphics);
            // Same disabled rule for a forced horizontal bar.
            bool drawBelowAboveArea = IsHorizontal && _forceHorizontalScrollBar && !(_horizontalMaximum - _horizontalMinimum > _horizontalVisible);
            DrawHorizontalLeftArea(graphics, drawBelowAboveArea);
            DrawHorizontalRightArea(graphics, drawBelowAboveArea);
            DrawHorizontalForeground(graphics);
        }
        private void CalculateNcMarginsBounds()
        {
            // Both reserved sizes are needed before any bounds are laid out.
            CalculateExtraNcSize();
            CalculateHorizontalExtraNcSize();
        }
        private void CalculateBounds()
        {
            // The corner square is placed last because it is derived from both bar rectangles.
            CalculateVerticalBounds();
            CalculateHorizontalBounds();
            UpdateRightBottomSquareBounds();
        }
        private void UpdateRightBottomSquareBounds()
        {
            // In right-to-left layout the corner lies below the vertical bar; otherwise to the
            // right of the horizontal bar. A hidden bar gives a zero width or height, so nothing
            // is painted.
            if (_control.RightToLeft == RightToLeft.Yes)
                _rightBottomSquareArea = new Rectangle(_verticalScrollBarsArea.Left, _verticalScrollBarsArea.Bottom, _verticalScrollBarsArea.Width, _horizontalScrollBarsArea.Height);
            else
                _rightBottomSquareArea = new Rectangle(_horizontalScrollBarsArea.Right, _verticalScrollBarsArea.Bottom, _verticalScrollBarsArea.Width, _horizontalScrollBarsArea.Height);
        }
        private void DrawVerticalUpperArea(Graphics graphics, bool drawBelowAboveArea)
        {
            // A button looks pressed while hot or while its hold is active. The plain (non-New)
            // brushes are used on the vertical bar.
            DrawButton(graphics, _verticalUpArrowBounds, _buttonRoundedCorners, _verticalButtonUpBackgroundPathNew, _verticalButtonUpBorderPathNew, _verticalUpArrowHot || _firstVerticalUpArrowPressed, drawBelowAboveArea,
                _buttonDefaultBackground, _buttonDisabledBackground, _buttonHotBackground, _buttonHotPressedBackground,
                _buttonDefaultBorderColor, _buttonDisabledBorderColor, _buttonHotBorderColor, _buttonHotPressedBorderColor);
            DrawArrow(graphics, _verticalUpArrowBounds, _verticalUpArrowHot || _firstVerticalUpArrowPressed, drawBelowAboveArea, _verticalArrowUpPoints,
                _buttonDefaultArrowColor, _buttonHotArrowColor, _buttonDisabledArrowColor, _buttonHotPressedArrowColor,
                _buttonDefaultArrowImageUp, _buttonHotArrowImageUp, _buttonHotPressedArrowImageUp, _buttonDisabledArrowImageUp);
        }

        private void DrawVerticalLowerArea(Graphics graphics, bool drawBelowAboveArea)
        {
            DrawButton(graphics, _verticalDownArrowBounds, _buttonRoundedCorners, _verticalButtonDownBackgroundPathNew, _verticalButtonDownBorderPathNew, _verticalDownArrowHot || _firstVerticalDownArrowPressed, drawBelowAboveArea,
                _buttonDefaultBackground, _buttonDisabledBackground, _buttonHotBackground, _buttonHotPressedBackground,
                _buttonDefaultBorderColor, _buttonDisabledBorderColor, _buttonHotBorderColor, _buttonHotPressedBorderColor);
            DrawArrow(graphics, _verticalDownArrowBounds, _verticalDownArrowHot || _firstVerticalDownArrowPressed, drawBelowAboveArea, _verticalArrowDownPoints,
                _buttonDefaultArrowColor, _buttonHotArrowColor, _buttonDisabledArrowColor, _buttonHotPressedArrowColor,
                _buttonDefaultArrowImageDown, _buttonHotArrowImageDown, _buttonHotPressedArrowImageDown, _buttonDisabledArrowImageDown);
        }

        private void DrawVerticalForeground(Graphics graphics)
        {
            // Uses the rectangle drawer unless rounded corners are on and a path exists.
            if (!_thumbRoundedCorners || _verticalFixedThumbBackgroundPathNew == null)
            {
                DrawButton(graphics, _verticalThumbFixedArea,
                    _verticalThumbHot || _verticalTrackDrag, _thumbDefaultBackground, _thumbHotBackground, _thumbHotPressedBackground,
                    _thumbDefaultBorderColor, _thumbHotBorderColor, _thumbHotPressedBorderColor);
            }
            else
            {
                DrawButtonWithRoundedCorners(graphics, _verticalThumbFixedArea, _thumbRoundedCorners, _verticalFixedThumbBackgroundPathNew, _verticalFixedThumbBorderPathNew,
                    _verticalThumbHot || _verticalTrackDrag, _thumbDefaultBackground, _thumbHotBackground, _thumbHotPressedBackground,
                    _thumbDefaultBorderColor, _thumbHotBorderColor, _thumbHotPressedBorderColor);
            }
        }


        private void DrawRightBottomSquare(Graphics graphics)
        {
            // The corner has no padding and no rounded path.
            DrawBackground(graphics, _cornerBackground, _rightBottomSquareArea, System.Windows.Forms.Padding.Empty, null, false, null);
        }
        private void DrawVerticalBackground(Graphics graphics)
        {
            // The track brush fills the bar. When a padding brush is set, it fills the whole area
            // first and the track brush fills the inset part.
            DrawBackground(graphics, _verticalTrackBackground, _verticalScrollBarsArea, _verticalTrackPadding, _verticalTrackPaddingAreaBackground, this._trackRoundedCorners, this._verticalTrackBackgroundPathNew);
        }
        private void DrawHorizontalBackground(Graphics graphics)
        {
            DrawBackground(graphics, _horizontalTrackBackground, _horizontalScrollBarsArea, _horizontalTrackPadding, _horizontalTrackPaddingAreaBackground, this._trackRoundedCorners, this._horizontalTrackBackgroundPathNew);
        }

        private void DrawHorizontalLeftArea(Graphics graphics, bool drawBelowAboveArea)
        {
            // Horizontal buttons use the New brushes, which skipped TransformImage.
            DrawButton(graphics, _horizontalLeftArrowBounds, _buttonRoundedCorners, _horizontalButtonLeftBackgroundPathNew, _horizontalButtonUpBorderPathNew, _horizontalLeftArrowHot || _firstHorizontalLeftArrowPressed, drawBelowAboveArea,
                _buttonDefaultBackgroundNew, _buttonDisabledBackgroundNew, _buttonHotBackgroundNew, _buttonHotPressedBackgroundNew,
                _buttonDefaultBorderColor, _buttonDisabledBorderColor, _buttonHotBorderColor, _buttonHotPressedBorderColor);
            DrawArrow(graphics, _horizontalLeftArrowBounds, _horizontalLeftArrowHot || _firstHorizontalLeftArrowPressed, drawBelowAboveArea, _horizontalArrowLeftPoints,
                _buttonDefaultArrowColor, _buttonHotArrowColor, _buttonDisabledArrowColor, _buttonHotPressedArrowColor,
                _buttonDefaultArrowImageLeft, _buttonHotArrowImageLeft, _buttonHotPressedArrowImageLeft, _buttonDisabledArrowImageLeft);
        }

        private void DrawHorizontalRightArea(Graphics graphics, bool drawBelowAboveArea)
        {
            DrawButton(graphics, _horizontalRightArrowBounds, _buttonRoundedCorners, _horizontalButtonRightBackgroundPathNew, _horizontalButtonDownBorderPathNew, _horizontalRightArrowHot || _firstHorizontalRightArrowPressed, drawBelowAboveArea,
                _buttonDefaultBackgroundNew, _buttonDisabledBackgroundNew, _buttonHotBackgroundNew, _buttonHotPressedBackgroundNew,
                _buttonDefaultBorderColor, _buttonDisabledBorderColor, _buttonHotBorderColor, _buttonHotPressedBorderColor);
            DrawArrow(graphics, _horizontalRightArrowBounds, _horizontalRightArrowHot || _firstHorizontalRightArrowPressed, drawBelowAboveArea, _horizontalArrowRightPoints,
                _buttonDefaultArrowColor, _buttonHotArrowColor, _buttonDisabledArrowColor, _buttonHotPressedArrowColor,
                _buttonDefaultArrowImageRight, _buttonHotArrowImageRight, _buttonHotPressedArrowImageRight, _buttonDisabledArrowImageRight);
        }

        private void DrawHorizontalForeground(Graphics graphics)
        {
            if (!_thumbRoundedCorners || _horizontalFixedThumbBackgroundPathNew == null)
            {
                // The horizontal thumb uses the New thumb brushes.
                DrawButton(graphics, _horizontalThumbFixedArea,
                    _horizontalThumbHot || _horizontalTrackDrag,
                    _thumbDefaultBackgroundNew, _thumbHotBackgroundNew, _thumbHotPressedBackgroundNew,
                    _thumbDefaultBorderColor, _thumbHotBorderColor, _thumbHotPressedBorderColor);
            }
            else
            {
                DrawButtonWithRoundedCorners(graphics, _horizontalThumbFixedArea, _thumbRoundedCorners, _horizontalFixedThumbBackgroundPathNew, _horizontalFixedThumbBorderPathNew,
                    _horizontalThumbHot || _horizontalTrackDrag,
                    _thumbDefaultBackgroundNew, _thumbHotBackgroundNew, _thumbHotPressedBackgroundNew,
                    _thumbDefaultBorderColor, _thumbHotBorderColor, _thumbHotPressedBorderColor);
            }
        }

        private void DrawButton(Graphics graphics, Rectangle bounds, bool roundedCorners, GraphicsPath bgPath, GraphicsPath borderPath, bool buttonPressed, bool drawBelowAboveArea,
            ThemeBrush2 normal, ThemeBrush2 disabled, ThemeBrush2 hot, ThemeBrush2 pressed,
            Color normalColor, Color disabledColor, Color hotColor, Color pressedColor)
        {
            // Empty bounds mean the bar or button is hidden.
            if (bounds.IsEmpty)
                return;
            // A disabled forced bar ignores hover and press and draws with the disabled brush and
            // color.
            if (drawBelowAboveArea)
            {
                DrawBackground(graphics, disabled, bounds, System.Windows.Forms.Padding.Empty, null, roundedCorners, bgPath);
                if (!roundedCorners || borderPath == null)
                    DrawBorderRectangle(graphics, disabledColor, bounds);
                else
                    DrawBorderPath(graphics, disabledColor, borderPath);
                return;
            }
            // Rounded drawing needs both the flag and a background path; otherwise the rectangle
            // version is used.
            if (!roundedCorners || bgPath == null)
            {
                DrawButton(graphics, bounds, buttonPressed, normal, hot, pressed,
                    normalColor, hotColor, pressedColor);
            }
            else
            {
                DrawButtonWithRoundedCorners(graphics, bounds, roundedCorners, bgPath, borderPath, buttonPressed, normal, hot, pressed,
                    normalColor, hotColor, pressedColor);
            }
        }
        private void DrawButton(Graphics graphics, Rectangle bounds, bool buttonPressed,
            ThemeBrush2 normal, ThemeBrush2 hot, ThemeBrush2 pressed, Color normalColor, Color hotColor, Color pressedColor)
        {
            if (bounds.IsEmpty)
                return;
            // The brush and border color are chosen from the hover and press state.
            ThemeBrush2 drawBrush = null;
            Color drawBrtoderColor = Color.Empty;
            GetDrawingParams(ref drawBrush, ref drawBrtoderColor, buttonPressed, normal, hot, pressed, normalColor, hotColor, pressedColor);
            DrawBackground(graphics, drawBrush, bounds, System.Windows.Forms.Padding.Empty, drawBrush, false, null);
            DrawBorderRectangle(graphics, drawBrtoderColor, bounds);
        }

        private void GetDrawingParams(ref ThemeBrush2 drawBrush, ref Color drawBrtoderColor, bool buttonsPressed, ThemeBrush2 normal, ThemeBrush2 hot, ThemeBrush2 pressed, Color normalColor, Color hotColor, Color pressedColor)
        {
            // Hot with the left button down shows the pressed style; hot without it shows the hot
            // style. A held arrow whose cursor has left it still counts as pressed.
            if (buttonsPressed)
            {
                if (Control.MouseButtons == MouseButtons.Left)
                {
                    drawBrush = pressed;
                    drawBrtoderColor = pressedColor;
                    return;
                }
                else
                {
                    drawBrush = hot;
                    drawBrtoderColor = hotColor;
                    return;
                }
            }
            else
            {
                drawBrush = normal;
                drawBrtoderColor = normalColor;
                return;
            }
        }

        private void DrawButtonWithRoundedCorners(Graphics graphics, Rectangle bounds, bool useRoundedCorners, GraphicsPath path, GraphicsPath borderPath, bool buttonPressed,
            ThemeBrush2 normal, ThemeBrush2 hot, ThemeBrush2 pressed, Color normalColor, Color hotColor, Color pressedColor)
        {
            // Without a path nothing is drawn, not even a rectangle.
            if (path == null)
                return;

            ThemeBrush2 drawBrush = null;
            Color drawBrtoderColor = Color.Empty;
            GetDrawingParams(ref drawBrush, ref drawBrtoderColor, buttonPressed, normal, hot, pressed, normalColor, hotColor, pressedColor);
            DrawBackground(graphics, drawBrush, bounds, System.Windows.Forms.Padding.Empty, null, useRoundedCorners, path);

            if (borderPath != null)
                DrawBorderPath(graphics, drawBrtoderColor, borderPath);
        }

        private void DrawBackground(Graphics graphics, ThemeBrush2 brush, Rectangle bounds, Padding padding, ThemeBrush2 paddingBrush, bool useRoundedCorners, GraphicsPath path)
        {
            // A missing brush means that part of the bar is left unpainted.
            if (brush == null)
                return;
            // The inner rectangle is the bounds shrunk by the padding.
            var drawingBorder = bounds;
            drawingBorder.Height -= padding.Vertical;
            drawingBorder.Width -= padding.Horizontal;
            drawingBorder.X += padding.Left;
            drawingBorder.Y += padding.Right;
            var currentMode = graphics.SmoothingMode;
            var currentInterpolationMode = graphics.InterpolationMode;
            // Antialiasing is turned off for fills.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            using (var brushBg = brush.CreateBrush(bounds))
            {
                using (var brushBorder = (paddingBrush != null ? paddingBrush.CreateBrush(drawingBorder) : null))
                {
                    if (brushBg == null) { return; }
                    bool drawed = false;
                    // When a padding brush exists, the whole bounds are filled with it first and
                    // the main brush goes on top.
                    if (brushBorder != null)
                    {
                        graphics.FillRectangle(brushBorder, bounds);
                        drawed = true;
                    }
                    if (!drawed)
                    {
                        // With no padding brush, the main brush fills the rounded path or the
                        // whole bounds.
                        if (useRoundedCorners && path != null)
                            graphics.FillPath(brushBg, path);
                        else
                            graphics.FillRectangle(brushBg, bounds);
                        return;
                    }
                    else
                    {
                        // With padding, the main brush fills the rounded path or only the inner
                        // rectangle, so the padding fill stays visible around it.
                        if (useRoundedCorners && path != null)
                            graphics.FillPath(brushBg, path);
                        else
                            graphics.FillRectangle(brushBg, drawingBorder);
                    }
                }
            }
            graphics.SmoothingMode = currentMode;
            graphics.InterpolationMode = currentInterpolationMode;
        }

        private void DrawBorderRectangle(Graphics graphics, Color color, Rectangle bounds)
        {
            if (color != Color.Empty)
            {
                using (var pen = new Pen(color))
                {
                    // Width and height shrink by one because DrawRectangle with a one-pixel pen
                    // covers one pixel more than the rectangle's size; this keeps the border
                    // inside the bounds.
                    var newBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width -1, bounds.Height -1);
                    graphics.DrawRectangle(pen, newBounds);
                }
            }
        }

        private void DrawBorderPath(Graphics graphics, Color color, GraphicsPath path)
        {
            if (color == Color.Empty)
                return;
            // The border path from CreateBorderPath is filled rather than stroked, with
            // antialiasing off.
            using (var brush = new SolidBrush(color))
            {
                var currentMode = graphics.SmoothingMode;
                var currentInterpolationMode = graphics.InterpolationMode;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.FillPath(brush, path);
                graphics.SmoothingMode = currentMode;
                graphics.InterpolationMode = currentInterpolationMode;
            }
        }
        private void DrawArrow(Graphics graphics, Rectangle bounds, bool buttonPressed, bool drawBelowAboveArea, Point[] points,
            Color normalColor, Color hotColor, Color disabledColor, Color pressedColor, 
            Image normalArrow, Image hotArrow, Image pressedArrow, Image disabledArrow)
        {
            if (!bounds.IsEmpty)
            {
                // All four state images are set or cleared together, so either polygons are drawn
                // for every state or images are.
                if (normalArrow == null && hotArrow == null && pressedArrow == null && disabledArrow == null)
                {
                    Color drawArrowColor = Color.Empty;
                    //for auto standard sb
                    if (drawBelowAboveArea)
                    {
                         // The disabled style takes priority over hover and press.
                         drawArrowColor = disabledColor;
                    }
                    else if (buttonPressed)
                    {
                        // Same pressed-or-hot choice as GetDrawingParams.
                        if (Control.MouseButtons == MouseButtons.Left)
                        {
                            drawArrowColor = pressedColor;
                        }
                        else
                        {
                            drawArrowColor = hotColor;
                        }
                    }
                    else
                    {
                        drawArrowColor = normalColor;
                    }
                    if (drawArrowColor != Color.Empty)
                    {
                        using (var aBrush = new SolidBrush(drawArrowColor))
                        {
                            graphics.FillPolygon(aBrush, points);
                        }
                    }
                }
                else if (bounds.Width != 0 && bounds.Height != 0)
                {
                    Image drawArrowImage = null;
                    //for auto standard sb
                    if (drawBelowAboveArea)
                    {
                        drawArrowImage = disabledArrow;
                    }
                    else if (buttonPressed)
                    {
                        if (Control.MouseButtons == MouseButtons.Left)
                        {
                            drawArrowImage = pressedArrow;
                        }
                        else
                        {
                            drawArrowImage = hotArrow;
                        }
                    }
                    else
                    {
                        drawArrowImage = normalArrow;
                    }
                    int left = bounds.X;
                    int top = bounds.Y;
                    // Each axis is centered only when the button is larger than the image;
                    // otherwise the image starts at the button's corner.
                    if (bounds.Width > drawArrowImage.Width)
                    {
                        left += (bounds.Width - drawArrowImage.Width) / 2;
                    }
                    if (bounds.Height > drawArrowImage.Height)
                    {
                        top += (bounds.Height - drawArrowImage.Height) / 2;
                    }
                    graphics.DrawImage(drawArrowImage, left, top);
                }
            }
        }

        // ********************************************************
        private ThemeBrush2 TransformImage(ThemeBrush2 brush)
        {
            // Only gradient brushes change: 90 is subtracted from their Factor and the same brush
            // object is returned. Other brushes, and null, pass through unchanged.
            ThemeGradientBase gradientBrush = brush as ThemeGradientBase;
            if (gradientBrush != null)
            {
                gradientBrush.Factor -= 90f;
            }
            return brush;
        }
        //Composite Color
        private Image TransformImage(Image image, Color color)
        {
            // A null glyph gives a null image, which DrawArrow reads as no glyph for that state.
            if (image == null) { return null; }
            return ChangeColor(GetImagePixels(image, image.Width, image.Height, false), color, image.Size);
        }
        private static int[] GetImagePixels(Image originalImage, int width, int height, bool flipFirst)
        {
            // Reads width × height pixels as ARGB ints.
            int numPixels = width * height;
            int[] img = new int[numPixels];

            // Drawing into a fresh 32-bit ARGB bitmap gives a known pixel layout whatever the
            // source format is.
            Bitmap bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.DrawImage(originalImage, 0, 0, width, height);
            }
            // flipFirst mirrors horizontally before reading. The single call here passes false.
            if (flipFirst)
                bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
            var bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Marshal.Copy(bmpData.Scan0, img, 0, numPixels);
            bmp.UnlockBits(bmpData);
            bmp.Dispose();
            // Inverting and shifting left by eight puts the inverted red channel in the alpha
            // byte. Example: opaque black 0xFF000000 becomes 0xFFFFFF00, so alpha 255; white
            // becomes 0, fully transparent.
            for (int i = 0; i < numPixels; i++)
                img[i] = ~img[i] << 8;
            return img;
        }
        private static Image ChangeColor(int[] data, Color dmColor, Size size)
        {
            // Only the color's RGB is kept and combined with each pixel's mask alpha.
            int overlayColorArgb = dmColor.ToArgb() & 0x00FFFFFF;
            int imageSize = size.Width * size.Height;
            // Example: mask alpha 0xFF with red 0x00FF0000 gives 0xFFFF0000, opaque red; alpha 0
            // stays transparent in any color.
            for (int i = 0; i < imageSize; i++)
                data[i] = (data[i] & unchecked((int)0xff000000)) | overlayColorArgb;
            // The result is a new bitmap owned by the caller.
            Bitmap bmp1 = new System.Drawing.Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var bInfo1 = bmp1.LockBits(new System.Drawing.Rectangle(0, 0, size.Width, size.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Marshal.Copy(data, 0, bInfo1.Scan0, imageSize);
            bmp1.UnlockBits(bInfo1);
            return bmp1;
        }
        
        // ********************************************************
        // Helper functions
        private void ProcessMouseHover(Point point)
        {
            // Tracks whether any painted hot state changed, so a redraw is requested only then.
            bool changed = false;

            bool verticalUpArrowHot = ContainPoint(_verticalUpArrowBounds, point);
            bool verticalDownArrowHot = ContainPoint(_verticalDownArrowBounds, point);
            bool horizontalLeftArrowHot = ContainPoint(_horizontalLeftArrowBounds, point);
            bool horizontalRightArrowHot = ContainPoint(_horizontalRightArrowBounds, point);
            // Thumb hover uses the padded thumb rectangle, matching what is painted.
            bool verticalThumbHot = ContainPoint(_verticalThumbFixedArea, point);
            bool horizontalThumbHot = ContainPoint(_horizontalThumbFixedArea, point);

            if (_verticalUpArrowHot != verticalUpArrowHot)
            {
                _verticalUpArrowHot = verticalUpArrowHot;
                changed = true;
            }
            if (_verticalDownArrowHot != verticalDownArrowHot)
            {
                _verticalDownArrowHot = verticalDownArrowHot;
                changed = true;
            }
            if (_horizontalLeftArrowHot != horizontalLeftArrowHot)
            {
                _horizontalLeftArrowHot = horizontalLeftArrowHot;
                changed = true;
            }
            if (_horizontalRightArrowHot != horizontalRightArrowHot)
            {
                _horizontalRightArrowHot = horizontalRightArrowHot;
                changed = true;
            }
            if (_verticalThumbHot != verticalThumbHot)
            {
                _verticalThumbHot = verticalThumbHot;
                changed = true;
            }
            if (_horizontalThumbHot != horizontalThumbHot)
            {
                _horizontalThumbHot = horizontalThumbHot;
                changed = true;
            }
            // The page areas lie between an arrow and the thumb. Their flags decide whether a
            // press pages, but they are not painted, so they never set changed.
            _verticalAboveArrowHot = ContainPoint(new Rectangle(_verticalScrollBarsArea.Left, _verticalUpArrowBounds.Bottom,
                _verticalScrollBarsArea.Width, _verticalThumbFixedArea.Top - _verticalUpArrowBounds.Bottom), point);
            _verticalBelowArrowHot = ContainPoint(new Rectangle(_verticalScrollBarsArea.Left, _verticalThumbFixedArea.Bottom, 
                _verticalScrollBarsArea.Width, _verticalDownArrowBounds.Top - _verticalThumbFixedArea.Bottom), point);
            _horizontalLeftAreaHot = ContainPoint(new Rectangle(_horizontalLeftArrowBounds.Right, _horizontalScrollBarsArea.Top,
                _horizontalThumbFixedArea.Left - _horizontalLeftArrowBounds.Right, _horizontalScrollBarsArea.Height), point);
            _horizontalRightAreaHot = ContainPoint(new Rectangle(_horizontalThumbFixedArea.Right, _horizontalScrollBarsArea.Top,
                _horizontalRightArrowBounds.Left - _horizontalThumbFixedArea.Right, _horizontalScrollBarsArea.Height), point);
            // Redraw triggers a frame change, so it is held back until a visible state actually
            // flips.
            if (changed)
            {
                Redraw();
            }
        }
        private Point GetClientPoint()
        {
            // Uses the current cursor position rather than the message's own coordinates.
            return _control.PointToClient(Control.MousePosition);
        }
        /// <summary>
        /// Clears every hot, drag and press flag when the mouse leaves the frame, and redraws if
        /// any was set.
        /// </summary>
        private void ResetMouseHotState()
        {
            //If the mouse is pressed, it will still be processed by the Mouse Down event
            if (!_control.Capture)
            {
                bool changed = false;
                if (_verticalUpArrowHot)
                {
                    _verticalUpArrowHot = false;
                    changed = true;
                }
                if (_verticalDownArrowHot)
                {
                    _verticalDownArrowHot = false;
                    changed = true;
                }
                if (_horizontalLeftArrowHot)
                {
                    _horizontalLeftArrowHot = false;
                    changed = true;
                }
                if (_horizontalRightArrowHot)
                {
                    _horizontalRightArrowHot = false;
                    changed = true;
                }
                if (_verticalThumbHot)
                {
                    _verticalThumbHot = false;
                    changed = true;
                }
                if (_horizontalThumbHot)
                {
                    _horizontalThumbHot = false;
                    changed = true;
                }
                // Clearing the press flags here also lets the hold timer stop on its next tick.
                if (_verticalTrackDrag)
                {
                    _verticalTrackDrag = false;
                    changed = true;
                }
                if (_horizontalTrackDrag)
                {
                    _horizontalTrackDrag = false;
                    changed = true;
                }
                if (_firstVerticalUpArrowPressed)
                {
                    _firstVerticalUpArrowPressed = false;
                    changed = true; 
                }
                if (_firstVerticalDownArrowPressed)
                {
                    _firstVerticalDownArrowPressed = false;
                    changed = true;
                }
                if (_firstHorizontalLeftArrowPressed)
                {
                    _firstHorizontalLeftArrowPressed = false;
                    changed = true;
                }
                if (_firstHorizontalRightArrowPressed)
                {
                    _firstHorizontalRightArrowPressed = false;
                    changed = true;
                }
                if (_firstAboveVerticalPressed)
                {
                    _firstAboveVerticalPressed = false;
                    changed = true;
                }
                if (_firstBelowVerticalPressed)
                {
                    _firstBelowVerticalPressed = false;
                    changed = true;
                }
                if (_firstLeftHorizontalPressed)
                {
                    _firstLeftHorizontalPressed = false;
                    changed = true;
                }
                if (_firstRightHorizontalPressed)
                {
                    _firstRightHorizontalPressed = false;
                    changed = true;
                }

                if (changed)
                {
                    Redraw();
                }
            }
        }

        private void ResetMouseDownState()
        {
            // Ending a thumb drag sends THUMBPOSITION and then ENDSCROLL so the control can commit
            // the final position.
            if (_verticalTrackDrag)
            {
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.THUMBPOSITION, 0);
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmVScroll, (int)NativeMethods.ScrollBarCommand.ENDSCROLL, 0);
            }
            else if (_horizontalTrackDrag)
            {
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.THUMBPOSITION, 0);
                NativeMethods.SendMessage(_control.Handle, NativeMethods.WmHScroll, (int)NativeMethods.ScrollBarCommand.ENDSCROLL, 0);
            }
            bool needRedraw = false;
            if (_verticalTrackDrag)
            {
                _verticalTrackDrag = false;
                needRedraw = true;
            }
            if (_horizontalTrackDrag)
            {
                _horizontalTrackDrag = false;
                needRedraw = true;
            }

            if (_firstVerticalUpArrowPressed)
            {
                _firstVerticalUpArrowPressed = false;
                needRedraw = true;
            }
            if (_firstVerticalDownArrowPressed)
            {
                _firstVerticalDownArrowPressed = false;
                needRedraw = true;
            }
            if (_firstHorizontalLeftArrowPressed)
            {
                _firstHorizontalLeftArrowPressed = false;
                needRedraw = true;
            }
            if (_firstHorizontalRightArrowPressed)
            {
                _firstHorizontalRightArrowPressed = false;
                needRedraw = true;
            }
            if (_firstAboveVerticalPressed)
            {
                _firstAboveVerticalPressed = false;
                needRedraw = true;
            }
            if (_firstBelowVerticalPressed)
            {
                _firstBelowVerticalPressed = false;
                needRedraw = true;
            }
            if (_firstLeftHorizontalPressed)
            {
                _firstLeftHorizontalPressed = false;
                needRedraw = true;
            }
            if (_firstRightHorizontalPressed)
            {
                _firstRightHorizontalPressed = false;
                needRedraw = true;
            }

            // Also redraws when something is still hot, so a hovered button switches from pressed
            // to hot styling after release.
            if (needRedraw || _verticalUpArrowHot || _verticalDownArrowHot || _horizontalLeftArrowHot || _horizontalRightArrowHot || _verticalThumbHot || _horizontalThumbHot)
            {
                Redraw();
            }
        }

        /// <summary>
        /// Bar rectangles are in frame-relative coordinates. In right-to-left layout the client
        /// area starts after the vertical bar, so its reserved width is added to the client point
        /// before testing.
        /// </summary>
        private bool ContainPoint(Rectangle rect, Point point)
        {
            if (_control.RightToLeft == RightToLeft.Yes)
                point.X += _verticalSBExtraNcWidth;
            return rect.Contains(point);
        }

        private void RefreshTheming()
        {
            // Frame updates happen only while themed bars are in use.
            UpdateWindowFrame(_use);
        }

        private void UpdateWindowFrame(bool update)
        {
            // SetWindowPos with the frame-changed mask makes Windows send WM_NCCALCSIZE and
            // repaint the frame without moving or resizing the window.
            if (update && _control != null && _control.IsHandleCreated)
            {
                NativeMethods.SetWindowPos(_control.Handle, IntPtr.Zero, 0, 0, 0, 0, NativeMethods.SWP_SCROLLBARSTYLEMASK);
            }
        }

        private void Redraw()
        {
            // Uses the same frame-change call as UpdateWindowFrame, so repaints also run a full
            // layout pass; it is skipped when Use is off or there is no handle.
            if (_use && _control != null && _control.IsHandleCreated)
            {
                NativeMethods.SetWindowPos(_control.Handle, IntPtr.Zero, 0, 0, 0, 0, NativeMethods.SWP_SCROLLBARSTYLEMASK);
            }
        }

        /// <summary>
        /// Guards the ratio math against division by zero or ranges that are not positive.
        /// </summary>
        private static bool HasValue(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// Win32 declarations and constants used for scroll-range changes, style queries, scroll
        /// messages, mouse tracking and frame updates.
        /// </summary>
        internal class NativeMethods
        {
            //Border styles
            internal const int StyleBorder = 0x00800000;
            /// <summary>
            /// Extended-style bits checked by CalculateNcMargins for extra edge thickness.
            /// </summary>
            internal const int ExStaticEdge = 0x00020000;
            internal const int ExClientEdge = 0x00000200;

            //Scrollbar messages
            internal const int WmHScroll = 0x0114;
            /// <summary>
            /// Scroll messages sent to the control with a ScrollBarCommand in wParam and 0 in
            /// lParam.
            /// </summary>
            internal const int WmVScroll = 0x0115;

            /// <summary>
            /// Sets a native scroll bar's range; redraw is passed as false, and the frame change
            /// that follows repaints.
            /// </summary>
            [DllImport("user32.dll")]
            internal static extern int SetScrollInfo(IntPtr hwnd, int fnBar, [In] ref SCROLLINFO scrollInfo, bool redraw);

            [DllImport("user32.dll")]
            internal static extern int GetWindowLong(IntPtr hWnd, WindowLongIndex nIndex);

            [DllImport("user32.dll")]
            internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnclip, DeviceContextFlags flags);

            [DllImport("user32.dll")]
            internal static extern IntPtr GetWindowDC(IntPtr hwnd);

            [DllImport("user32")]
            internal static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
            /// <summary>
            /// Called with zero position and size, and with the flags in SWP_SCROLLBARSTYLEMASK.
            /// </summary>
            [DllImport("user32")]
            internal static extern int SetWindowPos(IntPtr hwnd, IntPtr hwndAfter, int x, int y, int cx, int cy, uint uFlags);

            /// <summary>
            /// Synchronous, so the control handles each scroll command before the call returns.
            /// </summary>
            [DllImport("user32.dll")]
            internal static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

            [DllImport("user32.dll")]
            internal static extern int TrackMouseEvent(ref TRACKMOUSEEVENTS tme);

            #region -----Struct------
            /// <summary>
            /// Sequential int layout matching the Win32 RECT, so Marshal can copy it to and from
            /// message parameters.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct NativeRect
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
                public NativeRect(int left, int top, int right, int bottom)
                {
                    this.Left = left;
                    this.Top = top;
                    this.Right = right;
                    this.Bottom = bottom;
                }
                /// <summary>
                /// Converts right and bottom from the rectangle's edges.
                /// </summary>
                public NativeRect(System.Drawing.Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
                public int X
                {
                    get { return this.Left; }
                    // Setting X or Y moves the rectangle and keeps its size. Example: Left 10,
                    // Right 50, X = 20 gives Right 60.
                    set { this.Right -= (Left - value); this.Left = value; }
                }
                public int Y
                {
                    get { return this.Top; }
                    set { this.Bottom -= (Top - value); this.Top = value; }
                }
                public int Height
                {
                    get { return this.Bottom - Top; }
                    set { this.Bottom = value + this.Top; }
                }
                public int Width
                {
                    get { return this.Right - Left; }
                    set { this.Right = value + this.Left; }
                }
                public System.Drawing.Point Location
                {
                    get { return new System.Drawing.Point(Left, Top); }
                    set { this.X = value.X; this.Y = value.Y; }
                }
                public System.Drawing.Size Size
                {
                    get { return new System.Drawing.Size(this.Width, this.Height); }
                    set { this.Width = value.Width; this.Height = value.Height; }
                }
                /// <summary>
                /// Implicit conversions let bar rectangles and native rectangles be used
                /// interchangeably.
                /// </summary>
                public static implicit operator System.Drawing.Rectangle(NativeRect r)
                {
                    return new System.Drawing.Rectangle(r.Left, r.Top, r.Width, r.Height);
                }
                public static implicit operator NativeRect(System.Drawing.Rectangle r)
                {
                    return new NativeRect(r);
                }
                /// <summary>
                /// Compares all four edges through Equals.
                /// </summary>
                public static bool operator ==(NativeRect r1, NativeRect r2)
                {
                    return r1.Equals(r2);
                }
                public static bool operator !=(NativeRect r1, NativeRect r2)
                {
                    return !r1.Equals(r2);
                }
                public bool Equals(NativeRect r)
                {
                    return r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
                }
                public override bool Equals(object obj)
                {
                    if (obj is NativeRect)
                        return Equals((NativeRect)obj);
                    else if (obj is System.Drawing.Rectangle)
                        return Equals(new NativeRect((System.Drawing.Rectangle)obj));
                    return false;
                }
                /// <summary>
                /// Hashes through the Rectangle form so equal edges give equal hashes.
                /// </summary>
                public override int GetHashCode()
                {
                    return ((System.Drawing.Rectangle)this).GetHashCode();
                }
                public override string ToString()
                {
                    return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{{Left={0},Top={1},Right={2},Bottom={3}}}", Left, Top, Right, Bottom);
                }
            }
            /// <summary>
            /// Argument for TrackMouseEvent. cbSize must hold the struct size, which the
            /// constructor and TrackMouseMove both fill in.
            /// </summary>
            internal struct TRACKMOUSEEVENTS
            {
                internal int cbSize;
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
                internal TrackMouseEventFlags dwFlags;
                internal IntPtr hwndTrack;
                internal int dwHoverTime;
                internal TRACKMOUSEEVENTS(TrackMouseEventFlags dwFlags, IntPtr hwnd, int dwHoverTime)
                {
                    this.cbSize = Marshal.SizeOf(typeof(TRACKMOUSEEVENTS));
                    this.dwFlags = dwFlags;
                    this.hwndTrack = hwnd;
                    this.dwHoverTime = dwHoverTime;
                }
            }
            /// <summary>
            /// Matches the Win32 SCROLLINFO layout. Only the range fields and mask are set here.
            /// </summary>
            [Serializable]
            internal struct SCROLLINFO
            {
                public uint cbSize;
                public uint fMask;
                public int nMin;
                public int nMax;
                public uint nPage;
                public int nPos;
                public int nTrackPos;
            }
            /// <summary>
            /// Selects the horizontal or vertical native bar in SetScrollInfo.
            /// </summary>
            internal enum ScrollBarType : uint
            {
                SB_HORZ = 0,
                SB_VERT = 1,
                SB_CTL = 2,
                SB_BOTH = 3
            }
            /// <summary>
            /// Mask bits for SetScrollInfo. Initialize uses RANGE, and adds DISABLENOSCROLL for
            /// forced bars.
            /// </summary>
            internal enum ScrollInfoMask : uint
            {
                SIF_RANGE = 0x1,
                SIF_PAGE = 0x2,
                SIF_POS = 0x4,
                SIF_DISABLENOSCROLL = 0x8,
                SIF_TRACKPOS = 0x10,
                SIF_ALL = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS,
            }
            /// <summary>
            /// Layout of the structure lParam points to when WM_NCCALCSIZE has a non-zero wParam;
            /// rgrc[0] is the proposed client rectangle.
            /// </summary>
            internal struct NcCalcSizeParams
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
                public NativeRect[] rgrc;
                public WindowPos lppos;
            }
            /// <summary>
            /// Indexes passed to GetWindowLong; STYLE and EXSTYLE are the ones read here.
            /// </summary>
            internal enum WindowLongIndex
            {
                EXSTYLE = -20,
                HINSTANCE = -6,
                HWNDPARENT = -8,
                ID = -12,
                STYLE = -16,
                USERDATA = -21,
                WNDPROC = -4,
                OK = 8,
                ERROR = 0,
                UNKNOWN = 4,
            }
            internal struct WindowPos
            {
                public IntPtr hwnd;
                public IntPtr hwndInsertAfter;
                public int x;
                public int y;
                public int cx;
                public int cy;
                public uint flags;
            }
            /// <summary>
            /// Values returned from NcHitTest; only VSCROLL and HSCROLL are used.
            /// </summary>
            internal enum HitTestCode : int
            {
                BORDER = 18,
                BOTTOM = 15,
                BOTTOMLEFT = 16,
                BOTTOMRIGHT = 17,
                CAPTION = 2,
                CLIENT = 1,
                CLOSE = 20,
                ERROR = -2,
                GROWBOX = 4,
                HELP = 21,
                HSCROLL = 6,
                LEFT = 10,
                MENU = 5,
                MAXBUTTON = 9,
                MINBUTTON = 8,
                NOWHERE = 0,
                REDUCE = 8,
                RIGHT = 11,
                SIZE = 4,
                SYSMENU = 3,
                TOP = 12,
                TOPLEFT = 13,
                TOPRIGHT = 14,
                TRANSPARENT = -1,
                VSCROLL = 7,
                ZOOM = 9
            }
            [Flags]
            internal enum DeviceContextFlags : uint
            {
                WINDOW = 0x00000001,
                CACHE = 0x00000002,
                NORESETATTRS = 0x00000004,
                CLIPCHILDREN = 0x00000008,
                CLIPSIBLINGS = 0x00000010,
                PARENTCLIP = 0x00000020,
                EXCLUDERGN = 0x00000040,
                INTERSECTRGN = 0x00000080,
                EXCLUDEUPDATE = 0x00000100,
                INTERSECTUPDATE = 0x00000200,
                LOCKWINDOWUPDATE = 0x00000400,
                VALIDATE = 0x00200000
            }
            /// <summary>
            /// Scroll commands for wParam. Vertical and horizontal names share values, so LINEUP
            /// equals LINELEFT and TOP equals LEFT.
            /// </summary>
            internal enum ScrollBarCommand : int
            {
                LINEUP = 0,
                LINELEFT = 0,
                LINEDOWN = 1,
                LINERIGHT = 1,
                PAGEUP = 2,
                PAGELEFT = 2,
                PAGEDOWN = 3,
                PAGERIGHT = 3,
                THUMBPOSITION = 4,
                THUMBTRACK = 5,
                TOP = 6,
                LEFT = 6,
                BOTTOM = 7,
                RIGHT = 7,
                ENDSCROLL = 8
            }
            /// <summary>
            /// DRAWFRAME and FRAMECHANGED are the same bit.
            /// </summary>
            internal enum SetWindowPosFlags : uint
            {
                DRAWFRAME = 0x0020,
                FRAMECHANGED = 0x0020,
                HIDEWINDOW = 0x0080,
                NOACTIVATE = 0x0010,
                NOCOPYBITS = 0x0100,
                NOMOVE = 0x0002,
                NOOWNERZORDER = 0x0200,
                NOREDRAW = 0x0008,
                NOREPOSITION = 0x0200,
                NOSENDCHANGING = 0x0400,
                NOSIZE = 0x0001,
                NOZORDER = 0x0004,
                SHOWWINDOW = 0x0040
            }
            /// <summary>
            /// Flags for TrackMouseEvent. This class requests LEAVE with NONCLIENT.
            /// </summary>
            [Flags]
            internal enum TrackMouseEventFlags : uint
            {
                CANCEL = 0x80000000,
                HOVER = 0x00000001,
                LEAVE = 0x00000002,
                NONCLIENT = 0x00000010,
                QUERY = 0x40000000
            }
            #endregion

            #region -----Constant------
            /// <summary>
            /// Combines no-size, no-move, no-z-order, no-owner-z-order and no-activate with
            /// FRAMECHANGED, so SetWindowPos only recalculates and repaints the frame.
            /// </summary>
            internal const uint SWP_SCROLLBARSTYLEMASK = (uint)(SetWindowPosFlags.NOSIZE | SetWindowPosFlags.NOMOVE | SetWindowPosFlags.NOZORDER | SetWindowPosFlags.NOOWNERZORDER | SetWindowPosFlags.NOACTIVATE | SetWindowPosFlags.FRAMECHANGED);
            #endregion
        }
    }
}
