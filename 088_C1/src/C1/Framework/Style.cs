/*
 * Holds the visual settings of a drawn element: font, brushes, margins, border and padding
 * thicknesses, alignment, text options, background via a brush provider, and optional Hot,
 * Pressed, HotPressed and Disabled sub-styles. Many text options live as bits in one
 * TextFormatFlags field that several properties read and write, and CreateStringFormat turns those
 * bits into a GDI+ StringFormat. Most setters that change a value call OnPropertyChanged, which
 * throws on a locked style and otherwise raises StyleChanged. RightToLeft keeps mirrored thickness
 * copies and flips horizontal alignment bits. Copy and Merge walk public properties by reflection,
 * and Clone deep-copies the background, edges and sub-styles of owner-less styles.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
	/// <summary>
	/// Class that represents a style.
	/// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class Style
	{
		//------------------------------------------------------------------------------------------
		#region ** static and constants
		public const int SHADOW_SIZE = 4;
		/// <summary>
		/// Shared instance returned by DefaultStyle; it is built once by the static constructor and
		/// left locked, so callers must Clone it before changing anything.
		/// </summary>
		static Style _default;
		/// <summary>
		/// Font and ForeBrush are assigned before Locked is set, because both setters go through
		/// OnPropertyChanged and would throw if the style were already locked.
		/// </summary>
		static Style()
		{
			_default = new Style();
			_default.Font = SystemFonts.MessageBoxFont;
			_default.ForeBrush = SystemBrushes.WindowText;
            _default.Locked = true;
		}
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** fields
		string _name;
        /// <summary>
        /// When true, OnPropertyChanged throws, so any setter that would change a value fails;
        /// setters that skip OnPropertyChanged (Locked, Name, RightToLeft, EnforceRtl, Flags) still
        /// work.
        /// </summary>
        bool _locked;
        /// <summary>
        /// _brFore is the text brush; the ForeBrush setter also stores its color in _foreColor,
        /// taking the brush color for a SolidBrush and black for any other brush.
        /// </summary>
        Brush _brFore, _brBorder;
        Color _foreColor;
        /// <summary>
        /// Each pair holds the value as set plus a copy with left and right swapped when _rtl is
        /// true (equal to it otherwise); the setters and RightToLeft keep both halves in step.
        /// </summary>
        Thickness _margins, _marginsRtl;
        Thickness _border, _borderRtl;
        Thickness _padding, _paddingRtl;
        Font _font;
        /// <summary>
        /// Descent in pixels-like units derived from the font metrics in the Font setter; 0 when no
        /// font is set.
        /// </summary>
        int _fontDescent;
        bool _wordWrap;
        StringTrimming _trimming;
        /// <summary>
        /// Kept as set, and also translated into Right, HorizontalCenter, Bottom and VerticalCenter
        /// bits of _tfFlags.
        /// </summary>
        Alignment _alignH, _alignV;
        ImageAlignment _alignImg;
        ImageScaling _scaleImg;
        string _format;
        Image _imgBack;
        ImageAlignment _alignImgBack;
        ImageScaling _scaleImgBack;
        Size _childSpacing;
        /// <summary>
        /// -1 is the "not set" value for width and height, matching their DefaultValue attributes.
        /// </summary>
        int _width = -1, _height = -1, _indent;
        bool _shadow;
        Cursor _cursor;        
        /// <summary>
        /// Text rendering bits; Clip, FontPadding and HotkeyPrefix are read straight from it, while
        /// the alignment, WordWrap, Trimming and RightToLeft setters rewrite parts of it.
        /// </summary>
        TextFormatFlags _tfFlags;        
        Corners _corners;
        BorderEdges _borderEdges;
        TextDirection _textDirection;
        StyleFlags _flags;
        bool _rtl;
        bool _enforceRtl;
        /// <summary>
        /// Set only through the constructor; a non-null owner makes Init skip the default setup and
        /// changes how Clone copies the style.
        /// </summary>
        object _owner;
        bool _allowFlipImgBack, _allowFlipImg;
        Thickness _paddingImgBack;
        bool _ellipse;
		bool _displayBlock;
		/// <summary>
		/// Background state; BackBrush, BackColor, BackColor2 and the gradient properties all
		/// delegate to this provider.
		/// </summary>
		BackgroundBrushProvider _brBack;
		/// <summary>
		/// Optional state styles; Locked, Clone, Dispose and HasShadow walk these four fields.
		/// </summary>
		Style _hot, _pressed, _hotPressed, _disabled;
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** ctors and IDispose
		public Style()
		{
			// Unnamed, owner-less style, which gets the full default setup in Init.
			Init(string.Empty, null);
		}
		public Style(string name)
		{
			Init(name, null);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Style(object owner)
		{
			// With an owner, Init leaves _brBack and _borderEdges null, so the background and edge
			// properties have no backing object until one is assigned.
			Init(string.Empty, owner);
		}
		private void Init(string name, object owner)
		{
			_name = name;
			_owner = owner;
			// Initial bits give Clip true (no NoClipping), FontPadding false (NoPadding set),
			// HotkeyPrefix None (NoPrefix set) and WordBreak set, which matches _wordWrap being
			// true.
			_tfFlags = TextFormatFlags.NoPadding | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.PreserveGraphicsClipping |
				TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
			_wordWrap = true;
			// Written to the field directly so owned styles also get TileStretch, even though they
			// skip the setter block below.
			_scaleImgBack = ImageScaling.TileStretch;
			_allowFlipImgBack = true;
			_format = string.Empty;
            // These go through the setters; _locked is still false here, so OnPropertyChanged does
            // not throw. Width, Height and Clip already hold these values, so their setters change
            // nothing.
            if (owner == null)
			{
				// set the default values of the properties with ctors
				BorderBrush = Brushes.Black;
                BackImageScaling = ImageScaling.TileStretch;
				Width = Height = -1;
				Clip = true;

				Border = Padding = Thickness.Empty;
				Margins = Thickness.Empty;
				Corners = Corners.Empty;
				// The edges object is given this style as its owner; it and the background
				// provider exist only for owner-less styles.
				_borderEdges = new BorderEdges(this);
                _brBack = new BackgroundBrushProvider();
			}
		}
		#endregion
		
		//------------------------------------------------------------------------------------------
		#region ** object model
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[Browsable(false)]
		[DefaultValue(false)]
		public bool Locked
		{
			get { return _locked; }
			// Locking does not call OnPropertyChanged, so a locked style can still be unlocked;
			// each sub-style's own setter then passes the value on to its sub-styles in turn.
			set
			{
				_locked = value;
				if (Hot != null)
					Hot.Locked = value;
				if (Pressed != null)
					Pressed.Locked = value;
				if (Disabled != null)
					Disabled.Locked = value;
				if(HotPressed != null)
					HotPressed.Locked = value;
			}
		}
		[
        Category("Text"),
        Description("Gets or sets the font used to paint text."),
        DefaultValue(null)
		]
		public Font Font
		{
			get { return _font; }
			// Reference comparison: assigning the same Font instance is a no-op and raises no
			// event.
			set
			{
				if (_font != value)
				{
					_font = value;
					// Reset first so a null font leaves the descent at 0.
					_fontDescent = 0;
					if (value != null)
					{
						FontStyle style = value.Style;
						FontFamily fnt = value.FontFamily;
						// lineSpacing, cellDescent and emHeight are in font design units; only
						// their ratios are used, so the result scales with value.Size.
						int lineSpacing = fnt.GetLineSpacing(style);
						int cellDescent = fnt.GetCellDescent(style);
						int emHeight = fnt.GetEmHeight(style);
						float descentRatio = (float)cellDescent / (float)emHeight;
						// Line height from the rounded size-to-spacing ratio, then the descent
						// share of it, rounded half up. With Size 9, lineSpacing 2355, cellDescent
						// 434 and emHeight 2048: 9*2355/1614 is about 13.13, rounding to 13;
						// 434/2048 is about 0.212; 13*0.212+0.5 is about 3.26, truncated to 3.
						_fontDescent = (int)(Math.Round(value.Size * lineSpacing / (emHeight - cellDescent)) * descentRatio + .5f); 
					}
					OnPropertyChanged();
				}
			}
		}
        [Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public int FontDescent
		{
			get { return _fontDescent; }
		}
        [
        Category("Background"),
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Brush BackBrush
		{
            // Hidden from designer serialization, so Copy and Merge skip this property; the
            // background travels through BackColor and the gradient properties instead.
            get { return _brBack.Brush; }
			set
			{
                if (value != _brBack.Brush)
				{
                    _brBack.Brush = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Background"),
        Description("Gets or sets the background image for the element."),
        DefaultValue(null)
		]
		public Image BackImage
		{
			get { return _imgBack; }
			set
			{
				if (_imgBack != value)
				{
					_imgBack = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Background"),
        Description("Gets or sets the alignment used to render the background image."),
        DefaultValue(ImageAlignment.LeftTop)
		]
        public ImageAlignment BackImageAlignment
		{
			get { return _alignImgBack; }
			set
			{
				if (_alignImgBack != value)
				{
					_alignImgBack = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Background"),
        Description("Gets or sets the scaling used to render the background image."),
        DefaultValue(ImageScaling.TileStretch)
        ]
        public ImageScaling BackImageScaling
		{
			get { return _scaleImgBack; }
			set
			{
				if (_scaleImgBack != value)
				{
					_scaleImgBack = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Brush ForeBrush
		{
			get { return _brFore; }
			set
			{
				if (_brFore != value)
				{
                    // Cached before the brush is stored; a null or non-solid brush records black.
                    _foreColor = value is SolidBrush ? ((SolidBrush)value).Color : Color.Black;
					_brFore = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Background"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Brush BorderBrush
		{
			get { return _brBorder; }
			set
			{
				if (_brBorder != value)
				{
					_brBorder = value;
					OnPropertyChanged();
				}
			}
		}
		//--------------------------------------------------------------------------------------
		[
        Category("Layout"),
        Description("Gets or sets the thickness of the padding between the element edges and its content."),
        DefaultValue(typeof(Thickness), "0")
		]
        public Thickness Padding
        {
            get { return _padding; }
            set
            {
                if (_padding != value)
                {
                    _padding = value;
                    // The mirrored copy is refreshed here so PaddingRtl never lags behind a new
                    // value; Border and Margins follow the same pattern.
                    _paddingRtl = _rtl ? value.SwapLeftRight() : value;
                    OnPropertyChanged();
                }
            }
        }
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Thickness PaddingRtl
        {
            get { return _paddingRtl; }
        }
        [
        Category("Border"),
        Description("Gets or sets the thickness of the border around the element."),
        DefaultValue(typeof(Thickness), "0")
        ]
        public Thickness Border
        {
            get { return _border; }
            set
            {
                if (_border != value)
                {
                    _border = value;
                    _borderRtl = _rtl ? value.SwapLeftRight() : value;
                    OnPropertyChanged();
                }
            }
        }
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Thickness BorderRtl
        {
            get { return _borderRtl; }
        }
        [
        Category("Border"),
        Description("Gets or sets the border color."),
        DefaultValue(typeof(Color), "Black")
		]
		public Color BorderColor
		{
			// Reads Transparent for a null or non-solid brush. Each set creates a new SolidBrush
			// (or null for Transparent), so the BorderBrush setter sees a new reference and raises
			// StyleChanged even when the color is the same.
			get { return ColorFromBrush(BorderBrush); }
			set { BorderBrush = BrushFromColor(value); }
		}
		//--------------------------------------------------------------------------------------
		[
        Category("Border"),
        Description("Gets or sets the border color."),
        DefaultValue(typeof(BorderEdges), "(Empty)"),
        TypeConverter(typeof(BorderEdgesConverter))
		]
		public BorderEdges BorderEdges
		{
			get { return _borderEdges; }
			set
			{
				// Assigning null stores it without an owner update or change event; a non-null
				// value is re-owned by this style before notifying.
				_borderEdges = value;
				if (_borderEdges != null)
				{
					_borderEdges.Owner = this;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Border"),
        Description("Gets or sets the radii of the element corners."),
        DefaultValue(typeof(Corners), "0")
		]
		public Corners Corners
		{
			get { return _corners; }
			set
			{
				if (_corners != value)
				{
					_corners = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        Description("Gets or sets the thickness of the margins around the element."),
        DefaultValue(typeof(Thickness), "0")
		]
        public Thickness Margins
        {
            get { return _margins; }
            set
            {
                if (_margins != value)
                {
                    _margins = value;
                    _marginsRtl = _rtl ? value.SwapLeftRight() : value;
                    OnPropertyChanged();
                }
            }
        }
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Thickness MarginsRtl
        {
            get { return _marginsRtl; }
        }
		//--------------------------------------------------------------------------------------
        [
        Category("Text"),
        Description("Gets or sets whether text content should be clipped to the element area."),
        DefaultValue(true),
        Browsable(false)
		]
		public bool Clip
		{
			// Clipping is on unless the NoClipping bit is set; setting Clip to false adds that
			// bit.
			get { return (_tfFlags & TextFormatFlags.NoClipping) == 0; }
			set
			{
				if (Clip != value)
				{
					_tfFlags = value ? _tfFlags & ~TextFormatFlags.NoClipping : _tfFlags | TextFormatFlags.NoClipping;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets whether text bounding rectangle should include padding."),
        DefaultValue(false)
		]
		public bool FontPadding
		{
			// Reported as true only when NoPadding is absent; since Init sets NoPadding, a new
			// style reads false.
			get { return (_tfFlags & TextFormatFlags.NoPadding) == 0; }
			set
			{
				if (FontPadding != value)
				{
					_tfFlags = value ? _tfFlags & ~TextFormatFlags.NoPadding : _tfFlags | TextFormatFlags.NoPadding;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        Description("Gets or sets how elements should be aligned in the horizontal direction."),
        DefaultValue(Alignment.NotSet)
		]
		public Alignment HorizontalAlignment
		{
			get { return _alignH; }
			set
			{
				if (_alignH != value)
				{
					_alignH = value;
					// Under RTL the mapping is mirrored: Near sets the Right bit and Far clears
					// it. In both modes Spread is drawn like Center, and NotSet or any other value
					// clears both horizontal bits.
					if (_rtl)
					{
						switch (value)
						{
							case Alignment.Near:
								_tfFlags = (_tfFlags | TextFormatFlags.Right) & ~TextFormatFlags.HorizontalCenter;
								break;
							case Alignment.Center:
							case Alignment.Spread:
								_tfFlags = (_tfFlags | TextFormatFlags.HorizontalCenter) & ~TextFormatFlags.Right;
								break;
							default:
								_tfFlags = _tfFlags & ~TextFormatFlags.Right & ~TextFormatFlags.HorizontalCenter;
								break;
						}
					}
					else
					{
						switch (value)
						{
							case Alignment.Far:
								_tfFlags = (_tfFlags | TextFormatFlags.Right) & ~TextFormatFlags.HorizontalCenter;
								break;
							case Alignment.Center:
							case Alignment.Spread:
								_tfFlags = (_tfFlags | TextFormatFlags.HorizontalCenter) & ~TextFormatFlags.Right;
								break;
							default:
								_tfFlags = _tfFlags & ~TextFormatFlags.Right & ~TextFormatFlags.HorizontalCenter;
								break;
						}
					}
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        Description("Gets or sets how elements should be aligned in the vertical direction."),
        DefaultValue(Alignment.NotSet)
		]
		public Alignment VerticalAlignment
		{
			get { return _alignV; }
			set
			{
				if (_alignV != value)
				{
					_alignV = value;
					// Far maps to Bottom, Center and Spread to VerticalCenter, and anything else
					// clears both, which leaves text at the top.
					switch (value)
					{
						case Alignment.Far:
							_tfFlags = (_tfFlags | TextFormatFlags.Bottom) & ~TextFormatFlags.VerticalCenter;
							break;
						case Alignment.Center:
						case Alignment.Spread:
							_tfFlags = (_tfFlags | TextFormatFlags.VerticalCenter) & ~TextFormatFlags.Bottom;
							break;
						default:
							_tfFlags = _tfFlags & ~TextFormatFlags.Bottom & ~TextFormatFlags.VerticalCenter;
							break;
					}
					OnPropertyChanged();
				}
			}
		}

		//--------------------------------------------------------------------------------------
		[
        Category("Image"),
        Description("Gets or sets how images should be aligned within the element."),
        DefaultValue(ImageAlignment.LeftTop)
		]
		public ImageAlignment ImageAlignment
		{
			get { return _alignImg; }
			set
			{
				if (_alignImg != value)
				{
					_alignImg = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Image"),
        Description("Gets or sets how images should be scaled within the element."),
        DefaultValue(ImageScaling.Clip)
		]
		public ImageScaling ImageScaling
		{
			get { return _scaleImg; }
			set
			{
				if (_scaleImg != value)
				{
					_scaleImg = value;
					OnPropertyChanged();
				}
			}
		}
		//--------------------------------------------------------------------------------------
		[
        Category("Text"),
        Description("Gets or sets whether text should be allowed to wrap within the element."),
        DefaultValue(true)
		]
		public bool WordWrap
		{
			get { return _wordWrap; }
			set
			{
				if (_wordWrap != value)
				{
					_wordWrap = value;
					// Turning wrap off keeps WordBreak when Trimming is Word or Character, because
					// those trimming modes set WordBreak themselves.
					if (value)
						_tfFlags |= TextFormatFlags.WordBreak;
					else if (_trimming != StringTrimming.Word && _trimming != StringTrimming.Character)
						_tfFlags &= ~TextFormatFlags.WordBreak;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets how to trim characters that do not fit in the space available."),
        DefaultValue(StringTrimming.None)
		]
		public StringTrimming Trimming
		{
			get { return _trimming; }
			set
			{
				if (_trimming != value)
				{
					_trimming = value;
					// WordBreak is cleared first for unwrapped text, then the Character and Word
					// cases put it back. With WordWrap false and Trimming set to Word, the result
					// has both SingleLine and WordBreak set.
					if (!_wordWrap)
						_tfFlags &= ~TextFormatFlags.WordBreak;

					switch (value)
					{
						case StringTrimming.Character:
						case StringTrimming.Word:
							_tfFlags |= TextFormatFlags.SingleLine;
							_tfFlags |= TextFormatFlags.WordBreak;
							_tfFlags &= ~TextFormatFlags.PathEllipsis;
							_tfFlags &= ~TextFormatFlags.WordEllipsis;
							break;
						case StringTrimming.EllipsisPath:
							_tfFlags |= TextFormatFlags.SingleLine;
							_tfFlags |= TextFormatFlags.PathEllipsis;
							_tfFlags &= ~TextFormatFlags.WordEllipsis;
							break;
						// Both ellipsis modes map to the WordEllipsis bit here; the StringFormat
						// built later still receives the exact trimming value.
						case StringTrimming.EllipsisCharacter:
						case StringTrimming.EllipsisWord:
							_tfFlags |= TextFormatFlags.SingleLine;
							_tfFlags |= TextFormatFlags.WordEllipsis;
							_tfFlags &= ~TextFormatFlags.PathEllipsis;
							break;

						// None removes SingleLine and both ellipsis bits but leaves WordBreak as
						// WordWrap last set it.
						case StringTrimming.None:
							_tfFlags &= ~TextFormatFlags.SingleLine;
							_tfFlags &= ~TextFormatFlags.PathEllipsis;
							_tfFlags &= ~TextFormatFlags.WordEllipsis;
							break;
					}
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets the format string used to convert the element value into a string."),
        DefaultValue("")
		]
		public string Format
		{
			get { return _format; }
			set
			{
				// Null is stored as empty so FormatValue can test Format.Length without a null
				// check.
				if (value == null)
					value = string.Empty;
				if (_format != value)
				{
					_format = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets the indentation for the first text element."),
        DefaultValue(0),
        Browsable(false)
		]
		public int Indent
		{
			get { return _indent; }
			set
			{
				if (_indent != value)
				{
					_indent = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        Description("Gets or sets the amount of space between child elements."),
        DefaultValue(typeof(Size), "0,0"),
        Browsable(false)
		]
		public Size ChildSpacing
		{
			get { return _childSpacing; }
			set
			{
				if (_childSpacing != value)
				{
					_childSpacing = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        DefaultValue(-1),
        Browsable(false)
		]
		public int Width
		{
			get { return _width; }
			set
			{
				if (_width != value)
				{
					_width = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Layout"),
        DefaultValue(-1),
        Browsable(false)
		]
		public int Height
		{
			get { return _height; }
			set
			{
				if (_height != value)
				{
					_height = value;
					OnPropertyChanged();
				}
			}
		}
		//--------------------------------------------------------------------------------------
		[
        DefaultValue(null),
        Description("Gets or sets the cursor that should be displayed when the mouse is over elements with this style."),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Cursor Cursor
		{
			get { return _cursor; }
			set
			{
				if (_cursor != value)
				{
					_cursor = value;
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets how to display hot keys."),
        DefaultValue(System.Drawing.Text.HotkeyPrefix.None),
        Browsable(false)
		]
		public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
		{
			get
			{
				// NoPrefix wins when both prefix bits are set; with neither bit the prefix is
				// shown.
				if ((_tfFlags & TextFormatFlags.NoPrefix) != 0)
					return System.Drawing.Text.HotkeyPrefix.None;
				if ((_tfFlags & TextFormatFlags.HidePrefix) != 0)
					return System.Drawing.Text.HotkeyPrefix.Hide;
				return System.Drawing.Text.HotkeyPrefix.Show;
			}
			set
			{
				if (HotkeyPrefix != value)
				{
					// Each case sets exactly one prefix state, so the getter reads back the value
					// just assigned.
					switch (value)
					{
						case System.Drawing.Text.HotkeyPrefix.None:
							_tfFlags = (_tfFlags | TextFormatFlags.NoPrefix) & ~TextFormatFlags.HidePrefix;
							break;
						case System.Drawing.Text.HotkeyPrefix.Hide:
							_tfFlags = (_tfFlags | TextFormatFlags.HidePrefix) & ~TextFormatFlags.NoPrefix;
							break;
						case System.Drawing.Text.HotkeyPrefix.Show:
							_tfFlags = _tfFlags & ~TextFormatFlags.NoPrefix & ~TextFormatFlags.HidePrefix;
							break;
					}
					OnPropertyChanged();
				}
			}
		}
		[
        Category("Text"),
        Description("Gets or sets the direction in which text is rendered."),
        DefaultValue(TextDirection.Normal)
		]
		public TextDirection TextDirection
		{
			get { return _textDirection; }
			set
			{
				if (value != _textDirection)
				{
					_textDirection = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether text should be rendered from right to left, such as in Arabic or Hebrew.
		/// </summary>
		[
		Category("Text"),
		Description("Gets or sets whether text should be rendered from right to left, such as in Arabic or Hebrew."),
		DefaultValue(false),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public bool RightToLeft
		{
			get { return _rtl; }
			set
			{
				// No OnPropertyChanged here, so direction can change on a locked style and no
				// StyleChanged event is raised.
				if (value != _rtl)
				{
					_rtl = value;
					if (value)
					{
						_tfFlags |= TextFormatFlags.RightToLeft;
						// The stored values stay as set; only the mirrored copies are recomputed.
						_marginsRtl = _margins.SwapLeftRight();
						_borderRtl = _border.SwapLeftRight();
						_paddingRtl = _padding.SwapLeftRight();
					}
					else
					{
						_tfFlags &= ~TextFormatFlags.RightToLeft;
						_marginsRtl = _margins;
						_borderRtl = _border;
						_paddingRtl = _padding;
					}
					// Unless centered, the Right bit is toggled so that Near and Far keep their
					// meaning: an LTR Near style (no Right bit) gains Right, which is what the
					// HorizontalAlignment setter gives Near under RTL.
					if ((_tfFlags & TextFormatFlags.HorizontalCenter) == 0)
					{
						if ((_tfFlags & TextFormatFlags.Right) != 0)
							_tfFlags &= ~TextFormatFlags.Right;
						else
							_tfFlags |= TextFormatFlags.Right;
					}
				}
			}
		}
		[
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public bool EnforceRtl
		{
			get { return _enforceRtl; }
			// Only stored; nothing in this class reads it.
			set { _enforceRtl = value; }
		}
		//--------------------------------------------------------------------------------------
		[
		Browsable(false),
		DefaultValue(null)
		]
		public Style Hot
		{
			// Assigning a sub-style does not lock or clone it; Locked reaches it only the next
			// time Locked is set on this style.
			get { return _hot; }
			set
			{
				if (_hot != value)
				{
					_hot = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Browsable(false),
		DefaultValue(null)
		]
		public Style Pressed
		{
			get { return _pressed; }
			set
			{
				if (_pressed != value)
				{
					_pressed = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Browsable(false),
		DefaultValue(null)
		]
		public Style HotPressed
		{
			get { return _hotPressed; }
			set
			{
				if (_hotPressed != value)
				{
					_hotPressed = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Browsable(false),
		DefaultValue(null)
		]
		public bool DisplayBlock
		{
			get { return _displayBlock; }
			set
			{
				if (_displayBlock != value) {
					_displayBlock = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Browsable(false),
		DefaultValue(null)
		]
		public Style Disabled
		{
			get { return _disabled; }
			set
			{
				if (_disabled != value)
				{
					_disabled = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Description("Gets or sets whether the style includes a shadow."),
		DefaultValue(false),
		Browsable(false)
		]
		public bool Shadow
		{
			get { return _shadow; }
			set
			{
				if (_shadow != value)
				{
					_shadow = value;
					OnPropertyChanged();
				}
			}
		}
		//--------------------------------------------------------------------------------------
		[Browsable(false)]
		public static Style DefaultStyle
		{
			// Shared and locked; setting any property on it throws until a Clone is taken.
			get { return _default; }
		}
		[
		Category("Text"),
		Description("Gets or sets the text color."),
		DefaultValue(typeof(Color), "Transparent")
		]
		public Color ForeColor
		{
            // Uses the same solid-brush conversion as BorderColor, so a non-solid ForeBrush reads
            // as Transparent and setting Transparent stores a null brush.
            get { return ColorFromBrush(ForeBrush); }
            set { ForeBrush = BrushFromColor(value); }
		}
		[
		Category("Background"),
		Description("Gets or sets the background color."),
		DefaultValue(typeof(Color), "Transparent")
		]
		public Color BackColor
		{
            // Delegates to the background provider, which exists only for owner-less styles.
            get { return _brBack.BackColor; }
			set
			{
                if (_brBack.BackColor != value)
				{
                    _brBack.BackColor = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets the type of gradient used to paint the background."),
		DefaultValue(GradientMode.None)
		]
		public GradientMode GradientMode
		{
            get { return _brBack.GradientMode; }
			set
			{
                if (_brBack.GradientMode != value)
				{
                    _brBack.GradientMode = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets the Blend object used to paint the background gradient."),
		DefaultValue(null),
		TypeConverter(typeof(BlendConverter))
		]
		public Blend GradientBlend
		{
            get { return _brBack.Blend; }
			set
			{
                if (_brBack.Blend != value)
				{
                    _brBack.Blend = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets a ColorBlend that defines a multicolor gradient."),
		DefaultValue(null),
		TypeConverter(typeof(ColorBlendConverter))
		]
		public ColorBlend GradientInterpolationColors
		{
            get { return _brBack.InterpolationColors; }
			set
			{
                if (_brBack.InterpolationColors != value)
				{
                    _brBack.InterpolationColors = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets the Point that represents the center of a radial gradient background in percentage units."),
		DefaultValue(typeof(Point), "50,50"),
		TypeConverter(typeof(PointConverter))
		]
		public Point GradientCenter
		{
            get { return _brBack.Center; }
			set
			{
                if (_brBack.Center != value)
				{
                    _brBack.Center = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets the secondary color used to build the background gradient."),
		DefaultValue(typeof(Color), "Transparent")
		]
		public Color BackColor2
		{
            get { return _brBack.GradientColor; }
			set
			{
                if (_brBack.GradientColor != value)
				{
                    _brBack.GradientColor = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Gradient"),
		Description("Gets or sets whether to apply gamma correction to the background gradient."),
		DefaultValue(true)
		]
		public bool GammaCorrection
		{
            get { return _brBack.GammaCorrection; }
			set
			{
                if (_brBack.GammaCorrection != value)
				{
                    _brBack.GammaCorrection = value;
					OnPropertyChanged();
				}
			}
		}
		[Browsable(false)]
		public StyleFlags Flags
		{
			get { return _flags; }
			// No change notification, so this can be set on a locked style.
			set { _flags = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StringFormat SFormatFlags
		{
			// A new StringFormat is built on every read; the caller owns it and should dispose it.
			get { return CreateStringFormat(); }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextFormatFlags TFormatFlags
		{
			get { return _tfFlags; }
		}
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** dynamic styles
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Freeze(DynamicStyle ds)
		{
			// Only records the dynamic style; Clone rebinds it to the copy for owned styles.
			FrozenDS = ds;
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public DynamicStyle FrozenDS { get; private set; }
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** owner-related stuff
		[Browsable(false)]
		public object Owner
		{
			get { return _owner; }
		}
		[
		Category("Background"),
		Description("Gets or sets whether the background image can be flipped for RTL mode."),
		DefaultValue(true),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool BackImageAllowFlip
		{
			get { return _allowFlipImgBack; }
			set
			{
				if (_allowFlipImgBack != value)
				{
					_allowFlipImgBack = value;
					OnPropertyChanged();
				}
			}
		}
		[
		Category("Image"),
		Description("Gets or sets whether the image should be flipped horizontally for RTL mode."),
		DefaultValue(false),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ImageAllowFlip
		{
			get { return _allowFlipImg; }
			set
			{
				if (_allowFlipImg != value)
				{
					_allowFlipImg = value;
					OnPropertyChanged();
				}
			}
		}
        [
        Category("Background"),
        Description("Gets or sets the thickness of the padding for the background image."),
        DefaultValue(typeof(Thickness), "0"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Thickness BackImagePadding
        {
            get { return _paddingImgBack; }
            set
            {
                if (_paddingImgBack != value)
                {
                    _paddingImgBack = value;
                    OnPropertyChanged();
                }
            }
        }
        [
        Browsable(false)
        ]
        public Thickness BackImagePaddingRtl
        {
            // Computed on each read, unlike the Padding, Border and Margins mirrors, which are
            // cached by their setters.
            get { return _rtl ? _paddingImgBack.SwapLeftRight() : _paddingImgBack; }
        }
		[
        Category("Border"),
        Description("Gets or sets whether the element border is an ellipse (for the dynamic styles only)."),
        DefaultValue(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool Ellipse
		{
			get { return _ellipse; }
			set
			{
				if (_ellipse != value)
				{
					_ellipse = value;
					OnPropertyChanged();
				}
			}
		}
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** public methods
		/// <summary>
		/// Increases a rectangle by the margins, border and padding amounts.
		/// </summary>
		/// <param name="r">Rectangle to inflate.</param>
		/// <returns>The inflated rectangle.</returns>
		public Rectangle Inflate(Rectangle r)
		{
			// Grows outward from content: padding first, then border, then margins. The RTL
			// variants of the Thickness methods are used when the style is right-to-left.
			if (!_rtl)
			{
				r = _padding.Inflate(r);
				r = _border.Inflate(r);
				r = _margins.Inflate(r);
			}
			else
			{
				r = _padding.InflateRtl(r);
				r = _border.InflateRtl(r);
				r = _margins.InflateRtl(r);
			}
			return r;
		}

		/// <summary>
		/// Increases a size by the margins, border and padding amounts.
		/// </summary>
		/// <param name="size">Size to inflate.</param>
		/// <returns>The inflated size.</returns>
		public Size Inflate(Size size)
		{
			return Inflate(size.Width, size.Height);
		}
		
		/// <summary>
		/// Increases a size by the margins, border and padding amounts.
		/// </summary>
		/// <param name="width">Width to inflate.</param>
		/// <param name="height">Height to inflate.</param>
		/// <returns>The inflated size.</returns>
		public Size Inflate(int width, int height)
		{
			// Uses the unswapped totals, with no RTL branch. For example, width 100 with padding,
			// margin and border widths 4, 6 and 2 gives 112.
			width += _padding.Width + _margins.Width + _border.Width;
			height += _padding.Height + _margins.Height + _border.Height;
			return new Size(width, height);
		}

		/// <summary>
		/// Increases a width by the margins, border and padding amounts.
		/// </summary>
		/// <param name="width">Width to inflate.</param>
		/// <returns>The inflated width.</returns>
		public int InflateWidth(int width)
		{
			return width + _padding.Width + _margins.Width + _border.Width;
		}

		/// <summary>
		/// Increases a height by the margins, border and padding amounts.
		/// </summary>
		/// <param name="height">Height to inflate.</param>
		/// <returns>The inflated height.</returns>
		public int InflateHeight(int height)
		{
			return height + _padding.Height + _margins.Height + _border.Height;
		}

		/// <summary>
		/// Decreases a rectangle by the margins, border and padding amounts.
		/// </summary>
		/// <param name="r">Rectangle to deflate.</param>
		/// <returns>The deflated rectangle.</returns>
		public Rectangle Deflate(Rectangle r)
		{
			// Reverses Inflate: padding, border and margins are removed in that order, using the
			// RTL variants for right-to-left styles; unlike the size overloads, no clamping
			// happens here.
			if (!_rtl)
			{
				r = _padding.Deflate(r);
				r = _border.Deflate(r);
				r = _margins.Deflate(r);
			}
			else
			{
				r = _padding.DeflateRtl(r);
				r = _border.DeflateRtl(r);
				r = _margins.DeflateRtl(r);
			}
			return r;
		}

		/// <summary>
		/// Decreases a size by the margins, border and padding amounts.
		/// </summary>
		/// <param name="size">Size to deflate.</param>
		/// <returns>The deflated size.</returns>
		public Size Deflate(Size size)
		{
			return Deflate(size.Width, size.Height);
		}

		/// <summary>
		/// Decreases a size by the margins, border and padding amounts.
		/// </summary>
		/// <param name="width">Width to deflate.</param>
		/// <param name="height">Height to deflate.</param>
		/// <returns>The deflated size.</returns>
		public Size Deflate(int width, int height)
		{
			// Clamped at 0, so width 10 with 12 units of padding, margins and border gives 0
			// rather than -2.
			width -= _padding.Width + _margins.Width + _border.Width;
			height -= _padding.Height + _margins.Height + _border.Height;
			return new Size(Math.Max(width, 0), Math.Max(height, 0));
		}

		/// <summary>
		/// Decreases a width by the margins, border and padding amounts.
		/// </summary>
		/// <param name="width">Width to deflate.</param>
		/// <returns>The deflated width.</returns>
		public int DeflateWidth(int width)
		{
			width -= _padding.Width + _margins.Width + _border.Width;
			return Math.Max(width, 0);
		}

		/// <summary>
		/// Decreases a height by the margins, border and padding amounts.
		/// </summary>
		/// <param name="height">Height to deflate.</param>
		/// <returns>The deflated height.</returns>
		public int DeflateHeight(int height)
		{
			height -= _padding.Height + _margins.Height + _border.Height;
			return Math.Max(height, 0);
		}

		/// <summary>
		/// Creates a copy of the style.
		/// </summary>
		/// <returns>The new copy of the style</returns>
		public Style Clone()
		{
			// MemberwiseClone also copies the StyleChanged delegate field, so the clone starts
			// with the same subscribers, and fields such as Font, brushes and images stay shared
			// references.
			Style s = (Style)MemberwiseClone();
			// Unlocks only the copy itself; sub-styles it still shares with this style keep their
			// lock state, and cloned sub-styles are unlocked by their own Clone call.
			s._locked = false; //Clone is unlocked
			// Owned copies share the background provider, edges and sub-styles with this style;
			// only the frozen dynamic style is rebound to the copy.
			if (_owner != null)
			{
				if (FrozenDS != null)
					s.FrozenDS = FrozenDS.WithStyle(s);
			}
			else
			{
				// Owner-less copies get their own background provider and edges object, so later
				// changes to the copy do not reach the original.
				s._brBack = _brBack.Clone();
				if (_borderEdges != null)
				{
					s._borderEdges = _borderEdges.Clone();
					s._borderEdges.Owner = s;
				}
				// The copy is unlocked, so these setters do not throw; each sub-style is cloned
				// recursively and is unlocked too.
				if (s.Hot != null)
					s.Hot = s.Hot.Clone();
				if (s.Pressed != null)
					s.Pressed = s.Pressed.Clone();
				if (s.HotPressed != null)
					s.HotPressed = s.HotPressed.Clone();
				if (s.Disabled != null)
					s.Disabled = s.Disabled.Clone();
			}
			return s;
		}
		/// <summary>
		/// Copies style attributes from another style object.
		/// </summary>
		/// <param name="source">Source style object.</param>
		/// <remarks>You can use this method to initialize a predefined style
		/// and then adjust it according to your needs.</remarks>
		public void Copy(Style source)
		{
			// Copies every serializable property, including those equal to their defaults.
			Copy(source, false);
		}

		/// <summary>
		/// Copies style attributes from another style object if they differ from their default values.
		/// </summary>
		/// <param name="source">Source style object.</param>
		/// <remarks>
		/// Unlike the Copy method, this one copies only those properties of the
		/// source object that are not the same as their default values.
		/// </remarks>
		public void Merge(Style source)
		{
			// Skips source values equal to their DefaultValue, so only customized settings
			// overwrite this style.
			Copy(source, true);
		}

		/// <summary>
		/// Converts a value into a formatted string.
		/// </summary>
		/// <param name="value">The value to convert to a formatted string.</param>
		/// <returns>A string containing a formatted representation of the given value.</returns>
		public string FormatValue(object value)
		{
			// display strings normally, don't attempt to format
			string s = value as string;
			// A string is returned as is, even when Format is set.
			if (s != null)
				return s;

			// give IFormattable's a chance to format themselves
			IFormattable ifmt = value as IFormattable;
			// Format is applied only to IFormattable values and only when non-empty; for example,
			// 3.5 with Format "N2" gives "3.50" in a culture that uses a period as the decimal
			// separator.
			if (ifmt != null && Format.Length > 0)
				return ifmt.ToString(Format, System.Globalization.CultureInfo.CurrentCulture);

			// default
			return value != null ? value.ToString() : string.Empty;
		}

		/// <summary>
		/// Disposes the style and all contained objects.
		/// </summary>
		public void Dispose()
		{
			// Sub-styles are disposed recursively and dropped; brushes, font, image and cursor
			// references are only cleared, not disposed. No setter runs, so this works on a locked
			// style.
			if (_hot != null)
			{
				_hot.Dispose();
				_hot = null;
			}
			if (_hotPressed != null)
			{
				_hotPressed.Dispose();
				_hotPressed = null;
			}
			if (_pressed != null)
			{
				_pressed.Dispose();
				_pressed = null;
			}
			if (_disabled != null)
			{
				_disabled.Dispose();
				_disabled = null;
			}
            _brBorder = null;
            _brFore = null;
			_font = null;
            // The provider is null for owned styles, hence the check; only its brush is cleared.
            if(_brBack != null)
                _brBack.Brush = null;
			_imgBack = null;
			_borderEdges = null;
			_cursor = null;
		}
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** events
		/// <summary>
		/// Occurs when a property of the style changes.
		/// </summary>
		public event EventHandler StyleChanged;
		/// <summary>
		/// Raised by OnPropertyChanged after a setter has stored a changed value.
		/// </summary>
		protected virtual void OnStyleChanged(EventArgs e)
		{
			if (StyleChanged != null)
				StyleChanged(this, e);
		}
		#endregion

		//------------------------------------------------------------------------------------------
		#region ** internal properties/API
		[Browsable(false)]
        public IBrushProvider BackBrushProvider
        {
            // Null for styles built with an owner, since Init creates the provider only for
            // owner-less styles.
            get { return _brBack; }
        }

		[Browsable(false)]
		public bool HasShadow()
		{
			// Checks this style and its four direct sub-styles only; sub-styles of sub-styles are
			// not examined.
			return Shadow ||
				(Hot != null && Hot.Shadow) ||
				(Pressed != null && Pressed.Shadow) ||
				(HotPressed != null && HotPressed.Shadow) ||
				(Disabled != null && Disabled.Shadow);
		}

		/// <summary>
		/// Clones a style and clears its border, margins, background image,
		/// shadow, indentation and corners.
		/// </summary>
		internal static Style SpanClone(Style style)
		{
			// Null input gives null. Because Clone returns an unlocked copy, the setters below do
			// not throw even when the source is locked, such as DefaultStyle.
			if (style == null)
				return null;

			Style styleClone = style.Clone();
			// Clear out border
			styleClone.Border = Thickness.Empty;
			// Clear out margins
			styleClone.Margins = Thickness.Empty;
			// background image
			styleClone.BackImage = null;
			// shadow
			styleClone.Shadow = false;
			// indentation
			styleClone.Indent = 0;
			// corners
			styleClone.Corners = Corners.Empty;

			return styleClone;
		}

		/// <summary>
		/// Called by the setters once a value has changed; throws for a locked style and otherwise
		/// raises StyleChanged.
		/// </summary>
		internal void OnPropertyChanged()
		{
			if (_locked)
				throw new Exception("Cannot change locked style.");

			// notify clients: property changed
			OnStyleChanged(EventArgs.Empty);
		}
		
		#endregion
		
		//------------------------------------------------------------------------------------------
		#region ** private stuff
		// create string format and convert alignment
		private StringFormat CreateStringFormat()
		{
			// Starts from a copy of GenericTypographic and removes LineLimit, so partly visible
			// last lines are still drawn.
			StringFormat sf = new StringFormat(StringFormat.GenericTypographic);

			sf.FormatFlags &= ~StringFormatFlags.LineLimit;

			// options from Style
			TextFormatFlags flags = _tfFlags;
			// GenericTypographic includes NoClip; it is removed unless the NoClipping bit says
			// clipping is off.
			if ((flags & TextFormatFlags.NoClipping) == 0)	// clip by default
				sf.FormatFlags &= ~StringFormatFlags.NoClip;
			// With DirectionRightToLeft, Near is the right edge, so the Right bit maps to Near and
			// no horizontal bit maps to Far (the left edge).
			if (_rtl) {
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				if ((flags & TextFormatFlags.Right) != 0)
					sf.Alignment = StringAlignment.Near;
				else if ((flags & TextFormatFlags.HorizontalCenter) != 0)
					sf.Alignment = StringAlignment.Center;
				else
					sf.Alignment = StringAlignment.Far;
			}
			else 
			{
				// Without RTL and without a horizontal bit, the alignment stays at the default
				// Near.
				if ((flags & TextFormatFlags.Right) != 0)
					sf.Alignment = StringAlignment.Far;
				else if ((flags & TextFormatFlags.HorizontalCenter) != 0)
					sf.Alignment = StringAlignment.Center;
			}
			if (!_wordWrap)
				sf.FormatFlags |= StringFormatFlags.NoWrap;
			// Passed through unchanged, so EllipsisCharacter and EllipsisWord stay distinct here
			// even though they share one TextFormatFlags bit.
			sf.Trimming = _trimming;
			if ((flags & TextFormatFlags.VerticalCenter) != 0)
				sf.LineAlignment = StringAlignment.Center;
			else if ((flags & TextFormatFlags.Bottom) != 0)
				sf.LineAlignment = StringAlignment.Far;
			// Mirrors the HotkeyPrefix getter: NoPrefix first, then HidePrefix, else Show.
			if ((flags & TextFormatFlags.NoPrefix) != 0)
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			else if ((flags & TextFormatFlags.HidePrefix) != 0)
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			else
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			// Any non-Normal TextDirection gives vertical text laid out right to left.
			if (_textDirection != TextDirection.Normal)
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical;

			return sf;
		}

		// copy serializable properties from another style object
		void Copy(Style src, bool merge)
		{
			// Copies every public instance property that has both a getter and a setter and is not
			// hidden from designer serialization; Name and Locked are always skipped. Because this runs
			// through the setters, a locked target throws on the first value that actually
			// changes.
			object[] none = new object[0];
			foreach (PropertyInfo pi in typeof(Style).GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (pi.Name == "Name" || pi.Name == "Locked" || !IsSerializable(pi))
					continue;

				// get source value
				object val = pi.GetValue(src, none);

				// check if we're merging, see if the value is default
				if (merge)
				{
					// With no DefaultValueAttribute the default is null, so in a merge a null
					// source value is skipped. Format "" matches DefaultValue("") and is skipped
					// too.
					object def = null;
					object[] cca = pi.GetCustomAttributes(typeof(DefaultValueAttribute), true);
					if (cca.Length != 0)
						def = ((DefaultValueAttribute)cca[0]).Value;
					if (Object.Equals(def, val))
						continue;
				}

				// clone reference types (to avoid sharing)
				if (pi.PropertyType.IsClass && val != null)
				{
					// Only class values implementing ICloneable, such as Font or Image, are
					// copied; others, including sub-styles, brushes and Blend objects, are
					// assigned by reference.
					ICloneable iclone = val as ICloneable;
					if (iclone != null)
						val = iclone.Clone();
				}

				// assign cloned value to this object
				pi.SetValue(this, val, none);
			}
		}
		/// <summary>
		/// A property qualifies when it has both a getter and a setter and is not marked Hidden for
		/// designer serialization.
		/// </summary>
		static bool IsSerializable(PropertyInfo pi)
		{
			if (!pi.CanRead || !pi.CanWrite)
				return false;
			object[] cca = pi.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
			if (cca.Length != 0 && ((DesignerSerializationVisibilityAttribute)cca[0]).Visibility == DesignerSerializationVisibility.Hidden)
				return false;
			return true;
		}
		/// <summary>
		/// A null or non-solid brush gives Transparent, so gradient or texture brushes lose their
		/// color in this conversion.
		/// </summary>
		static public Color ColorFromBrush(Brush brush)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush != null)
				return solidBrush.Color;
			return Color.Transparent;
		}

		/// <summary>
		/// Transparent maps to a null brush. Color equality also compares known-color identity, so
		/// an ARGB color with zero alpha that is not Color.Transparent still gets a brush.
		/// </summary>
		static public Brush BrushFromColor(Color color)
		{
            if (!color.Equals(Color.Transparent))
                return new SolidBrush(color);
            return null;
        }
        #endregion
	}
}
