/*
 * Stores one visual theme's palette for InputMan cell parts: plain colors, gradient blends and
 * images for edit areas, dropdown and spin buttons, push buttons, check boxes, menu highlights,
 * the status bar and scrollbars, most of them split by visual state. A concrete subclass fills the
 * values from InitializeSkin, which the protected constructor calls, by using the protected
 * setters. Drawing code then reads them through the public getters. The two helpers let that
 * subclass load embedded resources and build gradient blends. Any value a subclass leaves unset
 * stays Color.Empty for colors and null for blends and images, so readers must be ready for those
 * defaults.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
	using System.IO;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Abstract so that every theme variant must supply InitializeSkin; an instance only exists as
	/// a subclass, and nothing outside the class hierarchy can change a value once it is built.
	/// </summary>
	internal abstract class Office2007Skin
	{
		/// <summary>
		/// Backing fields for the properties below; in the code shown, each one is read and written
		/// only through its own property.
		/// </summary>
		private Color _commonArrowStart;
		private Color _commonArrowFinish;
		private Color _commonArrowDisabled;
		private Color _editBackgroundNormal;
		private Color _editBorderNormal;
		private Color _editBackgroundHighlighted;
		private Color _editBorderHighlighted;
		private Color _editBackgroundDisabled;
		private Color _editBorderDisabled;
		private Color _editBackgroundPressed;
		private Color _editBorderPressed;
		/// <summary>
		/// Dropdown button state groups each hold a background blend, a foreground blend and a
		/// single border color, for the Normal, Highlighted, Pressed, Disabled and Hovered states.
		/// </summary>
		private Image _dropdownButtonImage;
		private ColorBlend _dropdownButtonBackgroundNormal;
		private ColorBlend _dropdownButtonForegroundNormal;
		private Color _dropdownButtonBorderNormal;
		private ColorBlend _dropdownButtonBackgroundHighlighted;
		private ColorBlend _dropdownButtonForegroundHighlighted;
		private Color _dropdownButtonBorderHighlighted;
		private ColorBlend _dropdownButtonBackgroundPressed;
		private ColorBlend _dropdownButtonForegroundPressed;
		private Color _dropdownButtonBorderPressed;
		private ColorBlend _dropdownButtonBackgroundDisabled;
		private ColorBlend _dropdownButtonForegroundDisabled;
		private Color _dropdownButtonBorderDisabled;
		private ColorBlend _dropdownButtonBackgroundHovered;
		private ColorBlend _dropdownButtonForegroundHovered;
		private Color _dropdownButtonBorderHovered;
		/// <summary>
		/// Arrow colors are not split per state like the groups above: one arrow color with a light
		/// and a dark shadow, plus a disabled arrow with one shadow.
		/// </summary>
		private Color _dropdownButtonArrow;
		private Color _dropdownButtonArrowShadowLight;
		private Color _dropdownButtonArrowShadowDark;
		private Color _dropdownButtonArrowDisabled;
		private Color _dropdownButtonArrowShadowDisabled;
		/// <summary>
		/// Spin buttons repeat the dropdown layout of blend, blend and border per state, but carry
		/// no arrow colors of their own.
		/// </summary>
		private ColorBlend _spinButtonBackgroundNormal;
		private ColorBlend _spinButtonForegroundNormal;
		private Color _spinButtonBorderNormal;
		private ColorBlend _spinButtonBackgroundHighlighted;
		private ColorBlend _spinButtonForegroundHighlighted;
		private Color _spinButtonBorderHighlighted;
		private ColorBlend _spinButtonBackgroundPressed;
		private ColorBlend _spinButtonForegroundPressed;
		private Color _spinButtonBorderPressed;
		private ColorBlend _spinButtonBackgroundDisabled;
		private ColorBlend _spinButtonForegroundDisabled;
		private Color _spinButtonBorderDisabled;
		private ColorBlend _spinButtonBackgroundHovered;
		private ColorBlend _spinButtonForegroundHovered;
		private Color _spinButtonBorderHovered;
		private Image _pushButtonImage;		
		private Color _symbol;		
		private Color _symbolDisabled;
		private Image _checkBoxImage;
		private Image _menuHighlightHighlightedImage;
		private Image _menuHighlightDisabledImage;
		private Image _statusBarGripperImage;
		/// <summary>
		/// Scrollbar images come mostly in horizontal and vertical pairs; the corner between the
		/// two bars is a plain color, not an image.
		/// </summary>
		private Image _scrollbarHorizontalArrowButton;
		private Image _scrollbarVerticalArrowButton;
		private Image _scrollbarUpArrowImage;
		private Image _scrollbarDownArrowImage;
		private Image _scrollbarLeftArrowImage;
		private Image _scrollbarRightArrowImage;
		private Image _scrollbarHorizontalTrackImage;
		private Image _scrollbarVerticalTrackImage;
		private Image _scrollbarHorizontalThumbButtonImage;
		private Image _scrollbarVerticalThumbButtonImage;
		private Image _scrollbarHorizontalGripperImage;
		private Image _scrollbarVerticalGripperImage;
		private Color _scrollbarCornerBackground;		

		/// <summary>
		/// Contract for subclasses: assign every value that drawing code for this theme will read.
		/// Anything left unassigned keeps its default, Color.Empty or null.
		/// </summary>
		protected abstract void InitializeSkin();

		protected Office2007Skin() 
        {
			// Because this call runs inside the base constructor, a subclass override executes
			// after the subclass's field initializers but before the subclass constructor body.
			// Values that InitializeSkin needs must therefore not come from that body.
			InitializeSkin();
		}        		

		#region General

		/// <summary>
		/// Start and Finish are kept as a pair beside a separate disabled color; the General group
		/// has no other state variants.
		/// </summary>
		public Color CommonArrowStart 
		{
			get { return _commonArrowStart; }
			protected set { _commonArrowStart = value; }
		}

		public Color CommonArrowFinish
        {
            get { return _commonArrowFinish; }
            protected set { _commonArrowFinish = value; }
        }

        public Color CommonArrowDisabled
        {
            get { return _commonArrowDisabled; }
            protected set { _commonArrowDisabled = value; }
        }
        
        #endregion

        #region Edit

        /// <summary>
        /// Edit states use a single Color for background and border, not a ColorBlend, unlike the
        /// button groups.
        /// </summary>
        public Color EditBackgroundNormal
		{
			get { return _editBackgroundNormal; }
			protected set { _editBackgroundNormal = value; }
		}

		public Color EditBorderNormal
		{
			get { return _editBorderNormal; }
			protected set { _editBorderNormal = value; }
		}

		public Color EditBackgroundHighlighted 
		{
			get { return _editBackgroundHighlighted; }
			protected set { _editBackgroundHighlighted = value; }
		}
		
		public Color EditBorderHighlighted 
		{
			get { return _editBorderHighlighted; }
			protected set { _editBorderHighlighted = value; }
		}
				    
        public Color EditBackgroundDisabled 
		{
			get { return _editBackgroundDisabled; }
			protected set { _editBackgroundDisabled = value; }
		}
		
		public Color EditBorderDisabled
		{
			get { return _editBorderDisabled; }
			protected set { _editBorderDisabled = value; }
		}

		public Color EditBackgroundPressed
		{
			get { return _editBackgroundPressed; }
			protected set { _editBackgroundPressed = value; }
		}

		public Color EditBorderPressed
		{
			get { return _editBorderPressed; }
			protected set { _editBorderPressed = value; }
		}

		/// <summary>
		/// Read from SystemColors on every get and has no setter, so no skin can change it. It
		/// follows the user's Windows color scheme rather than the theme.
		/// </summary>
		public Color EditForeground
		{
			get { return SystemColors.WindowText; }
		}

		/// <summary>
		/// Also taken live from SystemColors, so selected text uses the system highlight color in
		/// every skin.
		/// </summary>
		public Color EditSelection 
		{
			get { return SystemColors.Highlight; }
		}		

		#endregion

		#region Button

		/// <summary>
		/// One image for the dropdown button, kept outside the per-state blends; it is null unless
		/// a subclass assigns it.
		/// </summary>
		public Image DropdownButtonImage 
		{
			get { return _dropdownButtonImage; }
			protected set { _dropdownButtonImage = value; }
		}

		#region Button Dropdown

		/// <summary>
		/// The getter returns the stored ColorBlend object itself. A caller that edits its Colors
		/// or Positions arrays changes the skin for every later reader, so callers should treat it
		/// as read-only.
		/// </summary>
		public ColorBlend DropdownButtonBackgroundNormal
		{
			get { return _dropdownButtonBackgroundNormal; }
			protected set { _dropdownButtonBackgroundNormal = value; }
		}

		public ColorBlend DropdownButtonForegroundNormal
		{
			get { return _dropdownButtonForegroundNormal; }
			protected set { _dropdownButtonForegroundNormal = value; }
		}

		public Color DropdownButtonBorderNormal
		{
			get { return _dropdownButtonBorderNormal; }
			protected set { _dropdownButtonBorderNormal = value; }
		}

		public ColorBlend DropdownButtonBackgroundHighlighted
		{
			get { return _dropdownButtonBackgroundHighlighted; }
			protected set { _dropdownButtonBackgroundHighlighted = value; }
		}

		public ColorBlend DropdownButtonForegroundHighlighted
		{
			get { return _dropdownButtonForegroundHighlighted; }
			protected set { _dropdownButtonForegroundHighlighted = value; }
		}

		public Color DropdownButtonBorderHighlighted
		{
			get { return _dropdownButtonBorderHighlighted; }
			protected set { _dropdownButtonBorderHighlighted = value; }
		}

		public ColorBlend DropdownButtonBackgroundPressed
		{
			get { return _dropdownButtonBackgroundPressed; }
			protected set { _dropdownButtonBackgroundPressed = value; }
		}

		public ColorBlend DropdownButtonForegroundPressed
		{
			get { return _dropdownButtonForegroundPressed; }
			protected set { _dropdownButtonForegroundPressed = value; }
		}

		public Color DropdownButtonBorderPressed
		{
			get { return _dropdownButtonBorderPressed; }
			protected set { _dropdownButtonBorderPressed = value; }
		}

		public ColorBlend DropdownButtonBackgroundDisabled
		{
			get { return _dropdownButtonBackgroundDisabled; }
			protected set { _dropdownButtonBackgroundDisabled = value; }
		}

		public ColorBlend DropdownButtonForegroundDisabled
		{
			get { return _dropdownButtonForegroundDisabled; }
			protected set { _dropdownButtonForegroundDisabled = value; }
		}

		public Color DropdownButtonBorderDisabled
		{
			get { return _dropdownButtonBorderDisabled; }
			protected set { _dropdownButtonBorderDisabled = value; }
		}

		public ColorBlend DropdownButtonBackgroundHovered
		{
			get { return _dropdownButtonBackgroundHovered; }
			protected set { _dropdownButtonBackgroundHovered = value; }
		}

		public ColorBlend DropdownButtonForegroundHovered
		{
			get { return _dropdownButtonForegroundHovered; }
			protected set { _dropdownButtonForegroundHovered = value; }
		}

		public Color DropdownButtonBorderHovered
		{
			get { return _dropdownButtonBorderHovered; }
			protected set { _dropdownButtonBorderHovered = value; }
		}

		/// <summary>
		/// Applies to every state except Disabled, which uses DropdownButtonArrowDisabled and its
		/// single shadow instead.
		/// </summary>
		public Color DropdownButtonArrow
		{
			get { return _dropdownButtonArrow; }
			protected set { _dropdownButtonArrow = value; }
		}

		public Color DropdownButtonArrowShadowLight
		{
			get { return _dropdownButtonArrowShadowLight; }
			protected set { _dropdownButtonArrowShadowLight = value; }
		}

		public Color DropdownButtonArrowShadowDark
		{
			get { return _dropdownButtonArrowShadowDark; }
			protected set { _dropdownButtonArrowShadowDark = value; }
		}

		public Color DropdownButtonArrowDisabled
		{
			get { return _dropdownButtonArrowDisabled; }
			protected set { _dropdownButtonArrowDisabled = value; }
		}

		public Color DropdownButtonArrowShadowDisabled
		{
			get { return _dropdownButtonArrowShadowDisabled; }
			protected set { _dropdownButtonArrowShadowDisabled = value; }
		}

		#endregion

		#region SpinButtons

		/// <summary>
		/// Hovered and Highlighted are separate states here, each with its own blends and border,
		/// so a subclass must fill both.
		/// </summary>
		public ColorBlend SpinButtonBackgroundNormal
		{
			get { return _spinButtonBackgroundNormal; }
			protected set { _spinButtonBackgroundNormal = value; }
		}

		public ColorBlend SpinButtonForegroundNormal
		{
			get { return _spinButtonForegroundNormal; }
			protected set { _spinButtonForegroundNormal = value; }
		}

		public Color SpinButtonBorderNormal
		{
			get { return _spinButtonBorderNormal; }
			protected set { _spinButtonBorderNormal = value; }
		}

		public ColorBlend SpinButtonBackgroundHighlighted
		{
			get { return _spinButtonBackgroundHighlighted; }
			protected set { _spinButtonBackgroundHighlighted = value; }
		}

		public ColorBlend SpinButtonForegroundHighlighted
		{
			get { return _spinButtonForegroundHighlighted; }
			protected set { _spinButtonForegroundHighlighted = value; }
		}

		public Color SpinButtonBorderHighlighted
		{
			get { return _spinButtonBorderHighlighted; }
			protected set { _spinButtonBorderHighlighted = value; }
		}

		public ColorBlend SpinButtonBackgroundPressed
		{
			get { return _spinButtonBackgroundPressed; }
			protected set { _spinButtonBackgroundPressed = value; }
		}

		public ColorBlend SpinButtonForegroundPressed
		{
			get { return _spinButtonForegroundPressed; }
			protected set { _spinButtonForegroundPressed = value; }
		}

		public Color SpinButtonBorderPressed
		{
			get { return _spinButtonBorderPressed; }
			protected set { _spinButtonBorderPressed = value; }
		}

		public ColorBlend SpinButtonBackgroundDisabled
		{
			get { return _spinButtonBackgroundDisabled; }
			protected set { _spinButtonBackgroundDisabled = value; }
		}

		public ColorBlend SpinButtonForegroundDisabled
		{
			get { return _spinButtonForegroundDisabled; }
			protected set { _spinButtonForegroundDisabled = value; }
		}

		public Color SpinButtonBorderDisabled
		{
			get { return _spinButtonBorderDisabled; }
			protected set { _spinButtonBorderDisabled = value; }
		}

		public ColorBlend SpinButtonBackgroundHovered
		{
			get { return _spinButtonBackgroundHovered; }
			protected set { _spinButtonBackgroundHovered = value; }
		}

		public ColorBlend SpinButtonForegroundHovered
		{
			get { return _spinButtonForegroundHovered; }
			protected set { _spinButtonForegroundHovered = value; }
		}

		public Color SpinButtonBorderHovered
		{
			get { return _spinButtonBorderHovered; }
			protected set { _spinButtonBorderHovered = value; }
		}

		#endregion

		#region PushButtons

		/// <summary>
		/// The same Image instance is returned on every get. Callers must not dispose it, or later
		/// draws with this skin would use a disposed image.
		/// </summary>
		public Image PushButtonImage
		{
			get { return _pushButtonImage; }
			protected set { _pushButtonImage = value; }
		}
		
		/// <summary>
		/// Symbol and SymbolDisabled form an enabled/disabled pair with no other states.
		/// </summary>
		public Color Symbol
		{
			get { return _symbol; }
			protected set { _symbol = value; }
		}
		
		public Color SymbolDisabled
		{
			get { return _symbolDisabled; }
			protected set { _symbolDisabled = value; }
		}
		
		#endregion

		#region CheckBoxImage

		/// <summary>
		/// A single Image with no per-state properties; state handling, if any, is left to the
		/// drawing code that reads it.
		/// </summary>
		public Image CheckBoxImage
		{
			get { return _checkBoxImage; }
			protected set { _checkBoxImage = value; }
		}

		#endregion

		#region MenuHighlight

		/// <summary>
		/// There are only highlighted and disabled variants; no normal-state image exists in this
		/// group.
		/// </summary>
		public Image MenuHighlightHighlightedImage
		{
			get { return _menuHighlightHighlightedImage; }
			protected set { _menuHighlightHighlightedImage = value; }
		}


		public Image MenuHighlightDisabledImage
		{
			get { return _menuHighlightDisabledImage; }
			protected set { _menuHighlightDisabledImage = value; }
		}

		#endregion

		#endregion

		#region StatusBar

		/// <summary>
		/// The status bar's only themed value is this one gripper image.
		/// </summary>
		public Image StatusBarGripperImage
		{
			get { return _statusBarGripperImage; }
			protected set { _statusBarGripperImage = value; }
		}

		#endregion

		#region Scrollbar

		/// <summary>
		/// The arrow button images are separate from the four arrow glyph images below, so a theme
		/// can set the button face and the arrow independently.
		/// </summary>
		public Image ScrollbarHorizontalArrowButton
		{
			get { return _scrollbarHorizontalArrowButton; }
			protected set { _scrollbarHorizontalArrowButton = value; }
		}


		public Image ScrollbarVerticalArrowButton
		{
			get { return _scrollbarVerticalArrowButton; }
			protected set { _scrollbarVerticalArrowButton = value; }
		}

		public Image ScrollbarUpArrowImage
		{
			get { return _scrollbarUpArrowImage; }
			protected set { _scrollbarUpArrowImage = value; }
		}


		public Image ScrollbarDownArrowImage
		{
			get { return _scrollbarDownArrowImage; }
			protected set { _scrollbarDownArrowImage = value; }
		}

		public Image ScrollbarLeftArrowImage
		{
			get { return _scrollbarLeftArrowImage; }
			protected set { _scrollbarLeftArrowImage = value; }
		}


		public Image ScrollbarRightArrowImage
		{
			get { return _scrollbarRightArrowImage; }
			protected set { _scrollbarRightArrowImage = value; }
		}

		public Image ScrollbarHorizontalTrackImage
		{
			get { return _scrollbarHorizontalTrackImage; }
			protected set { _scrollbarHorizontalTrackImage = value; }
		}


		public Image ScrollbarVerticalTrackImage
		{
			get { return _scrollbarVerticalTrackImage; }
			protected set { _scrollbarVerticalTrackImage = value; }
		}

		public Image ScrollbarHorizontalThumbButtonImage
		{
			get { return _scrollbarHorizontalThumbButtonImage; }
			protected set { _scrollbarHorizontalThumbButtonImage = value; }
		}


		public Image ScrollbarVerticalThumbButtonImage
		{
			get { return _scrollbarVerticalThumbButtonImage; }
			protected set { _scrollbarVerticalThumbButtonImage = value; }
		}

		public Image ScrollbarHorizontalGripperImage
		{
			get { return _scrollbarHorizontalGripperImage; }
			protected set { _scrollbarHorizontalGripperImage = value; }
		}


		/// <summary>
		/// Like the other scrollbar images, this is a shared instance that readers must not
		/// dispose.
		/// </summary>
		public Image ScrollbarVerticalGripperImage
		{
			get { return _scrollbarVerticalGripperImage; }
			protected set { _scrollbarVerticalGripperImage = value; }
		}

		/// <summary>
		/// The only scrollbar value held as a color; it fills the corner where the two bars meet.
		/// </summary>
		public Color ScrollbarCornerBackground
		{
			get { return _scrollbarCornerBackground; }
			protected set { _scrollbarCornerBackground = value; }
		}		
		#endregion

		#region Helpers

		/// <summary>
		/// Looks up an embedded resource by its full manifest name, which is case-sensitive. It
		/// returns null when no resource has that name. The caller owns the returned stream and
		/// must dispose it, usually after loading an Image from it.
		/// </summary>
		internal Stream GetResourceStream(string name)
        {
            // Uses typeof(Office2007Skin) rather than GetType(), so the lookup always searches the
            // assembly that declares this base class, even when a subclass lives in another
            // assembly.
            return typeof(Office2007Skin).Assembly.GetManifestResourceStream(name);
        }

		/// <summary>
		/// Packs parallel arrays into a ColorBlend without any checks. For use as
		/// LinearGradientBrush.InterpolationColors, both arrays need the same length and positions
		/// must run from 0 to 1. For example, colors {White, LightBlue, Blue} with positions {0f,
		/// 0.5f, 1f} blend white to light blue across the first half and light blue to blue across
		/// the second.
		/// </summary>
		public static ColorBlend CreateColorBlend(Color[] colors, float[] positions)
        {
            ColorBlend blend = new ColorBlend();
            blend.Colors = colors;
            blend.Positions = positions;
            // Mismatched or out-of-range arrays are not caught here; the error only appears later,
            // when a brush uses the blend.
            return blend;
        }

		#endregion
	}
}
