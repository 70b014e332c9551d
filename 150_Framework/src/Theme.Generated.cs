/*
 * Defines the theme contract as a flat set of colors, gradient blends and images that controls
 * read through public getters and that only ThemeBase and its subclasses can assign. The protected
 * constructor calls the abstract InitializeColors, so a concrete theme is populated as soon as it
 * exists and no further setup call is needed. Two helpers serve that method: GetResourceStream
 * opens resources embedded in the assembly containing this class, and CreateColorBlend packs a
 * color array and a position array into one ColorBlend. WindowTextColor and SelectionColor bypass
 * the fields and read system colors instead.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A base class from which all other themes are derived.
/// </summary>
internal abstract class ThemeBase
{
	#region Variables
	/// <summary>
	/// One backing field per settable property below. Until InitializeColors assigns them, Color
	/// fields hold Color.Empty and ColorBlend and Image fields hold null, and a subclass that skips
	/// one exposes that default.
	/// </summary>
	private Color _borderColor;
	private Color _darkBorderColor;
	private Color _midBorderColor;
	private Color _lightBorderColor;
	private Color _shadowColor2;
	private Color _highlightColor;
	private Color _disabledTextColor;
	private Color _panelColor;
	private Color _hoverBorderColor;
	private Color _hoverFillColor;
	private Color _pressedBorderColor;
	private Image _dropdownButtonImage2;
	private ColorBlend _dropdownFillBlend;
	private ColorBlend _dropdownHoverBlend;
	private Color _dropdownBorderColor;
	private ColorBlend _checkedFillBlend;
	private ColorBlend _checkedHoverBlend;
	private Color _checkedBorderColor;
	private ColorBlend _checkedPressBlend;
	private ColorBlend _checkedPressHoverBlend;
	private Color _checkedTextColor;
	private ColorBlend _menuFillBlend;
	private ColorBlend _menuHoverBlend;
	private Color _menuBorderColor;
	private ColorBlend _toolbarFillBlend;
	private ColorBlend _toolbarHoverBlend;
	private Color _toolbarBorderColor;
	private Color _toolbarTextColor;
	private Color _toolbarHighlightColor;
	private Color _toolbarPressedColor;
	private Color _toolbarDisabledColor;
	private Color _toolbarShadowColor;
	private ColorBlend _buttonFillBlend;
	private ColorBlend _buttonHoverBlend;
	private Color _buttonBorderColor;
	private ColorBlend _buttonPressBlend;
	private ColorBlend _buttonPressHoverBlend;
	private Color _buttonTextColor;
	private ColorBlend _tabFillBlend;
	private ColorBlend _tabHoverBlend;
	private Color _tabBorderColor;
	private ColorBlend _scrollFillBlend;
	private ColorBlend _scrollHoverBlend;
	private Color _scrollBorderColor;
	private ColorBlend _headerFillBlend;
	private ColorBlend _headerHoverBlend;
	private Color _headerBorderColor;
	private Image _pushButtonImage2;
	private Color _pushButtonTextColor;
	private Color _pushButtonBorderColor;
	private Image _checkImage2;
	private Image _menuHighlightImage2;
	private Image _menuDisabledImage;
	private Image _statusBarGripperImage2;
	private Image _horizontalArrowImage;
	private Image _verticalArrowImage;
	private Image _upArrowImage;
	private Image _downArrowImage;
	private Image _leftArrowImage;
	private Image _rightArrowImage;
	private Image _horizontalTrackImage;
	private Image _verticalTrackImage;
	private Image _horizontalThumbImage;
	private Image _verticalThumbImage;
	private Image _horizontalGripperImage;
	private Image _verticalGripperImage;
	private Color _gripperColor;
	#endregion Variables

	#region Constructor
	/// <summary>
	/// Protected, so only subclasses create themes. The virtual call runs the most-derived
	/// InitializeColors after the subclass's field initializers but before its constructor body, so
	/// anything that body sets is not yet available there.
	/// </summary>
	protected ThemeBase()
	{
		InitializeColors();
	}
	#endregion Constructor

	#region Properties
	/// <summary>
	/// Every property with a backing field follows this shape: a public getter that returns the
	/// field unchanged and a protected setter. Values can therefore change only from code inside
	/// ThemeBase or a subclass.
	/// </summary>
	public Color BorderColor
	{
		get		{ return this._borderColor; }
		protected set	{ this._borderColor = value; }
	}

	public Color DarkBorderColor
	{
		get		{ return this._darkBorderColor; }
		protected set	{ this._darkBorderColor = value; }
	}

	public Color MidBorderColor
	{
		get		{ return this._midBorderColor; }
		protected set	{ this._midBorderColor = value; }
	}

	public Color LightBorderColor
	{
		get		{ return this._lightBorderColor; }
		protected set	{ this._lightBorderColor = value; }
	}

	public Color ShadowColor2
	{
		get		{ return this._shadowColor2; }
		protected set	{ this._shadowColor2 = value; }
	}

	public Color HighlightColor
	{
		get		{ return this._highlightColor; }
		protected set	{ this._highlightColor = value; }
	}

	public Color DisabledTextColor
	{
		get		{ return this._disabledTextColor; }
		protected set	{ this._disabledTextColor = value; }
	}

	public Color PanelColor
	{
		get		{ return this._panelColor; }
		protected set	{ this._panelColor = value; }
	}

	public Color HoverBorderColor
	{
		get		{ return this._hoverBorderColor; }
		protected set	{ this._hoverBorderColor = value; }
	}

	public Color HoverFillColor
	{
		get		{ return this._hoverFillColor; }
		protected set	{ this._hoverFillColor = value; }
	}

	public Color PressedBorderColor
	{
		get		{ return this._pressedBorderColor; }
		protected set	{ this._pressedBorderColor = value; }
	}

	/// <summary>
	/// Has no field or setter. It reads SystemColors.WindowText on every call, so it follows the
	/// current system settings and a theme cannot replace it.
	/// </summary>
	public Color WindowTextColor
	{
		get		{ return SystemColors.WindowText; }
	}

	/// <summary>
	/// Works like WindowTextColor, but reads SystemColors.Highlight.
	/// </summary>
	public Color SelectionColor
	{
		get		{ return SystemColors.Highlight; }
	}

	/// <summary>
	/// Image properties return the stored object itself, so a caller that draws onto or disposes
	/// the returned image changes it for every other reader of the theme.
	/// </summary>
	public Image DropdownButtonImage2
	{
		get		{ return this._dropdownButtonImage2; }
		protected set	{ this._dropdownButtonImage2 = value; }
	}

	/// <summary>
	/// ColorBlend properties likewise hand out the same object each time, so editing its Colors or
	/// Positions alters the gradient for all readers.
	/// </summary>
	public ColorBlend DropdownFillBlend
	{
		get		{ return this._dropdownFillBlend; }
		protected set	{ this._dropdownFillBlend = value; }
	}

	public ColorBlend DropdownHoverBlend
	{
		get		{ return this._dropdownHoverBlend; }
		protected set	{ this._dropdownHoverBlend = value; }
	}

	public Color DropdownBorderColor
	{
		get		{ return this._dropdownBorderColor; }
		protected set	{ this._dropdownBorderColor = value; }
	}

	public ColorBlend CheckedFillBlend
	{
		get		{ return this._checkedFillBlend; }
		protected set	{ this._checkedFillBlend = value; }
	}

	public ColorBlend CheckedHoverBlend
	{
		get		{ return this._checkedHoverBlend; }
		protected set	{ this._checkedHoverBlend = value; }
	}

	public Color CheckedBorderColor
	{
		get		{ return this._checkedBorderColor; }
		protected set	{ this._checkedBorderColor = value; }
	}

	public ColorBlend CheckedPressBlend
	{
		get		{ return this._checkedPressBlend; }
		protected set	{ this._checkedPressBlend = value; }
	}

	public ColorBlend CheckedPressHoverBlend
	{
		get		{ return this._checkedPressHoverBlend; }
		protected set	{ this._checkedPressHoverBlend = value; }
	}

	public Color CheckedTextColor
	{
		get		{ return this._checkedTextColor; }
		protected set	{ this._checkedTextColor = value; }
	}

	public ColorBlend MenuFillBlend
	{
		get		{ return this._menuFillBlend; }
		protected set	{ this._menuFillBlend = value; }
	}

	public ColorBlend MenuHoverBlend
	{
		get		{ return this._menuHoverBlend; }
		protected set	{ this._menuHoverBlend = value; }
	}

	public Color MenuBorderColor
	{
		get		{ return this._menuBorderColor; }
		protected set	{ this._menuBorderColor = value; }
	}

	public ColorBlend ToolbarFillBlend
	{
		get		{ return this._toolbarFillBlend; }
		protected set	{ this._toolbarFillBlend = value; }
	}

	public ColorBlend ToolbarHoverBlend
	{
		get		{ return this._toolbarHoverBlend; }
		protected set	{ this._toolbarHoverBlend = value; }
	}

	public Color ToolbarBorderColor
	{
		get		{ return this._toolbarBorderColor; }
		protected set	{ this._toolbarBorderColor = value; }
	}

	public Color ToolbarTextColor
	{
		get		{ return this._toolbarTextColor; }
		protected set	{ this._toolbarTextColor = value; }
	}

	public Color ToolbarHighlightColor
	{
		get		{ return this._toolbarHighlightColor; }
		protected set	{ this._toolbarHighlightColor = value; }
	}

	public Color ToolbarPressedColor
	{
		get		{ return this._toolbarPressedColor; }
		protected set	{ this._toolbarPressedColor = value; }
	}

	public Color ToolbarDisabledColor
	{
		get		{ return this._toolbarDisabledColor; }
		protected set	{ this._toolbarDisabledColor = value; }
	}

	public Color ToolbarShadowColor
	{
		get		{ return this._toolbarShadowColor; }
		protected set	{ this._toolbarShadowColor = value; }
	}

	public ColorBlend ButtonFillBlend
	{
		get		{ return this._buttonFillBlend; }
		protected set	{ this._buttonFillBlend = value; }
	}

	public ColorBlend ButtonHoverBlend
	{
		get		{ return this._buttonHoverBlend; }
		protected set	{ this._buttonHoverBlend = value; }
	}

	public Color ButtonBorderColor
	{
		get		{ return this._buttonBorderColor; }
		protected set	{ this._buttonBorderColor = value; }
	}

	public ColorBlend ButtonPressBlend
	{
		get		{ return this._buttonPressBlend; }
		protected set	{ this._buttonPressBlend = value; }
	}

	public ColorBlend ButtonPressHoverBlend
	{
		get		{ return this._buttonPressHoverBlend; }
		protected set	{ this._buttonPressHoverBlend = value; }
	}

	public Color ButtonTextColor
	{
		get		{ return this._buttonTextColor; }
		protected set	{ this._buttonTextColor = value; }
	}

	public ColorBlend TabFillBlend
	{
		get		{ return this._tabFillBlend; }
		protected set	{ this._tabFillBlend = value; }
	}

	public ColorBlend TabHoverBlend
	{
		get		{ return this._tabHoverBlend; }
		protected set	{ this._tabHoverBlend = value; }
	}

	public Color TabBorderColor
	{
		get		{ return this._tabBorderColor; }
		protected set	{ this._tabBorderColor = value; }
	}

	public ColorBlend ScrollFillBlend
	{
		get		{ return this._scrollFillBlend; }
		protected set	{ this._scrollFillBlend = value; }
	}

	public ColorBlend ScrollHoverBlend
	{
		get		{ return this._scrollHoverBlend; }
		protected set	{ this._scrollHoverBlend = value; }
	}

	public Color ScrollBorderColor
	{
		get		{ return this._scrollBorderColor; }
		protected set	{ this._scrollBorderColor = value; }
	}

	public ColorBlend HeaderFillBlend
	{
		get		{ return this._headerFillBlend; }
		protected set	{ this._headerFillBlend = value; }
	}

	public ColorBlend HeaderHoverBlend
	{
		get		{ return this._headerHoverBlend; }
		protected set	{ this._headerHoverBlend = value; }
	}

	public Color HeaderBorderColor
	{
		get		{ return this._headerBorderColor; }
		protected set	{ this._headerBorderColor = value; }
	}

	public Image PushButtonImage2
	{
		get		{ return this._pushButtonImage2; }
		protected set	{ this._pushButtonImage2 = value; }
	}

	public Color PushButtonTextColor
	{
		get		{ return this._pushButtonTextColor; }
		protected set	{ this._pushButtonTextColor = value; }
	}

	public Color PushButtonBorderColor
	{
		get		{ return this._pushButtonBorderColor; }
		protected set	{ this._pushButtonBorderColor = value; }
	}

	public Image CheckImage2
	{
		get		{ return this._checkImage2; }
		protected set	{ this._checkImage2 = value; }
	}

	public Image MenuHighlightImage2
	{
		get		{ return this._menuHighlightImage2; }
		protected set	{ this._menuHighlightImage2 = value; }
	}

	public Image MenuDisabledImage
	{
		get		{ return this._menuDisabledImage; }
		protected set	{ this._menuDisabledImage = value; }
	}

	public Image StatusBarGripperImage2
	{
		get		{ return this._statusBarGripperImage2; }
		protected set	{ this._statusBarGripperImage2 = value; }
	}

	public Image HorizontalArrowImage
	{
		get		{ return this._horizontalArrowImage; }
		protected set	{ this._horizontalArrowImage = value; }
	}

	public Image VerticalArrowImage
	{
		get		{ return this._verticalArrowImage; }
		protected set	{ this._verticalArrowImage = value; }
	}

	public Image UpArrowImage
	{
		get		{ return this._upArrowImage; }
		protected set	{ this._upArrowImage = value; }
	}

	public Image DownArrowImage
	{
		get		{ return this._downArrowImage; }
		protected set	{ this._downArrowImage = value; }
	}

	public Image LeftArrowImage
	{
		get		{ return this._leftArrowImage; }
		protected set	{ this._leftArrowImage = value; }
	}

	public Image RightArrowImage
	{
		get		{ return this._rightArrowImage; }
		protected set	{ this._rightArrowImage = value; }
	}

	public Image HorizontalTrackImage
	{
		get		{ return this._horizontalTrackImage; }
		protected set	{ this._horizontalTrackImage = value; }
	}

	public Image VerticalTrackImage
	{
		get		{ return this._verticalTrackImage; }
		protected set	{ this._verticalTrackImage = value; }
	}

	public Image HorizontalThumbImage
	{
		get		{ return this._horizontalThumbImage; }
		protected set	{ this._horizontalThumbImage = value; }
	}

	public Image VerticalThumbImage
	{
		get		{ return this._verticalThumbImage; }
		protected set	{ this._verticalThumbImage = value; }
	}

	public Image HorizontalGripperImage
	{
		get		{ return this._horizontalGripperImage; }
		protected set	{ this._horizontalGripperImage = value; }
	}

	public Image VerticalGripperImage
	{
		get		{ return this._verticalGripperImage; }
		protected set	{ this._verticalGripperImage = value; }
	}

	public Color GripperColor
	{
		get		{ return this._gripperColor; }
		protected set	{ this._gripperColor = value; }
	}
	#endregion Properties

	#region Methods

	#region Abstract Methods
	/// <summary>
	/// Called from the constructor; an override is expected to fill the properties above. It runs
	/// before the derived constructor body, so it must not depend on state that body sets up.
	/// </summary>
	protected abstract void InitializeColors();
	#endregion Abstract Methods

	/// <summary>
	/// Searches the manifest of the assembly that defines ThemeBase, not the subclass's assembly,
	/// so resources must be embedded there. Returns null when no resource has that exact,
	/// case-sensitive name. The stream is handed back open and is not closed here.
	/// </summary>
	internal Stream GetResourceStream(string name)
	{
		return typeof(ThemeBase).Assembly.GetManifestResourceStream(name);
	}

	#region Static Methods
	/// <summary>
	/// Performs no validation. The caller must give as many positions as colors, rising from 0 to
	/// 1, as GDI+ requires when the blend is applied to a brush. For example, six colors with {0,
	/// 0.075, 0.075, 0.475, 0.475, 1} give three bands with sharp jumps at 7.5% and 47.5% of the
	/// fill.
	/// </summary>
	public static ColorBlend CreateColorBlend(Color[] colors, float[] positions)
	{
		ColorBlend blend = new ColorBlend();
		blend.Colors = colors;
		blend.Positions = positions;
		return blend;
	}
	#endregion Static Methods

	#endregion Methods
}
