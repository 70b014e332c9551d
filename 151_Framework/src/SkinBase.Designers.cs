/// <summary>
/// Holds one visual theme's values for drawing controls: plain colors, gradient blends and images
/// for edit fields, dropdown and spin buttons, push buttons, check boxes, menus, the status bar and
/// scroll bars, mostly split by control state (normal, highlighted, pressed, disabled, hovered).
/// The base constructor calls the abstract InitializeSkin, so a concrete subclass assigns its
/// values there through the protected setters, and other code can then only read them. Any value
/// the subclass never assigns keeps its default: Color.Empty for Color, null for Image and
/// ColorBlend. CreateColorBlend builds the gradient values and GetResourceStream opens embedded
/// resources, and both can be called from within InitializeSkin.
/// </summary>
internal abstract class SkinBase {

		/// <summary>
		/// The three CommonArrow colors are stored apart from the dropdown arrow colors further
		/// down, so a subclass must assign each set on its own; setting one does not fill in the
		/// other.
		/// </summary>
		private System.Drawing.Color _CommonArrowStart;

		private System.Drawing.Color _CommonArrowFinish;

		private System.Drawing.Color _CommonArrowDisabled;

		/// <summary>
		/// Edit colors come in background and border pairs for four states. There is no hovered
		/// pair here, unlike the dropdown and spin buttons below.
		/// </summary>
		private System.Drawing.Color _EditBackgroundNormal;

		private System.Drawing.Color _EditBorderNormal;

		private System.Drawing.Color _EditBackgroundHighlighted;

		private System.Drawing.Color _EditBorderHighlighted;

		private System.Drawing.Color _EditBackgroundDisabled;

		private System.Drawing.Color _EditBorderDisabled;

		private System.Drawing.Color _EditBackgroundPressed;

		private System.Drawing.Color _EditBorderPressed;

		/// <summary>
		/// Dropdown button state values pair a ColorBlend background and a ColorBlend foreground
		/// with a single Color border. Because ColorBlend is a reference type, an unassigned blend
		/// reads back as null rather than as an empty gradient.
		/// </summary>
		private System.Drawing.Image _DropdownButtonImage;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonBackgroundNormal;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonForegroundNormal;

		private System.Drawing.Color _DropdownButtonBorderNormal;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonBackgroundHighlighted;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonForegroundHighlighted;

		private System.Drawing.Color _DropdownButtonBorderHighlighted;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonBackgroundPressed;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonForegroundPressed;

		private System.Drawing.Color _DropdownButtonBorderPressed;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonBackgroundDisabled;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonForegroundDisabled;

		private System.Drawing.Color _DropdownButtonBorderDisabled;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonBackgroundHovered;

		private System.Drawing.Drawing2D.ColorBlend _DropdownButtonForegroundHovered;

		private System.Drawing.Color _DropdownButtonBorderHovered;

		/// <summary>
		/// The arrow colors are single Color values, not blends, with separate light and dark
		/// shadow colors for the enabled arrow and one shadow color for the disabled arrow.
		/// </summary>
		private System.Drawing.Color _DropdownButtonArrow;

		private System.Drawing.Color _DropdownButtonArrowShadowLight;

		private System.Drawing.Color _DropdownButtonArrowShadowDark;

		private System.Drawing.Color _DropdownButtonArrowDisabled;

		private System.Drawing.Color _DropdownButtonArrowShadowDisabled;

		/// <summary>
		/// Spin button values follow the same five-state layout as the dropdown button: two
		/// ColorBlend fields plus one border Color per state.
		/// </summary>
		private System.Drawing.Drawing2D.ColorBlend _SpinButtonBackgroundNormal;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonForegroundNormal;

		private System.Drawing.Color _SpinButtonBorderNormal;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonBackgroundHighlighted;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonForegroundHighlighted;

		private System.Drawing.Color _SpinButtonBorderHighlighted;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonBackgroundPressed;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonForegroundPressed;

		private System.Drawing.Color _SpinButtonBorderPressed;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonBackgroundDisabled;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonForegroundDisabled;

		private System.Drawing.Color _SpinButtonBorderDisabled;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonBackgroundHovered;

		private System.Drawing.Drawing2D.ColorBlend _SpinButtonForegroundHovered;

		private System.Drawing.Color _SpinButtonBorderHovered;

		/// <summary>
		/// Symbol and SymbolDisabled are plain colors kept next to the push button image. Nothing
		/// in this class ties them to one control.
		/// </summary>
		private System.Drawing.Image _PushButtonImage;

		private System.Drawing.Color _Symbol;

		private System.Drawing.Color _SymbolDisabled;

		private System.Drawing.Image _CheckBoxImage;

		private System.Drawing.Image _MenuHighlightHighlightedImage;

		private System.Drawing.Image _MenuHighlightDisabledImage;

		private System.Drawing.Image _StatusBarGripperImage;

		/// <summary>
		/// The scroll bar is drawn from separate images for the arrow buttons, the four arrow
		/// glyphs, the tracks, the thumbs and the grippers, one per orientation where it applies.
		/// The corner where the two bars meet uses a plain color instead.
		/// </summary>
		private System.Drawing.Image _ScrollbarHorizontalArrowButton;

		private System.Drawing.Image _ScrollbarVerticalArrowButton;

		private System.Drawing.Image _ScrollbarUpArrowImage;

		private System.Drawing.Image _ScrollbarDownArrowImage;

		private System.Drawing.Image _ScrollbarLeftArrowImage;

		private System.Drawing.Image _ScrollbarRightArrowImage;

		private System.Drawing.Image _ScrollbarHorizontalTrackImage;

		private System.Drawing.Image _ScrollbarVerticalTrackImage;

		private System.Drawing.Image _ScrollbarHorizontalThumbButtonImage;

		private System.Drawing.Image _ScrollbarVerticalThumbButtonImage;

		private System.Drawing.Image _ScrollbarHorizontalGripperImage;

		private System.Drawing.Image _ScrollbarVerticalGripperImage;

		private System.Drawing.Color _ScrollbarCornerBackground;

		/// <summary>
		/// Runs from inside the SkinBase constructor, after the derived class's field initializers
		/// but before its constructor body. An override must therefore not depend on anything that
		/// body sets. It is the only place the shown code gives for assigning skin values.
		/// </summary>
		protected abstract void InitializeSkin();
		
		/// <summary>
		/// Protected, so it can only run as part of building a subclass. InitializeSkin is called
		/// here and not again, so every value is set once per instance.
		/// </summary>
		protected SkinBase() {
			this.InitializeSkin();
		}
		
		/// <summary>
		/// Each of the following properties follows one pattern: a public getter returns the
		/// backing field as is, and a protected setter lets only subclasses replace it. For Image
		/// and ColorBlend properties the getter hands out the stored object itself, so any change a
		/// caller makes to that object is seen by every other reader of this skin.
		/// </summary>
		public System.Drawing.Color CommonArrowStart {
			get {
				return this._CommonArrowStart;
			}
			protected set {
				this._CommonArrowStart = value;
			}
		}
		
		public System.Drawing.Color CommonArrowFinish {
			get {
				return this._CommonArrowFinish;
			}
			protected set {
				this._CommonArrowFinish = value;
			}
		}
		
		public System.Drawing.Color CommonArrowDisabled {
			get {
				return this._CommonArrowDisabled;
			}
			protected set {
				this._CommonArrowDisabled = value;
			}
		}
		
		public System.Drawing.Color EditBackgroundNormal {
			get {
				return this._EditBackgroundNormal;
			}
			protected set {
				this._EditBackgroundNormal = value;
			}
		}
		
		public System.Drawing.Color EditBorderNormal {
			get {
				return this._EditBorderNormal;
			}
			protected set {
				this._EditBorderNormal = value;
			}
		}
		
		public System.Drawing.Color EditBackgroundHighlighted {
			get {
				return this._EditBackgroundHighlighted;
			}
			protected set {
				this._EditBackgroundHighlighted = value;
			}
		}
		
		public System.Drawing.Color EditBorderHighlighted {
			get {
				return this._EditBorderHighlighted;
			}
			protected set {
				this._EditBorderHighlighted = value;
			}
		}
		
		public System.Drawing.Color EditBackgroundDisabled {
			get {
				return this._EditBackgroundDisabled;
			}
			protected set {
				this._EditBackgroundDisabled = value;
			}
		}
		
		public System.Drawing.Color EditBorderDisabled {
			get {
				return this._EditBorderDisabled;
			}
			protected set {
				this._EditBorderDisabled = value;
			}
		}
		
		public System.Drawing.Color EditBackgroundPressed {
			get {
				return this._EditBackgroundPressed;
			}
			protected set {
				this._EditBackgroundPressed = value;
			}
		}
		
		public System.Drawing.Color EditBorderPressed {
			get {
				return this._EditBorderPressed;
			}
			protected set {
				this._EditBorderPressed = value;
			}
		}
		
		/// <summary>
		/// Unlike the stored values, this getter reads SystemColors on every call. It follows the
		/// current system color scheme, and a subclass cannot change it because there is no setter.
		/// </summary>
		public System.Drawing.Color EditForeground {
			get {
				return System.Drawing.SystemColors.WindowText;
			}
		}
		
		/// <summary>
		/// Also read from SystemColors on every call and has no setter, so a subclass cannot change
		/// the selection color either.
		/// </summary>
		public System.Drawing.Color EditSelection {
			get {
				return System.Drawing.SystemColors.Highlight;
			}
		}
		
		/// <summary>
		/// Image properties from here on are null until InitializeSkin assigns them, so drawing
		/// code must handle null for any image a subclass leaves out.
		/// </summary>
		public System.Drawing.Image DropdownButtonImage {
			get {
				return this._DropdownButtonImage;
			}
			protected set {
				this._DropdownButtonImage = value;
			}
		}
		
		/// <summary>
		/// The ColorBlend getters return the shared instance, so writing to its Colors or Positions
		/// arrays changes what later readers get for this state.
		/// </summary>
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonBackgroundNormal {
			get {
				return this._DropdownButtonBackgroundNormal;
			}
			protected set {
				this._DropdownButtonBackgroundNormal = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonForegroundNormal {
			get {
				return this._DropdownButtonForegroundNormal;
			}
			protected set {
				this._DropdownButtonForegroundNormal = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonBorderNormal {
			get {
				return this._DropdownButtonBorderNormal;
			}
			protected set {
				this._DropdownButtonBorderNormal = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonBackgroundHighlighted {
			get {
				return this._DropdownButtonBackgroundHighlighted;
			}
			protected set {
				this._DropdownButtonBackgroundHighlighted = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonForegroundHighlighted {
			get {
				return this._DropdownButtonForegroundHighlighted;
			}
			protected set {
				this._DropdownButtonForegroundHighlighted = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonBorderHighlighted {
			get {
				return this._DropdownButtonBorderHighlighted;
			}
			protected set {
				this._DropdownButtonBorderHighlighted = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonBackgroundPressed {
			get {
				return this._DropdownButtonBackgroundPressed;
			}
			protected set {
				this._DropdownButtonBackgroundPressed = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonForegroundPressed {
			get {
				return this._DropdownButtonForegroundPressed;
			}
			protected set {
				this._DropdownButtonForegroundPressed = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonBorderPressed {
			get {
				return this._DropdownButtonBorderPressed;
			}
			protected set {
				this._DropdownButtonBorderPressed = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonBackgroundDisabled {
			get {
				return this._DropdownButtonBackgroundDisabled;
			}
			protected set {
				this._DropdownButtonBackgroundDisabled = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonForegroundDisabled {
			get {
				return this._DropdownButtonForegroundDisabled;
			}
			protected set {
				this._DropdownButtonForegroundDisabled = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonBorderDisabled {
			get {
				return this._DropdownButtonBorderDisabled;
			}
			protected set {
				this._DropdownButtonBorderDisabled = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonBackgroundHovered {
			get {
				return this._DropdownButtonBackgroundHovered;
			}
			protected set {
				this._DropdownButtonBackgroundHovered = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend DropdownButtonForegroundHovered {
			get {
				return this._DropdownButtonForegroundHovered;
			}
			protected set {
				this._DropdownButtonForegroundHovered = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonBorderHovered {
			get {
				return this._DropdownButtonBorderHovered;
			}
			protected set {
				this._DropdownButtonBorderHovered = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonArrow {
			get {
				return this._DropdownButtonArrow;
			}
			protected set {
				this._DropdownButtonArrow = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonArrowShadowLight {
			get {
				return this._DropdownButtonArrowShadowLight;
			}
			protected set {
				this._DropdownButtonArrowShadowLight = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonArrowShadowDark {
			get {
				return this._DropdownButtonArrowShadowDark;
			}
			protected set {
				this._DropdownButtonArrowShadowDark = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonArrowDisabled {
			get {
				return this._DropdownButtonArrowDisabled;
			}
			protected set {
				this._DropdownButtonArrowDisabled = value;
			}
		}
		
		public System.Drawing.Color DropdownButtonArrowShadowDisabled {
			get {
				return this._DropdownButtonArrowShadowDisabled;
			}
			protected set {
				this._DropdownButtonArrowShadowDisabled = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonBackgroundNormal {
			get {
				return this._SpinButtonBackgroundNormal;
			}
			protected set {
				this._SpinButtonBackgroundNormal = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonForegroundNormal {
			get {
				return this._SpinButtonForegroundNormal;
			}
			protected set {
				this._SpinButtonForegroundNormal = value;
			}
		}
		
		public System.Drawing.Color SpinButtonBorderNormal {
			get {
				return this._SpinButtonBorderNormal;
			}
			protected set {
				this._SpinButtonBorderNormal = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonBackgroundHighlighted {
			get {
				return this._SpinButtonBackgroundHighlighted;
			}
			protected set {
				this._SpinButtonBackgroundHighlighted = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonForegroundHighlighted {
			get {
				return this._SpinButtonForegroundHighlighted;
			}
			protected set {
				this._SpinButtonForegroundHighlighted = value;
			}
		}
		
		public System.Drawing.Color SpinButtonBorderHighlighted {
			get {
				return this._SpinButtonBorderHighlighted;
			}
			protected set {
				this._SpinButtonBorderHighlighted = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonBackgroundPressed {
			get {
				return this._SpinButtonBackgroundPressed;
			}
			protected set {
				this._SpinButtonBackgroundPressed = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonForegroundPressed {
			get {
				return this._SpinButtonForegroundPressed;
			}
			protected set {
				this._SpinButtonForegroundPressed = value;
			}
		}
		
		public System.Drawing.Color SpinButtonBorderPressed {
			get {
				return this._SpinButtonBorderPressed;
			}
			protected set {
				this._SpinButtonBorderPressed = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonBackgroundDisabled {
			get {
				return this._SpinButtonBackgroundDisabled;
			}
			protected set {
				this._SpinButtonBackgroundDisabled = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonForegroundDisabled {
			get {
				return this._SpinButtonForegroundDisabled;
			}
			protected set {
				this._SpinButtonForegroundDisabled = value;
			}
		}
		
		public System.Drawing.Color SpinButtonBorderDisabled {
			get {
				return this._SpinButtonBorderDisabled;
			}
			protected set {
				this._SpinButtonBorderDisabled = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonBackgroundHovered {
			get {
				return this._SpinButtonBackgroundHovered;
			}
			protected set {
				this._SpinButtonBackgroundHovered = value;
			}
		}
		
		public System.Drawing.Drawing2D.ColorBlend SpinButtonForegroundHovered {
			get {
				return this._SpinButtonForegroundHovered;
			}
			protected set {
				this._SpinButtonForegroundHovered = value;
			}
		}
		
		public System.Drawing.Color SpinButtonBorderHovered {
			get {
				return this._SpinButtonBorderHovered;
			}
			protected set {
				this._SpinButtonBorderHovered = value;
			}
		}
		
		public System.Drawing.Image PushButtonImage {
			get {
				return this._PushButtonImage;
			}
			protected set {
				this._PushButtonImage = value;
			}
		}
		
		/// <summary>
		/// A single Color, so it defaults to Color.Empty, not null, when a subclass never sets it.
		/// </summary>
		public System.Drawing.Color Symbol {
			get {
				return this._Symbol;
			}
			protected set {
				this._Symbol = value;
			}
		}
		
		public System.Drawing.Color SymbolDisabled {
			get {
				return this._SymbolDisabled;
			}
			protected set {
				this._SymbolDisabled = value;
			}
		}
		
		public System.Drawing.Image CheckBoxImage {
			get {
				return this._CheckBoxImage;
			}
			protected set {
				this._CheckBoxImage = value;
			}
		}
		
		public System.Drawing.Image MenuHighlightHighlightedImage {
			get {
				return this._MenuHighlightHighlightedImage;
			}
			protected set {
				this._MenuHighlightHighlightedImage = value;
			}
		}
		
		public System.Drawing.Image MenuHighlightDisabledImage {
			get {
				return this._MenuHighlightDisabledImage;
			}
			protected set {
				this._MenuHighlightDisabledImage = value;
			}
		}
		
		public System.Drawing.Image StatusBarGripperImage {
			get {
				return this._StatusBarGripperImage;
			}
			protected set {
				this._StatusBarGripperImage = value;
			}
		}
		
		/// <summary>
		/// The ArrowButton images are stored apart from the four directional arrow images below; a
		/// skin sets the button background and the arrow glyph separately.
		/// </summary>
		public System.Drawing.Image ScrollbarHorizontalArrowButton {
			get {
				return this._ScrollbarHorizontalArrowButton;
			}
			protected set {
				this._ScrollbarHorizontalArrowButton = value;
			}
		}
		
		public System.Drawing.Image ScrollbarVerticalArrowButton {
			get {
				return this._ScrollbarVerticalArrowButton;
			}
			protected set {
				this._ScrollbarVerticalArrowButton = value;
			}
		}
		
		public System.Drawing.Image ScrollbarUpArrowImage {
			get {
				return this._ScrollbarUpArrowImage;
			}
			protected set {
				this._ScrollbarUpArrowImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarDownArrowImage {
			get {
				return this._ScrollbarDownArrowImage;
			}
			protected set {
				this._ScrollbarDownArrowImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarLeftArrowImage {
			get {
				return this._ScrollbarLeftArrowImage;
			}
			protected set {
				this._ScrollbarLeftArrowImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarRightArrowImage {
			get {
				return this._ScrollbarRightArrowImage;
			}
			protected set {
				this._ScrollbarRightArrowImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarHorizontalTrackImage {
			get {
				return this._ScrollbarHorizontalTrackImage;
			}
			protected set {
				this._ScrollbarHorizontalTrackImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarVerticalTrackImage {
			get {
				return this._ScrollbarVerticalTrackImage;
			}
			protected set {
				this._ScrollbarVerticalTrackImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarHorizontalThumbButtonImage {
			get {
				return this._ScrollbarHorizontalThumbButtonImage;
			}
			protected set {
				this._ScrollbarHorizontalThumbButtonImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarVerticalThumbButtonImage {
			get {
				return this._ScrollbarVerticalThumbButtonImage;
			}
			protected set {
				this._ScrollbarVerticalThumbButtonImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarHorizontalGripperImage {
			get {
				return this._ScrollbarHorizontalGripperImage;
			}
			protected set {
				this._ScrollbarHorizontalGripperImage = value;
			}
		}
		
		public System.Drawing.Image ScrollbarVerticalGripperImage {
			get {
				return this._ScrollbarVerticalGripperImage;
			}
			protected set {
				this._ScrollbarVerticalGripperImage = value;
			}
		}
		
		/// <summary>
		/// The only Color among the scroll bar values; every other scroll bar value above is an
		/// Image.
		/// </summary>
		public System.Drawing.Color ScrollbarCornerBackground {
			get {
				return this._ScrollbarCornerBackground;
			}
			protected set {
				this._ScrollbarCornerBackground = value;
			}
		}
		
		/// <summary>
		/// Always searches the assembly that defines SkinBase, not the assembly of the concrete
		/// subclass, so a skin defined in another assembly cannot reach its own resources this way.
		/// The name must be the full manifest resource name. GetManifestResourceStream returns null
		/// when no resource has that name, so callers must check for null. The caller owns the
		/// returned stream and should dispose it once the image or data has been read.
		/// </summary>
		internal System.IO.Stream GetResourceStream(string name) {
			return typeof(SkinBase).Assembly.GetManifestResourceStream(name);
		}
		
		/// <summary>
		/// Static and public, so InitializeSkin can call it while the object is still under
		/// construction. The two arrays are assigned as given and are not checked here. For GDI+
		/// gradient use they should have the same length, with positions rising from 0 to 1. For
		/// example, colors {A, B, C} with positions {0f, 0.5f, 1f} put A at the start, B at the
		/// middle and C at the end of the gradient.
		/// </summary>
		public static System.Drawing.Drawing2D.ColorBlend CreateColorBlend(System.Drawing.Color[] colors, float[] positions) {
			return new System.Drawing.Drawing2D.ColorBlend() {
				Colors = colors,
				Positions = positions
			};
		}
	}
