/*
 * Builds every ribbon drawing value (colors, brushes, integer constants, flags, fonts and glyph
 * images) for a chosen theme color and lightness, and stores them in six sets that each receive
 * this style when it is constructed. Update records the theme pair and calls Refresh. Refresh
 * clears caches and then either rewrites only colors and brushes, or rewrites every category
 * through SetStyleValues. SetStyleColors must run before SetStyleBrushes, because the brush code
 * reads values back out of ColorSet. Changes are grouped by a nesting counter: BeginUpdate raises
 * it, EndUpdate lowers it, and StyleChanged fires only when the outermost batch closes.
 */
using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// <b>[PROTOTYPE]</b> Represents a style that allows users to easily create and modify their own style.
	/// </summary>
	public class RibbonStyle : IDisposable
	{
		/// <summary>
		/// Nesting depth of open update batches; zero means StyleChanged may be raised. BeginUpdate
		/// adds one. EndUpdate removes one, or on the last level resets it to zero and raises the
		/// event. Dispose parks it at one million, so after disposal OnStyleChanged sees a non-zero
		/// value and stays silent; one later EndUpdate only lowers it by one.
		/// </summary>
		private int _counter;
		/// <summary>
		/// Starts as Blue and changes only through the private setter of ThemeColor, which only
		/// Update calls. Refresh does not touch it, so calling Refresh directly with another color
		/// leaves this field holding the color from the last Update.
		/// </summary>
		private ThemeColor _themeColor = ThemeColor.Blue;
		/// <summary>
		/// Starts at the default value of the ThemeLightness enum and, like _themeColor, changes
		/// only when Update runs. It is separate from the public Lightness property, which Refresh
		/// assigns on every call.
		/// </summary>
		private ThemeLightness _themeLightness;

		/// <summary>
		/// Gets or sets whether monochrome icons should be applied over dark themes.
		/// This setting works for built-in icons only.
		/// Note that you may need to customize SVG icons manually in order to change their color. 
		/// </summary>
		public bool ApplyMonochromeIconDarkTheme { get; set; } = true;

		/// <summary>
		/// Gets or sets whether monochrome icons should be applied over dark themes.
		/// </summary>
		public static bool ApplyMonochromeIconForDarkTheme { get; set; } = true;

		/// <summary>
		/// Gets the current version of the  <see cref="T:C1.Win.Ribbon.RibbonStyle" />.
		/// </summary>
		public readonly int Version = 2;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonStyle"/> class.
		/// </summary>
		public RibbonStyle()
		{
			// Each set is handed this instance, so all six refer back to the same style. The six
			// properties are get-only, so these objects are never replaced for the life of the
			// style. The constructor writes no theme values itself; those come from Update or
			// Refresh.
			BrushSet = new StyleBrushSet(this);
			ColorSet = new StyleColorSet(this);
			ConstSet = new StyleConstSet(this);
			FlagSet = new StyleFlagSet(this);
			FontSet = new StyleFontSet(this);
			GlyphSet = new StyleGlyphSet(this);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="RibbonStyle"/> object.
		/// </summary>
		public void Dispose()
		{
			// Setting the counter far above zero keeps OnStyleChanged silent after disposal.
			// EndUpdate only decrements while the value is above one, so close to a million
			// EndUpdate calls would be needed before the event could be raised again.
			_counter = 1000000;
			// Four caches are cleared here. ConstSet and FlagSet have no ClearCache call in this
			// method, so their values can still be read after Dispose.
			BrushSet.ClearCache();
			ColorSet.ClearCache();
			FontSet.ClearCache();
			GlyphSet.ClearCache();
		}

		/// <summary>
		/// Gets a value that indicates whether the current theme is dark.
		/// </summary>
		public bool IsDarkTheme
		{
			get
			{
				// Only Black counts as dark; DarkGray, Colorful and White all return false. The
				// test reads Lightness, which Refresh assigns, so it reflects the last Refresh
				// call, whether or not it came through Update. Before any refresh it compares the
				// enum's default value.
				return Lightness == ThemeLightness.Black;
			}
		}

		/// <summary>
		/// Gets the lightness of the current theme.
		/// </summary>
		public ThemeLightness Lightness { get; private set; }

		/// <summary>
		/// Gets the <see cref="StyleBrushSet"/>.
		/// </summary>
		public StyleBrushSet BrushSet { get; }

		/// <summary>
		/// Gets the <see cref="StyleColorSet"/>.
		/// </summary>
		public StyleColorSet ColorSet { get; }

		/// <summary>
		/// Gets the <see cref="StyleConstSet"/>.
		/// </summary>
		public StyleConstSet ConstSet { get; }

		/// <summary>
		/// Gets the <see cref="StyleFlagSet"/>.
		/// </summary>
		public StyleFlagSet FlagSet { get; }

		/// <summary>
		/// Gets the <see cref="StyleFontSet"/>.
		/// </summary>
		public StyleFontSet FontSet { get; }

		/// <summary>
		/// Gets the <see cref="StyleGlyphSet"/>.
		/// </summary>
		public StyleGlyphSet GlyphSet { get; }

		/// <summary>
		/// Occurs when the <see cref="RibbonStyle"/> has changed.
		/// </summary>
		public event EventHandler StyleChanged;

		/// <summary>
		/// Supresses changed events until calling the <see cref="RibbonStyle.EndUpdate"/> method.
		/// </summary>
		public void BeginUpdate()
		{
			// There is no upper limit and no guard for threads. Each call must be paired with one
			// EndUpdate. Nested pairs just raise the depth further, for example when a caller
			// wraps Refresh, which opens a batch of its own.
			_counter++;
		}

		/// <summary>
		/// Resumes the changed event and raises the <see cref="RibbonStyle.StyleChanged"/> event.
		/// </summary>
		public void EndUpdate()
		{
			// Worked trace: with two nested batches the counter is 2. The inner EndUpdate takes
			// this branch and leaves 1 without raising an event. The outer EndUpdate goes to the
			// else branch, resets the counter to 0 and raises StyleChanged once for the whole
			// batch.
			if (_counter > 1)
			{
				_counter--;
			}
			else
			{
				// A counter of zero means EndUpdate was called with no matching BeginUpdate. The
				// call is then ignored: no event is raised and the counter is not decremented, so
				// this method never drives it below zero.
				if (_counter != 0)
				{
					// The reset must come before OnStyleChanged, because that method raises the
					// event only when the counter is exactly zero. Swapping these two lines would
					// drop the notification.
					_counter = 0;
					OnStyleChanged();
				}
			}
		}

		/// <summary>
		/// Internal, so other types in the assembly can report a change through it. While any batch
		/// is open, or after Dispose, the call does nothing; in a batch, the single notification
		/// comes from the closing EndUpdate instead.
		/// </summary>
		internal void OnStyleChanged()
		{
			// Handlers run synchronously on the calling thread, with this style as sender and
			// empty event arguments. With no subscribers, the null check skips the call.
			if (_counter == 0 && StyleChanged != null) StyleChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Holds the theme color from the last Update call for internal readers. The private setter
		/// means no other type can change it without going through Update.
		/// </summary>
		internal ThemeColor ThemeColor
		{
			get { return _themeColor; }
			private set { _themeColor = value; }
		}

		/// <summary>
		/// Lightness counterpart of ThemeColor, also written only by Update. It can differ from the
		/// public Lightness property, because Refresh changes Lightness but not this value.
		/// </summary>
		internal ThemeLightness ThemeLightness
		{
			get { return _themeLightness; }
			private set { _themeLightness = value; }
		}

		/// <summary>
		/// Updates the <see cref="RibbonStyle"/> using the specified theme color and lightness.
		/// </summary>
		/// <param name="themeColor">The theme color to be applied.</param>
		/// <param name="themeLightness">The theme lightness to be applied.</param>
		public void Update(ThemeColor themeColor, ThemeLightness themeLightness)
		{
			// Both theme values are stored first and then passed straight to Refresh with
			// updateColorsOnly set to true. Update therefore rewrites only colors and brushes;
			// constants, flags, fonts and glyphs keep whatever they held before.
			ThemeColor = themeColor;
			ThemeLightness = themeLightness;
			Refresh(themeColor, themeLightness, true);
		}

		/// <summary>
		/// Refreshes the <see cref="RibbonStyle"/> using the specified theme color, theme lightness and alow to update the style colors only or all settings.
		/// </summary>
		/// <param name="themeColor">The theme color to be applied.</param>
		/// <param name="themeLightness">The theme lightness to be applied.</param>
		/// <param name="updateColorsOnly">Indicates whether to update the style colors only or all settings.  If <b>true</b>, it will update the style colors only.</param>
		public void Refresh(ThemeColor themeColor, ThemeLightness themeLightness, bool updateColorsOnly)
		{
			// Opening a batch makes every write below part of one change. With no outer batch, the
			// counter goes from 0 to 1 and the closing EndUpdate raises StyleChanged once. Inside
			// a caller's batch it goes, for example, from 1 to 2 and back to 1, with no event.
			BeginUpdate();
			// Brush and color caches are cleared on both paths, because both paths rewrite colors
			// and brushes.
			BrushSet.ClearCache();
			ColorSet.ClearCache();
			// Lightness is assigned before the Set calls, and those calls receive the property,
			// which now equals themeLightness.
			Lightness = themeLightness;
			// On the colors-only path, SetStyleColors runs before SetStyleBrushes because several
			// brushes copy values out of ColorSet, such as TabBackground, DisabledText,
			// HotTabBackground and the check mark colors.
			if (updateColorsOnly)
			{
				SetStyleColors(themeColor, Lightness);
				SetStyleBrushes(themeColor, Lightness);
			}
			else
			{
				// The full path also clears the constant, font and glyph caches. It then calls
				// SetStyleValues, which repeats the color and brush steps in the same order and
				// then writes flags, constants, fonts and glyph images. FlagSet has no cache clear
				// here, but SetStyleValues overwrites every flag it uses.
				ConstSet.ClearCache();
				FontSet.ClearCache();
				GlyphSet.ClearCache();

				SetStyleValues(themeColor, Lightness);
			}
			// EndUpdate is reached only if every step above completes. If one of the sets throws,
			// the counter stays one higher than before, and StyleChanged stays silent until a
			// later EndUpdate brings it back to zero.
			EndUpdate();
		}

		/// <summary>
		/// Maps an image palette to the color key that holds its recolor value, and reads that key
		/// from ColorSet on each call, so the result follows the latest refresh. Four palettes have
		/// their own key; any other value falls through to StatusBarImageRecolor.
		/// </summary>
		internal Color GetImageRecolor(StyleImagePalette style)
		{
			switch (style)
			{
				case StyleImagePalette.FormItem: return ColorSet[StyleColor.FormItemImageRecolor];
				case StyleImagePalette.RibbonItem: return ColorSet[StyleColor.RibbonItemImageRecolor];
				case StyleImagePalette.GalleryItem: return ColorSet[StyleColor.GalleryItemImageRecolor];
				case StyleImagePalette.DropDown: return ColorSet[StyleColor.DropDownImageRecolor];
				default: return ColorSet[StyleColor.StatusBarImageRecolor];
			}
		}

		/// <summary>
		/// Rescales theme glyphs and fonts for a DPI change inside one update batch, so listeners
		/// get one StyleChanged when the outermost batch closes. Glyphs are refreshed for toDpi on
		/// every call, but fonts are scaled only when the two DPI values differ. Going from 96 to
		/// 144 updates both; going from 96 to 96 updates glyphs only.
		/// </summary>
		internal void UpdateDpi(int fromDpi, int toDpi, ISupportDpi sizing)
		{
			BeginUpdate();
			// Reads the enum's members at run time, so any member added to StyleGlyph is rescaled
			// here unless it is added to the skip checks below.
			foreach (StyleGlyph glyph in Enum.GetValues(typeof(StyleGlyph)))
			{
				switch (glyph)
				{
					// The switch and the two checks below together pass over six members: None and
					// the Close, Help, Restore, Maximize and Minimize buttons. These are the same
					// six that SetStyleValues skips when loading images.
					case StyleGlyph.None:
					case StyleGlyph.CloseButton:
					case StyleGlyph.HelpButton:
					case StyleGlyph.RestoreButton:
						continue;
				}
				if (glyph == StyleGlyph.MaximizeButton)
					continue;
				if (glyph == StyleGlyph.MinimizeButton)
					continue;

				// Passes the glyph key, its current image from the indexer, the target DPI and the
				// sizing object to GlyphSet, which does the rescaling. fromDpi is not passed, so
				// the set works only from the image it currently holds.
				GlyphSet.UpdateDpi(glyph, GlyphSet[glyph], toDpi, sizing);
			}
			// Skipping fonts when the DPI is unchanged means repeated calls with the same value
			// leave font sizes as they are.
			if (toDpi != fromDpi)
			{
				foreach (StyleFont font in Enum.GetValues(typeof(StyleFont)))
				{
					// Every StyleFont member is visited, and each font item receives both the old
					// and the new DPI so that it can scale from one to the other.
					FontSet[font].UpdateDpi(fromDpi, toDpi);
				}
			}
			// Closes the batch opened at the start of the method; EndUpdate decides whether
			// StyleChanged is raised now.
			EndUpdate();
		}

		/// <summary>
		/// Writes a complete style: colors, then brushes, then flags, integer constants, font
		/// sizes, glyph images, watermark opacity and the bold and italic settings. Only the
		/// colors, brushes and watermark opacity depend on the theme arguments; every other value
		/// written here is the same for all themes. Refresh calls this inside its batch after
		/// clearing caches. A direct call opens no batch of its own.
		/// </summary>
		internal void SetStyleValues(ThemeColor themeColor, ThemeLightness themeLightness)
		{
			// Same order as the colors-only path of Refresh: brushes read values from ColorSet, so
			// the colors must already be written.
			SetStyleColors(themeColor, themeLightness);
			SetStyleBrushes(themeColor, themeLightness);
			// Of the tooltip flags, only the border is switched on; shadow, rounded corners and
			// fading are all written false.
			FlagSet[StyleFlag.TooltipBorder] = true;
			FlagSet[StyleFlag.TooltipShadow] = false;
			FlagSet[StyleFlag.TooltipRoundedCorners] = false;
			FlagSet[StyleFlag.TooltipUseFading] = false;
			// All seven font padding flags are written false, and so are the content area,
			// drop-down corner, bold box border and backstage border flags that follow.
			FlagSet[StyleFlag.TextFontPadding] = false;
			FlagSet[StyleFlag.AppButtonTextFontPadding] = false;
			FlagSet[StyleFlag.TabGroupFontPadding] = false;
			FlagSet[StyleFlag.TabTextFontPadding] = false;
			FlagSet[StyleFlag.GroupTextFontPadding] = false;
			FlagSet[StyleFlag.MenuBoldFontPadding] = false;
			FlagSet[StyleFlag.MenuHeaderFontPadding] = false;
			FlagSet[StyleFlag.ContentAreaShadow] = false;
			FlagSet[StyleFlag.ContentAreaBorder] = false;
			FlagSet[StyleFlag.DropDownCorners] = false;
			FlagSet[StyleFlag.BoxBoldBorder] = false;
			FlagSet[StyleFlag.BackstageElementBorder] = false;
			// Integer constants that are the same for every themeColor and themeLightness. Several
			// match each other: FormButtonHeight and FormTitleHeight are both 34, and
			// MdiChildButtonWidth is also 34.
			ConstSet[StyleConst.FormIconOffsetX] = 6;
			ConstSet[StyleConst.FormIconOffsetY] = 4;
			ConstSet[StyleConst.FormTextOffsetX] = 4;
			ConstSet[StyleConst.FormTextOffsetY] = 8;
			ConstSet[StyleConst.FormButtonOffsetY] = 0;
			ConstSet[StyleConst.FormButtonWidth] = 46;
			ConstSet[StyleConst.FormButtonHeight] = 34;
			ConstSet[StyleConst.MdiChildButtonWidth] = 34;
			ConstSet[StyleConst.FormTitleHeight] = 34;
			ConstSet[StyleConst.MdiFormTitleHeight] = 24;
			// The status bar is 22 high. The two separator constants, 2 and 10, are widths, and
			// the separator padding is 0 horizontally and 1 vertically.
			ConstSet[StyleConst.StatusBarHeight] = 22;
			ConstSet[StyleConst.StatusBarAreaSeparatorWidth] = 2;
			ConstSet[StyleConst.StatusBarSeparatorWidth] = 10;
			ConstSet[StyleConst.StatusBarSeparatorHorizontalPadding] = 0;
			ConstSet[StyleConst.StatusBarSeparatorVerticalPadding] = 1;
			ConstSet[StyleConst.SizingGripAreaWidth] = 12;
			ConstSet[StyleConst.TabGroupTopLineHeight] = 4;
			ConstSet[StyleConst.TabGroupBottomPadding] = 2;
			// The tab area is 28 high and the normal content area is 99 high. The simplified
			// content area below uses 43.
			ConstSet[StyleConst.TabAreaHeight] = 28;
			ConstSet[StyleConst.ContentAreaHeight] = 99;
			ConstSet[StyleConst.SimplifiedContentAreaHeight] = 43;
			ConstSet[StyleConst.GroupButtonBoxSize] = 30;
			ConstSet[StyleConst.MoreMenuItemHeight] = 25;
			// The three item heights are 23, 38 and 69. ExpandedMediumGalleryHeight, further down,
			// reuses 38, the medium item height.
			ConstSet[StyleConst.SmallItemHeight] = 23;
			ConstSet[StyleConst.MediumItemHeight] = 38;
			ConstSet[StyleConst.LargeItemHeight] = 69;
			ConstSet[StyleConst.CheckBoxSize] = 13;
			ConstSet[StyleConst.RadioMarkSize] = 7;
			ConstSet[StyleConst.ItemSeparatorWidth] = 1;
			ConstSet[StyleConst.QatItemHeight] = 30;
			ConstSet[StyleConst.ProgressBarPadding] = 2;
			ConstSet[StyleConst.TrackBarThumbWidth] = 5;
			ConstSet[StyleConst.TrackBarThumbHeight] = 11;
			ConstSet[StyleConst.TrackBarTickWidth] = 1;
			ConstSet[StyleConst.TrackBarTickHeight] = 5;
			ConstSet[StyleConst.GripPanelHeight] = 7;
			ConstSet[StyleConst.StackScrollButtonHeight] = 12;
			ConstSet[StyleConst.ExpandedMediumGalleryHeight] = 38;
			ConstSet[StyleConst.ExpandedGalleryHeight] = 64;
			ConstSet[StyleConst.ExpandedGalleryPadding] = 1;
			ConstSet[StyleConst.GalleryButtonWidth] = 15;
			ConstSet[StyleConst.MenuSeparatorLeftPadding] = 32;
			ConstSet[StyleConst.LargeMenuSeparatorLeftPadding] = 41;
			ConstSet[StyleConst.QatIndent] = 5;
			ConstSet[StyleConst.SimplifiedEditPadding] = 4;
			// From here on, the corner, margin, element border, toolbar spacing and scroll bar
			// constants are all written as zero. TabLineHeight is 3, TabLineHotHeight is 0 and
			// QatDropDownPadding is 3.
			ConstSet[StyleConst.ContentAreaCorners] = 0;
			ConstSet[StyleConst.ContentAreaMarginsLeftRight] = 0;
			ConstSet[StyleConst.ContentAreaMarginsTopBottom] = 0;
			ConstSet[StyleConst.TabLineHeight] = 3;
			ConstSet[StyleConst.TabLineHotHeight] = 0;
			ConstSet[StyleConst.SmallElementCorners] = 0;
			ConstSet[StyleConst.LargeElementCorners] = 0;
			ConstSet[StyleConst.TabArrowMargins] = 0;
			ConstSet[StyleConst.ElementBorder] = 0;
			ConstSet[StyleConst.ToolBarChildSpacing] = 0;
			ConstSet[StyleConst.QatDropDownPadding] = 3;
			ConstSet[StyleConst.ScrollBarCorners] = 0;
			ConstSet[StyleConst.ScrollBarMargins] = 0;

			// Most fonts get a MaxSize and a Size as a pair. The pairs are 12 and 9 for the form
			// title, text and group text fonts, and 14 and 10 for the application button, tab
			// group and tab fonts.
			FontSet[StyleFont.FormTitle].MaxSize = 12f;
			FontSet[StyleFont.FormTitle].Size = 9F;
			FontSet[StyleFont.Text].MaxSize = 12f;
			FontSet[StyleFont.Text].Size = 9F;
			FontSet[StyleFont.AppButtonText].MaxSize = 14f;
			FontSet[StyleFont.AppButtonText].Size = 10F;
			FontSet[StyleFont.AppButtonHotText].MaxSize = 14f;
			FontSet[StyleFont.AppButtonHotText].Size = 10F;
			FontSet[StyleFont.TabGroup].MaxSize = 14f;
			FontSet[StyleFont.TabGroup].Size = 10F;
			FontSet[StyleFont.TabText].MaxSize = 14f;
			FontSet[StyleFont.TabText].Size = 10F;
			FontSet[StyleFont.TabHotText].MaxSize = 14f;
			FontSet[StyleFont.TabHotText].Size = 10F;
			// TabSelectedText receives two Size writes and no MaxSize; the second write leaves its
			// Size at 10. FontSample, two lines below, gets only a Size of 12.
			FontSet[StyleFont.TabSelectedText].Size = 14f;
			FontSet[StyleFont.TabSelectedText].Size = 10F;
			FontSet[StyleFont.GroupText].MaxSize = 12f;
			FontSet[StyleFont.GroupText].Size = 9F;
			FontSet[StyleFont.FontSample].Size = 12f;

			// Loads a built-in image for every StyleGlyph member except the six skipped below,
			// which are the same six that UpdateDpi leaves alone.
			foreach (StyleGlyph glyph in Enum.GetValues(typeof(StyleGlyph)))
			{
				switch (glyph)
				{
					case StyleGlyph.None:
					case StyleGlyph.CloseButton:
					case StyleGlyph.HelpButton:
					case StyleGlyph.MaximizeButton:
					case StyleGlyph.MinimizeButton:
					case StyleGlyph.RestoreButton:
						continue;
				}

				// The resource name is built from the enum member's name: a member named Example
				// would be looked up as Office2019.Example.png. Renaming a StyleGlyph member
				// therefore changes which resource it loads.
				GlyphSet.Update(glyph, ImageUtil.GetC1Image($@"Office2019.{glyph}.png"), true);
			}

			// Opacity depends only on lightness: Black 12, DarkGray 15, Colorful 16, White 8. Any
			// other lightness value leaves WatermarkOpacity unwritten, and on the Refresh path its
			// cache was just cleared.
			switch (themeLightness)
			{
				case ThemeLightness.Black: ConstSet[StyleConst.WatermarkOpacity] = 12; break;
				case ThemeLightness.DarkGray: ConstSet[StyleConst.WatermarkOpacity] = 15; break;
				case ThemeLightness.Colorful: ConstSet[StyleConst.WatermarkOpacity] = 16; break;
				case ThemeLightness.White: ConstSet[StyleConst.WatermarkOpacity] = 8; break;
			}
			// The tooltip gradient constant is 0 for every theme.
			ConstSet[StyleConst.TooltipGradient] = 0;

			// Font styles are written after the sizes. The hot application button font, the hot
			// and selected tab fonts and the two menu fonts become bold, and the tooltip font is
			// set to non-italic.
			FontSet[StyleFont.AppButtonHotText].Bold = true;
			FontSet[StyleFont.TabHotText].Bold = true;
			FontSet[StyleFont.TabSelectedText].Bold = true;
			FontSet[StyleFont.MenuBold].Bold = true;
			FontSet[StyleFont.MenuHeader].Bold = true;
			FontSet[StyleFont.Tooltip].Italic = false;
		}

		/// <summary>
		/// Fills ColorSet in four stages: values shared by every theme; one large branch per
		/// lightness, each with an inner switch on themeColor; assignments that use the locals
		/// chosen by the branch; and the contextual tab colors. Later writes override earlier ones,
		/// so a key written in the shared stage and again in a branch ends with the branch value.
		/// SetStyleBrushes reads several of the values left here.
		/// </summary>
		private void SetStyleColors(ThemeColor themeColor, ThemeLightness themeLightness)
		{
			// Shared defaults. Some are overwritten later. The Black and DarkGray switches replace
			// AppMenuItemHotText and AppMenuItemPressedText, and both of those branches replace
			// GroupButtonBoxBorder, so the values set here for those keys remain only under
			// Colorful and White.
			ColorSet[StyleColor.TabCaptionHotBorder] = Color.Transparent;
			ColorSet[StyleColor.FormHotCloseButton] = Color.White;
			ColorSet[StyleColor.FormPressedCloseButton] = Color.White;
			ColorSet[StyleColor.FormInactiveHotCloseButton] = Color.White;
			ColorSet[StyleColor.AppMenuItemText] = Color.White;
			ColorSet[StyleColor.AppMenuItemHotText] = Color.White;
			ColorSet[StyleColor.AppMenuItemPressedText] = Color.White;
			ColorSet[StyleColor.AppMenuItemDisabledText] = Color.FromArgb(0xFF, 0xB1, 0xB1, 0xB1);
			ColorSet[StyleColor.AppMenuTabGlyph] = Color.FromArgb(0xFF, 0xD4, 0xD4, 0xD4);
			ColorSet[StyleColor.GroupButtonBoxBorder] = Color.FromArgb(0xFF, 0xC6, 0xC6, 0xC6);

			// All four start empty and each lightness branch assigns them. textColor,
			// formGlyphColor and tabCaptionBorderColor are read after the branches to fill the
			// form glyph, app menu glyph and tab caption border keys. accentColor is read inside
			// the Colorful and White branches. A lightness that matches no branch leaves them
			// empty, and those keys are written as Color.Empty.
			Color accentColor = Color.Empty;
			Color textColor = Color.Empty;
			Color formGlyphColor = Color.Empty;
			Color tabCaptionBorderColor = Color.Empty;

			// The Black branch names its palette first. Many keys share one local, so changing
			// glyph, hotGlyph, gray80, border or the other locals recolors a whole family of keys
			// at once.
			if (themeLightness == ThemeLightness.Black)
			{
				Color gray10 = Color.FromArgb(255, 10, 10, 10);
				Color gray38 = Color.FromArgb(255, 38, 38, 38);
				Color gray54 = Color.FromArgb(255, 54, 54, 54);
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray80 = Color.FromArgb(255, 80, 80, 80);
				Color gray177 = Color.FromArgb(255, 177, 177, 177);
				accentColor = gray54;
				// Chained assignment: both textColor and tabCaptionBorderColor become White, and
				// tabCaptionBorderColor is later written into TabCaptionBorder after the branches.
				textColor = tabCaptionBorderColor = Color.White;
				formGlyphColor = Color.White;
				Color tabBackground = Color.FromArgb(255, 50, 49, 48);
				Color gray94 = Color.FromArgb(255, 94, 94, 94);
				Color disabledText = Color.FromArgb(255, 96, 94, 92);
				Color glyph = Color.FromArgb(255, 210, 210, 210);
				Color hotGlyph = Color.White;
				Color separator = Color.FromArgb(255, 72, 70, 68);
				Color border = Color.FromArgb(255, 104, 104, 104);
				Color gray240 = Color.FromArgb(255, 240, 240, 240);
				Color gray136 = Color.FromArgb(255, 136, 136, 136);
				Color boxText = Color.FromArgb(255, 218, 218, 218);
				Color buttonBoxBorder = Color.FromArgb(255, 96, 94, 92);
				Color toggledBorder = Color.FromArgb(255, 72, 70, 68);
				Color hotToggledBorder = Color.FromArgb(255, 96, 94, 92);
				Color scrollBarBorder = Color.FromArgb(255, 59, 59, 59);

				// StatusBarBorder gets the same literal value in the Black and DarkGray branches.
				ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
				ColorSet[StyleColor.AppMenuTabLine] = gray177;
				ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
				ColorSet[StyleColor.AppButtonHotText] = textColor;
				ColorSet[StyleColor.AppButtonPressedText] = textColor;
				ColorSet[StyleColor.AppButtonText] = textColor;
				ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = gray80;
				ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
				ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = hotGlyph;
				ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
				// BoxDisabledBackground reuses disabledText rather than a gray of its own, and
				// every lightness branch follows the same pattern.
				ColorSet[StyleColor.BoxBackground] = gray68;
				ColorSet[StyleColor.BoxBorder] = border;
				ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
				ColorSet[StyleColor.BoxDisabledBorder] = gray68;
				ColorSet[StyleColor.BoxDisabledText] = gray68;
				ColorSet[StyleColor.BoxDropDownArrow] = glyph;
				ColorSet[StyleColor.BoxDropDownArrowDisabled] = gray68;
				ColorSet[StyleColor.BoxSuggestedText] = gray68;
				ColorSet[StyleColor.BoxText] = boxText;
				ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxDisabledBorder] = gray68;
				ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
				ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
				ColorSet[StyleColor.CalendarArrowGlyphHot] = hotGlyph;
				ColorSet[StyleColor.CalendarArrowGlyphPressed] = hotGlyph;
				ColorSet[StyleColor.CalendarHeaderText] = gray240;
				ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.CalendarText] = gray240;
				ColorSet[StyleColor.CalendarTextInactive] = disabledText;
				// Unlike most keys in this branch, the normal and hot check box borders use
				// literal values instead of named locals.
				ColorSet[StyleColor.CheckBoxBorder] = Color.FromArgb(0xFF, 0x9E, 0x9E, 0x9E);
				ColorSet[StyleColor.CheckBoxDisabledBorder] = gray80;
				ColorSet[StyleColor.CheckBoxHotBorder] = Color.FromArgb(0xFF, 0xAE, 0xAE, 0xAE);
				ColorSet[StyleColor.CheckMark] = glyph;
				ColorSet[StyleColor.CheckMarkDisabled] = gray80;
				ColorSet[StyleColor.CheckMarkHot] = hotGlyph;
				ColorSet[StyleColor.CheckMarkPressed] = hotGlyph;
				ColorSet[StyleColor.DisabledSubmenuArrow] = gray80;
				ColorSet[StyleColor.DisabledTabText] = disabledText;
				ColorSet[StyleColor.DisabledText] = disabledText;
				ColorSet[StyleColor.DropDownArrow] = glyph;
				ColorSet[StyleColor.DropDownArrowDisabled] = gray80;
				ColorSet[StyleColor.DropDownArrowHot] = glyph;
				ColorSet[StyleColor.DropDownArrowPressed] = glyph;
				ColorSet[StyleColor.DropDownBackground] = gray54;
				ColorSet[StyleColor.DropDownBorder] = gray94;
				ColorSet[StyleColor.DropDownDisabledText] = gray136;
				ColorSet[StyleColor.DropDownHotText] = gray240;
				ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 78, 78, 78);
				ColorSet[StyleColor.DropDownPressedText] = gray240;
				ColorSet[StyleColor.DropDownText] = gray240;
				ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.FromArgb(255, 210, 210, 210);
				ColorSet[StyleColor.FormActiveBorder] = Color.FromArgb(255, 121, 119, 117);
				ColorSet[StyleColor.FormActiveTitleText] = Color.White;
				ColorSet[StyleColor.FormAppMenuDisabledGlyph] = gray80;
				ColorSet[StyleColor.FormBackground] = gray38;
				ColorSet[StyleColor.FormDisabledGlyph] = gray80;
				ColorSet[StyleColor.FormDropDownArrowDisabled] = gray80;
				ColorSet[StyleColor.FormInactiveAppMenuTitleText] = gray177;
				ColorSet[StyleColor.FormInactiveBorder] = gray10;
				ColorSet[StyleColor.FormInactiveGlyph] = gray177;
				ColorSet[StyleColor.FormInactiveTitleText] = gray177;
				ColorSet[StyleColor.FormItemDisabledText] = gray136;
				ColorSet[StyleColor.FormItemText] = gray240;
				ColorSet[StyleColor.FormTitleLine] = gray10;
				ColorSet[StyleColor.GalleryItemHotText] = gray240;
				ColorSet[StyleColor.GalleryItemPressedText] = gray240;
				ColorSet[StyleColor.GalleryItemText] = gray240;
				// The generic glyph keys follow the usual pattern of this branch: normal uses
				// glyph, disabled uses gray80, and hot and pressed both use hotGlyph.
				ColorSet[StyleColor.Glyph] = glyph;
				ColorSet[StyleColor.GlyphDisabled] = gray80;
				ColorSet[StyleColor.GlyphHot] = hotGlyph;
				ColorSet[StyleColor.GlyphPressed] = hotGlyph;
				ColorSet[StyleColor.GroupCaptionText] = textColor;
				ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
				ColorSet[StyleColor.GroupPopupBorder] = border;
				ColorSet[StyleColor.GroupSeparator] = separator;
				ColorSet[StyleColor.GroupButtonBoxBorder] = border;
				ColorSet[StyleColor.HotSubmenuArrow] = hotGlyph;
				ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 72, 70, 68);
				ColorSet[StyleColor.HotTabText] = textColor;
				ColorSet[StyleColor.HotText] = textColor;
				// ToggledBorder uses toggledBorder, while the hot and pressed toggled borders both
				// use hotToggledBorder.
				ColorSet[StyleColor.ToggledBorder] = toggledBorder;
				ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ItemSeparator] = separator;
				// Key tips use the same background and black text in Black and DarkGray. Colorful
				// and White switch to gray82 with white text.
				ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
				ColorSet[StyleColor.KeyTipText] = Color.Black;
				ColorSet[StyleColor.MenuBoldText] = gray240;
				ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
				ColorSet[StyleColor.MenuCheckMark] = glyph;
				ColorSet[StyleColor.MenuDropDownArrow] = glyph;
				ColorSet[StyleColor.MenuDropDownArrowDisabled] = gray80;
				ColorSet[StyleColor.MenuHeaderText] = Color.FromArgb(255, 235, 235, 235);
				ColorSet[StyleColor.PressedSubmenuArrow] = hotGlyph;
				ColorSet[StyleColor.PressedText] = textColor;
				ColorSet[StyleColor.RibbonProgressBorder] = border;
				ColorSet[StyleColor.RibbonProgressDisabledBorder] = gray68;
				ColorSet[StyleColor.RibbonTrackBar] = textColor;
				ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
				ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = gray80;
				ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
				ColorSet[StyleColor.RibbonTrackBarHotGlyph] = hotGlyph;
				ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = hotGlyph;
				// The three scroll bar arrow keys share one literal. The scroll bar borders share
				// scrollBarBorder, except the hot and pressed thumb borders, which take their own
				// value.
				ColorSet[StyleColor.ScrollBarArrow] = Color.FromArgb(0xFF, 0x99, 0x99, 0x99);
				ColorSet[StyleColor.ScrollBarArrowHot] = Color.FromArgb(0xFF, 0x99, 0x99, 0x99);
				ColorSet[StyleColor.ScrollBarArrowPressed] = Color.FromArgb(0xFF, 0x99, 0x99, 0x99);
				ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
				ColorSet[StyleColor.ScrollBarButtonHotBorder] = scrollBarBorder;
				ColorSet[StyleColor.ScrollBarButtonPressedBorder] = scrollBarBorder;
				ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
				ColorSet[StyleColor.ScrollBarThumbHotBorder] = Color.FromArgb(255, 16, 16, 16);
				ColorSet[StyleColor.ScrollBarThumbPressedBorder] = Color.FromArgb(255, 16, 16, 16);
				ColorSet[StyleColor.SelectedTabText] = textColor;
				ColorSet[StyleColor.StackScrollArrow] = glyph;
				ColorSet[StyleColor.StackScrollHotArrow] = hotGlyph;
				ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
				ColorSet[StyleColor.StatusBarHotText] = textColor;
				ColorSet[StyleColor.StatusBarPressedText] = textColor;
				ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
				ColorSet[StyleColor.StatusBarText] = textColor;
				ColorSet[StyleColor.StatusDropDownArrow] = glyph;
				ColorSet[StyleColor.StatusDropDownArrowDisabled] = gray80;
				ColorSet[StyleColor.StatusDropDownArrowHot] = hotGlyph;
				ColorSet[StyleColor.StatusDropDownArrowPressed] = hotGlyph;
				ColorSet[StyleColor.StatusProgressBorder] = border;
				ColorSet[StyleColor.StatusProgressDisabledBorder] = gray68;
				ColorSet[StyleColor.StatusTrackBar] = glyph;
				ColorSet[StyleColor.StatusTrackBarDisabled] = gray68;
				ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = gray68;
				ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
				// StatusDropDownArrowPressed was already set to hotGlyph a few lines above; this
				// write assigns the same value again, so the result does not change.
				ColorSet[StyleColor.StatusDropDownArrowPressed] = hotGlyph;
				ColorSet[StyleColor.SubmenuArrow] = glyph;
				ColorSet[StyleColor.TabBackground] = tabBackground;
				ColorSet[StyleColor.TabBorder] = tabBackground;
				ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
				ColorSet[StyleColor.TabText] = textColor;
				ColorSet[StyleColor.Text] = textColor;
				ColorSet[StyleColor.ToggledText] = textColor;
				ColorSet[StyleColor.ToolBarArrow] = glyph;
				ColorSet[StyleColor.ToolBarArrowDisabled] = gray80;
				ColorSet[StyleColor.ToolBarArrowHot] = hotGlyph;
				ColorSet[StyleColor.ToolBarArrowPressed] = hotGlyph;
				ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
				ColorSet[StyleColor.ToolBarHotText] = textColor;
				ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
				ColorSet[StyleColor.ToolBarHotToggledBorder] = border;
				ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ToolBarPressedText] = textColor;
				ColorSet[StyleColor.ToolBarText] = textColor;
				ColorSet[StyleColor.ToolBarToggledText] = textColor;
				ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
				ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = border;
				// The tooltip background and border are literals, and TooltipText takes gray38.
				ColorSet[StyleColor.TooltipBackground] = Color.FromArgb(0xFF, 0xEB, 0xEB, 0xEB);
				ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(0xFF, 0xBE, 0xBE, 0xBE);
				ColorSet[StyleColor.TooltipText] = gray38;

				// In Black, only five keys depend on themeColor: the two app menu item text
				// colors, the hot and pressed status track bar glyphs, and BoxHotBorder.
				// BoxHotBorder is the same gray for every accent except Red and Violet. A
				// themeColor that matches no case writes none of the five; BoxFocusedBorder later
				// copies whatever BoxHotBorder then holds.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x00, 0x78, 0xD4);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x10, 0x6E, 0xBE);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x2B, 0x88, 0xD8);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x2B, 0x88, 0xD8);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Blue:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3C, 0x65, 0xA4);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x2B, 0x57, 0x9A);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x4A, 0x78, 0xB0);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x4A, 0x78, 0xB0);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Green:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x21, 0x73, 0x46);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Orange:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0xC7, 0x50, 0x33);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0xAD, 0x47, 0x2A);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0xE8, 0x6E, 0x58);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0xE8, 0x6E, 0x58);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Orchid:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x99, 0x53, 0xC0);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x77, 0x19, 0xAA);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x99, 0x53, 0xC0);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x99, 0x53, 0xC0);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Red:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x21, 0x73, 0x46);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xA4, 0x37, 0x3A);
						break;
					case ThemeColor.Teal:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3E, 0x94, 0x8A);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x07, 0x75, 0x68);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0xB5, 0xB5, 0xB5);
						break;
					case ThemeColor.Violet:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x87, 0x52, 0xA5);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x6A, 0x38, 0x89);
						ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(0xFF, 0x4E, 0x96, 0x68);
						ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(0xFF, 0x73, 0xB8, 0xAE);
						break;
				}
			}
			else if (themeLightness == ThemeLightness.DarkGray)
			{
				// The DarkGray branch pairs a dark textColor with light box, drop-down and tooltip
				// backgrounds. The chained assignment below makes accentColor and
				// tabCaptionBorderColor both gray38.
				Color gray16 = Color.FromArgb(255, 16, 16, 16);
				Color gray38 = Color.FromArgb(255, 38, 38, 38);
				Color gray48 = Color.FromArgb(255, 48, 48, 48);
				Color gray54 = Color.FromArgb(255, 54, 54, 54);
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray69 = Color.FromArgb(255, 69, 69, 69);
				Color gray80 = Color.FromArgb(255, 80, 80, 80);
				Color gray96 = Color.FromArgb(255, 96, 96, 96);
				Color gray102 = Color.FromArgb(255, 102, 102, 102);
				Color gray128 = Color.FromArgb(255, 128, 128, 128);
				Color gray136 = Color.FromArgb(255, 136, 136, 136);
				Color gray190 = Color.FromArgb(255, 190, 190, 190);
				Color gray212 = Color.FromArgb(255, 212, 212, 212);
				Color gray240 = Color.FromArgb(255, 240, 240, 240);
				accentColor = tabCaptionBorderColor = gray38;
				textColor = Color.FromArgb(255, 37, 36, 35);
				formGlyphColor = Color.White;
				// tabBackground fills TabBackground, TabBorder, SplitButtonHotBackground and
				// StatusBarSeparator. Through TabBackground it also reaches five brushes in
				// SetStyleBrushes.
				Color tabBackground = Color.FromArgb(255, 190, 187, 184);
				Color dropDownBorder = Color.FromArgb(255, 172, 172, 172);
				Color inactiveText = Color.FromArgb(255, 177, 177, 177);
				Color disabledText = Color.FromArgb(255, 121, 119, 117);
				Color separator = Color.FromArgb(255, 121, 119, 117);
				Color buttonBoxBorder = Color.FromArgb(255, 161, 159, 157);
				Color toggledBorder = Color.FromArgb(255, 151, 149, 147);
				Color hotToggledBorder = Color.FromArgb(255, 138, 136, 134);

				ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
				ColorSet[StyleColor.AppMenuTabLine] = gray102;
				ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
				ColorSet[StyleColor.AppButtonHotText] = textColor;
				ColorSet[StyleColor.AppButtonPressedText] = textColor;
				ColorSet[StyleColor.AppButtonText] = textColor;
				ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = gray128;
				// Most glyph-like keys in this branch (submenu arrows, check marks, drop-down
				// arrows and generic glyphs) use gray48 for the normal, hot and pressed states
				// alike, and gray128 when disabled.
				ColorSet[StyleColor.AppMenuHotSubmenuArrow] = gray48;
				ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = gray48;
				ColorSet[StyleColor.AppMenuSubmenuArrow] = gray48;
				ColorSet[StyleColor.BoxBackground] = gray212;
				ColorSet[StyleColor.BoxBorder] = gray128;
				ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
				ColorSet[StyleColor.BoxDisabledBorder] = gray136;
				ColorSet[StyleColor.BoxDisabledText] = gray136;
				ColorSet[StyleColor.BoxDropDownArrow] = gray48;
				ColorSet[StyleColor.BoxDropDownArrowDisabled] = gray136;
				ColorSet[StyleColor.BoxSuggestedText] = gray136;
				ColorSet[StyleColor.BoxText] = gray38;
				ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxDisabledBorder] = gray136;
				ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
				ColorSet[StyleColor.CalendarArrowGlyph] = gray48;
				ColorSet[StyleColor.CalendarArrowGlyphHot] = gray48;
				ColorSet[StyleColor.CalendarArrowGlyphPressed] = gray48;
				ColorSet[StyleColor.CalendarHeaderText] = gray68;
				ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.CalendarText] = gray68;
				ColorSet[StyleColor.CalendarTextInactive] = disabledText;
				ColorSet[StyleColor.CheckBoxBorder] = gray69;
				ColorSet[StyleColor.CheckBoxDisabledBorder] = gray128;
				ColorSet[StyleColor.CheckBoxHotBorder] = gray80;
				ColorSet[StyleColor.CheckMark] = gray48;
				ColorSet[StyleColor.CheckMarkDisabled] = gray128;
				ColorSet[StyleColor.CheckMarkHot] = gray48;
				ColorSet[StyleColor.CheckMarkPressed] = gray48;
				ColorSet[StyleColor.DisabledSubmenuArrow] = gray128;
				ColorSet[StyleColor.DisabledTabText] = disabledText;
				ColorSet[StyleColor.DisabledText] = disabledText;
				ColorSet[StyleColor.DropDownArrow] = gray48;
				ColorSet[StyleColor.DropDownArrowDisabled] = gray128;
				ColorSet[StyleColor.DropDownArrowHot] = gray48;
				ColorSet[StyleColor.DropDownArrowPressed] = gray48;
				ColorSet[StyleColor.DropDownBackground] = gray240;
				ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
				ColorSet[StyleColor.DropDownDisabledText] = gray136;
				ColorSet[StyleColor.DropDownHotText] = gray68;
				ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
				ColorSet[StyleColor.DropDownPressedText] = gray68;
				ColorSet[StyleColor.DropDownText] = gray68;
				ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.White;
				ColorSet[StyleColor.FormActiveBorder] = gray68;
				ColorSet[StyleColor.FormActiveTitleText] = Color.White;
				ColorSet[StyleColor.FormAppMenuDisabledGlyph] = gray128;
				ColorSet[StyleColor.FormBackground] = gray102;
				ColorSet[StyleColor.FormDisabledGlyph] = gray128;
				ColorSet[StyleColor.FormDropDownArrowDisabled] = gray128;
				ColorSet[StyleColor.FormInactiveAppMenuTitleText] = inactiveText;
				ColorSet[StyleColor.FormInactiveBorder] = gray68;
				ColorSet[StyleColor.FormInactiveGlyph] = inactiveText;
				ColorSet[StyleColor.FormInactiveTitleText] = inactiveText;
				ColorSet[StyleColor.FormItemDisabledText] = gray136;
				ColorSet[StyleColor.FormItemText] = gray68;
				ColorSet[StyleColor.FormTitleLine] = gray68;
				ColorSet[StyleColor.GalleryItemHotText] = gray68;
				ColorSet[StyleColor.GalleryItemPressedText] = gray68;
				ColorSet[StyleColor.GalleryItemText] = gray68;
				ColorSet[StyleColor.Glyph] = gray48;
				ColorSet[StyleColor.GlyphDisabled] = gray128;
				ColorSet[StyleColor.GlyphHot] = gray48;
				ColorSet[StyleColor.GlyphPressed] = gray48;
				ColorSet[StyleColor.GroupCaptionText] = textColor;
				ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
				ColorSet[StyleColor.GroupPopupBorder] = gray128;
				ColorSet[StyleColor.GroupSeparator] = separator;
				ColorSet[StyleColor.GroupButtonBoxBorder] = gray128;
				ColorSet[StyleColor.HotSubmenuArrow] = gray48;
				ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 200, 198, 196);
				ColorSet[StyleColor.HotTabText] = textColor;
				ColorSet[StyleColor.HotText] = textColor;
				// Unlike Black, ToggledBorder takes hotToggledBorder here. toggledBorder is kept
				// for the toolbar and config toolbar keys further down.
				ColorSet[StyleColor.ToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ItemSeparator] = separator;
				ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
				ColorSet[StyleColor.KeyTipText] = Color.Black;
				ColorSet[StyleColor.MenuBoldText] = gray68;
				ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
				ColorSet[StyleColor.MenuCheckMark] = gray48;
				ColorSet[StyleColor.MenuDropDownArrow] = gray48;
				ColorSet[StyleColor.MenuDropDownArrowDisabled] = gray128;
				ColorSet[StyleColor.MenuHeaderText] = gray96;
				ColorSet[StyleColor.PressedSubmenuArrow] = gray48;
				ColorSet[StyleColor.PressedText] = textColor;
				ColorSet[StyleColor.RibbonProgressBorder] = gray128;
				ColorSet[StyleColor.RibbonProgressDisabledBorder] = gray128;
				ColorSet[StyleColor.RibbonTrackBar] = textColor;
				ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
				ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = gray128;
				ColorSet[StyleColor.RibbonTrackBarGlyph] = gray48;
				ColorSet[StyleColor.RibbonTrackBarHotGlyph] = gray48;
				ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = gray48;
				ColorSet[StyleColor.ScrollBarArrow] = gray48;
				ColorSet[StyleColor.ScrollBarArrowHot] = gray48;
				ColorSet[StyleColor.ScrollBarArrowPressed] = gray48;
				ColorSet[StyleColor.ScrollBarButtonBorder] = gray54;
				ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray16;
				ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray16;
				ColorSet[StyleColor.ScrollBarThumbBorder] = gray54;
				ColorSet[StyleColor.ScrollBarThumbHotBorder] = gray16;
				ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray16;
				ColorSet[StyleColor.SelectedTabText] = textColor;
				ColorSet[StyleColor.StackScrollArrow] = gray48;
				ColorSet[StyleColor.StackScrollHotArrow] = gray48;
				ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
				ColorSet[StyleColor.StatusBarHotText] = textColor;
				ColorSet[StyleColor.StatusBarPressedText] = textColor;
				ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
				ColorSet[StyleColor.StatusBarText] = textColor;
				ColorSet[StyleColor.StatusDropDownArrow] = gray48;
				ColorSet[StyleColor.StatusDropDownArrowDisabled] = gray128;
				ColorSet[StyleColor.StatusDropDownArrowHot] = gray48;
				ColorSet[StyleColor.StatusDropDownArrowPressed] = gray48;
				ColorSet[StyleColor.StatusProgressBorder] = gray128;
				ColorSet[StyleColor.StatusProgressDisabledBorder] = gray128;
				ColorSet[StyleColor.StatusTrackBar] = gray48;
				ColorSet[StyleColor.StatusTrackBarDisabled] = gray128;
				ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = gray128;
				ColorSet[StyleColor.StatusTrackBarGlyph] = gray48;
				ColorSet[StyleColor.StatusDropDownArrowPressed] = gray48;
				ColorSet[StyleColor.SubmenuArrow] = gray48;
				ColorSet[StyleColor.TabBackground] = tabBackground;
				ColorSet[StyleColor.TabBorder] = tabBackground;
				ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
				ColorSet[StyleColor.TabText] = textColor;
				ColorSet[StyleColor.Text] = textColor;
				ColorSet[StyleColor.ToggledText] = textColor;
				ColorSet[StyleColor.ToolBarArrow] = gray48;
				ColorSet[StyleColor.ToolBarArrowDisabled] = gray128;
				ColorSet[StyleColor.ToolBarArrowHot] = gray48;
				ColorSet[StyleColor.ToolBarArrowPressed] = gray48;
				ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
				ColorSet[StyleColor.ToolBarHotText] = textColor;
				ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
				ColorSet[StyleColor.ToolBarHotToggledBorder] = gray128;
				ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ToolBarPressedText] = textColor;
				ColorSet[StyleColor.ToolBarText] = textColor;
				ColorSet[StyleColor.ToolBarToggledText] = textColor;
				ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
				ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = gray128;
				ColorSet[StyleColor.TooltipBackground] = gray240;
				ColorSet[StyleColor.TooltipBorder] = gray190;
				ColorSet[StyleColor.TooltipText] = gray38;
				// These three keys are set once for all accents in DarkGray, while the Black
				// branch sets them inside its themeColor switch.
				ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 138, 136, 134);
				ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 151, 149, 147);
				ColorSet[StyleColor.BoxHotBorder] = gray80;

				// In DarkGray the accent changes only the two app menu item text colors, and each
				// case writes the same values as the matching case of the Black branch.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x00, 0x78, 0xD4);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x10, 0x6E, 0xBE);
						break;
					case ThemeColor.Blue:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3C, 0x65, 0xA4);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x2B, 0x57, 0x9A);
						break;
					case ThemeColor.Green:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x21, 0x73, 0x46);
						break;
					case ThemeColor.Orange:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0xC7, 0x50, 0x33);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0xAD, 0x47, 0x2A);
						break;
					case ThemeColor.Orchid:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x99, 0x53, 0xC0);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x77, 0x19, 0xAA);
						break;
					case ThemeColor.Red:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3F, 0x81, 0x59);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x21, 0x73, 0x46);
						break;
					case ThemeColor.Teal:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x3E, 0x94, 0x8A);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x07, 0x75, 0x68);
						break;
					case ThemeColor.Violet:
						ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(0xFF, 0x87, 0x52, 0xA5);
						ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(0xFF, 0x6A, 0x38, 0x89);
						break;
				}
			}
			else if (themeLightness == ThemeLightness.Colorful)
			{
				// The Colorful branch uses light grays and takes its accent from the themeColor
				// switch near the end. accentColor, tabCaptionBorderColor, AppMenuTabLine and
				// several form keys are written only once a case matches.
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray80 = Color.FromArgb(255, 80, 80, 80);
				Color gray82 = Color.FromArgb(255, 82, 82, 82);
				Color gray93 = Color.FromArgb(255, 93, 93, 93);
				Color gray94 = Color.FromArgb(255, 94, 94, 94);
				Color gray106 = Color.FromArgb(255, 106, 106, 106);
				Color gray110 = Color.FromArgb(255, 110, 110, 110);
				Color gray119 = Color.FromArgb(255, 119, 119, 119);
				Color gray126 = Color.FromArgb(255, 126, 126, 126);
				Color gray150 = Color.FromArgb(255, 150, 150, 150);
				Color gray171 = Color.FromArgb(255, 171, 171, 171);
				Color gray177 = Color.FromArgb(255, 177, 177, 177);
				Color gray190 = Color.FromArgb(255, 190, 190, 190);
				Color gray197 = Color.FromArgb(255, 197, 197, 197);
				Color gray198 = Color.FromArgb(255, 198, 198, 198);
				Color gray241 = Color.FromArgb(255, 241, 241, 241);
				// textColor has the same value that the White branch uses, and formGlyphColor is
				// White, as it is in Black and DarkGray.
				textColor = Color.FromArgb(255, 72, 70, 68);
				formGlyphColor = Color.White;
				Color disabledText = Color.FromArgb(255, 179, 176, 173);
				Color separator = Color.FromArgb(255, 179, 176, 173);
				Color buttonBoxBorder = Color.FromArgb(255, 225, 223, 221);
				Color toggledBorder = Color.FromArgb(255, 200, 198, 196);
				Color hotToggledBorder = Color.FromArgb(255, 179, 176, 173);

				ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 200, 198, 196);
				ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
				ColorSet[StyleColor.AppButtonHotText] = textColor;
				ColorSet[StyleColor.AppButtonPressedText] = textColor;
				ColorSet[StyleColor.AppButtonText] = textColor;
				ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = gray197;
				ColorSet[StyleColor.AppMenuHotSubmenuArrow] = gray126;
				ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = gray80;
				ColorSet[StyleColor.AppMenuSubmenuArrow] = gray126;
				// Box backgrounds, drop-down backgrounds and, further down, the tooltip background
				// are White in this branch.
				ColorSet[StyleColor.BoxBackground] = Color.White;
				ColorSet[StyleColor.BoxBorder] = gray197;
				ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
				ColorSet[StyleColor.BoxDisabledBorder] = gray177;
				ColorSet[StyleColor.BoxDisabledText] = gray177;
				ColorSet[StyleColor.BoxDropDownArrow] = gray126;
				ColorSet[StyleColor.BoxDropDownArrowDisabled] = gray177;
				ColorSet[StyleColor.BoxSuggestedText] = gray177;
				ColorSet[StyleColor.BoxText] = gray68;
				ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxDisabledBorder] = gray177;
				ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
				ColorSet[StyleColor.CalendarArrowGlyph] = gray126;
				ColorSet[StyleColor.CalendarArrowGlyphHot] = gray80;
				ColorSet[StyleColor.CalendarArrowGlyphPressed] = gray80;
				ColorSet[StyleColor.CalendarHeaderText] = gray94;
				ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.CalendarText] = gray94;
				ColorSet[StyleColor.CalendarTextInactive] = disabledText;
				ColorSet[StyleColor.CheckBoxBorder] = gray110;
				ColorSet[StyleColor.CheckBoxDisabledBorder] = gray197;
				ColorSet[StyleColor.CheckBoxHotBorder] = gray150;
				ColorSet[StyleColor.CheckMark] = gray126;
				ColorSet[StyleColor.CheckMarkDisabled] = gray197;
				ColorSet[StyleColor.CheckMarkHot] = gray80;
				ColorSet[StyleColor.CheckMarkPressed] = gray80;
				ColorSet[StyleColor.DisabledSubmenuArrow] = gray197;
				ColorSet[StyleColor.DisabledTabText] = disabledText;
				ColorSet[StyleColor.DisabledText] = disabledText;
				ColorSet[StyleColor.DropDownArrow] = gray126;
				ColorSet[StyleColor.DropDownArrowDisabled] = gray197;
				ColorSet[StyleColor.DropDownArrowHot] = gray126;
				ColorSet[StyleColor.DropDownArrowPressed] = gray126;
				ColorSet[StyleColor.DropDownBackground] = Color.White;
				ColorSet[StyleColor.DropDownBorder] = gray198;
				ColorSet[StyleColor.DropDownDisabledText] = gray177;
				ColorSet[StyleColor.DropDownHotText] = gray94;
				ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
				ColorSet[StyleColor.DropDownPressedText] = gray94;
				ColorSet[StyleColor.DropDownText] = gray94;
				ColorSet[StyleColor.FormActiveAppMenuTitleText] = textColor;
				ColorSet[StyleColor.FormActiveTitleText] = Color.White;
				ColorSet[StyleColor.FormBackground] = gray241;
				ColorSet[StyleColor.FormDisabledGlyph] = gray197;
				ColorSet[StyleColor.FormDropDownArrowDisabled] = gray197;
				ColorSet[StyleColor.FormItemText] = gray94;
				ColorSet[StyleColor.GalleryItemHotText] = gray94;
				ColorSet[StyleColor.GalleryItemPressedText] = gray94;
				ColorSet[StyleColor.GalleryItemText] = gray94;
				ColorSet[StyleColor.Glyph] = gray126;
				ColorSet[StyleColor.GlyphDisabled] = gray197;
				ColorSet[StyleColor.GlyphHot] = gray80;
				ColorSet[StyleColor.GlyphPressed] = gray80;
				ColorSet[StyleColor.GroupCaptionText] = textColor;
				ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
				ColorSet[StyleColor.GroupPopupBorder] = gray197;
				ColorSet[StyleColor.GroupSeparator] = separator;
				ColorSet[StyleColor.HotSubmenuArrow] = gray80;
				ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
				ColorSet[StyleColor.HotTabText] = textColor;
				ColorSet[StyleColor.HotText] = textColor;
				ColorSet[StyleColor.ToggledBorder] = toggledBorder;
				ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ItemSeparator] = separator;
				ColorSet[StyleColor.KeyTipBackground] = gray82;
				ColorSet[StyleColor.KeyTipText] = Color.White;
				ColorSet[StyleColor.MenuBoldText] = gray94;
				ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
				ColorSet[StyleColor.MenuCheckMark] = gray126;
				ColorSet[StyleColor.MenuDropDownArrow] = gray126;
				ColorSet[StyleColor.MenuDropDownArrowDisabled] = gray197;
				ColorSet[StyleColor.MenuHeaderText] = gray106;
				ColorSet[StyleColor.PressedSubmenuArrow] = gray80;
				ColorSet[StyleColor.PressedText] = textColor;
				ColorSet[StyleColor.RibbonProgressBorder] = gray197;
				ColorSet[StyleColor.RibbonProgressDisabledBorder] = gray197;
				ColorSet[StyleColor.RibbonTrackBar] = textColor;
				ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
				ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = gray197;
				ColorSet[StyleColor.RibbonTrackBarGlyph] = gray126;
				ColorSet[StyleColor.RibbonTrackBarHotGlyph] = gray80;
				ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = gray80;
				// The scroll bar arrow and border keys use gray119 and gray171 in the same
				// arrangement as the White branch.
				ColorSet[StyleColor.ScrollBarArrow] = gray119;
				ColorSet[StyleColor.ScrollBarArrowHot] = gray119;
				ColorSet[StyleColor.ScrollBarArrowPressed] = gray119;
				ColorSet[StyleColor.ScrollBarButtonBorder] = gray171;
				ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray119;
				ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray119;
				ColorSet[StyleColor.ScrollBarThumbBorder] = gray171;
				ColorSet[StyleColor.ScrollBarThumbHotBorder] = gray171;
				ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray119;
				ColorSet[StyleColor.SelectedTabText] = textColor;
				ColorSet[StyleColor.StackScrollArrow] = gray126;
				ColorSet[StyleColor.StackScrollHotArrow] = gray80;
				ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
				ColorSet[StyleColor.StatusBarHotText] = textColor;
				ColorSet[StyleColor.StatusBarPressedText] = textColor;
				ColorSet[StyleColor.StatusBarSeparator] = gray241;
				ColorSet[StyleColor.StatusBarText] = textColor;
				ColorSet[StyleColor.StatusDropDownArrow] = gray126;
				ColorSet[StyleColor.StatusDropDownArrowDisabled] = gray197;
				ColorSet[StyleColor.StatusDropDownArrowHot] = gray80;
				ColorSet[StyleColor.StatusDropDownArrowPressed] = gray80;
				ColorSet[StyleColor.StatusProgressBorder] = gray197;
				ColorSet[StyleColor.StatusProgressDisabledBorder] = gray197;
				ColorSet[StyleColor.StatusTrackBar] = gray126;
				ColorSet[StyleColor.StatusTrackBarDisabled] = gray197;
				ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = gray197;
				ColorSet[StyleColor.StatusTrackBarGlyph] = gray126;
				ColorSet[StyleColor.StatusDropDownArrowPressed] = gray80;
				ColorSet[StyleColor.SubmenuArrow] = gray126;
				ColorSet[StyleColor.TabBackground] = gray241;
				ColorSet[StyleColor.TabBorder] = Color.FromArgb(0xFF, 210, 208, 206);
				ColorSet[StyleColor.SplitButtonHotBackground] = gray241;
				ColorSet[StyleColor.TabText] = textColor;
				ColorSet[StyleColor.Text] = textColor;
				ColorSet[StyleColor.ToggledText] = textColor;
				ColorSet[StyleColor.ToolBarArrow] = gray126;
				ColorSet[StyleColor.ToolBarArrowDisabled] = gray197;
				ColorSet[StyleColor.ToolBarArrowHot] = gray80;
				ColorSet[StyleColor.ToolBarArrowPressed] = gray80;
				ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
				ColorSet[StyleColor.ToolBarHotText] = textColor;
				ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
				ColorSet[StyleColor.ToolBarHotToggledBorder] = gray197;
				ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ToolBarPressedText] = textColor;
				ColorSet[StyleColor.ToolBarText] = textColor;
				ColorSet[StyleColor.ToolBarToggledText] = textColor;
				ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
				ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = gray197;
				ColorSet[StyleColor.TooltipBackground] = Color.White;
				ColorSet[StyleColor.TooltipBorder] = gray190;
				ColorSet[StyleColor.TooltipText] = gray93;
				// The status track bar glyphs and BoxHotBorder are set once here, whatever the
				// accent.
				ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 151, 149, 147);
				ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 179, 176, 173);
				ColorSet[StyleColor.BoxHotBorder] = gray150;
				ColorSet[StyleColor.FormInactiveAppMenuTitleText] = gray177;

				// Both stay empty until a case matches. An unmatched themeColor leaves them empty,
				// and the form keys written after the switch receive Color.Empty.
				Color inactiveGlyph = Color.Empty;
				Color appMenuDisabledGlyph = Color.Empty;

				// Each case picks inactiveGlyph, accentColor and appMenuDisabledGlyph, and writes
				// AppMenuTabLine. The Orchid and Violet cases use the same value for
				// AppMenuTabLine.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						inactiveGlyph = Color.FromArgb(255, 88, 154, 210);
						accentColor = Color.FromArgb(255, 16, 110, 190);
						appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
						break;
					case ThemeColor.Blue:
						inactiveGlyph = Color.FromArgb(255, 107, 138, 184);
						accentColor = Color.FromArgb(255, 43, 87, 154);
						appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
						break;
					case ThemeColor.Green:
						inactiveGlyph = Color.FromArgb(255, 159, 205, 179);
						accentColor = Color.FromArgb(255, 33, 115, 70);
						appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
						break;
					case ThemeColor.Orange:
						inactiveGlyph = Color.FromArgb(255, 153, 210, 181);
						accentColor = Color.FromArgb(255, 183, 71, 42);
						appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
						break;
					case ThemeColor.Orchid:
						inactiveGlyph = Color.FromArgb(255, 221, 197, 236);
						accentColor = Color.FromArgb(255, 119, 25, 170);
						appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
						break;
					case ThemeColor.Red:
						inactiveGlyph = Color.FromArgb(255, 248, 200, 204);
						accentColor = Color.FromArgb(255, 164, 55, 58);
						appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
						break;
					case ThemeColor.Teal:
						inactiveGlyph = Color.FromArgb(255, 207, 230, 227);
						accentColor = Color.FromArgb(255, 7, 117, 104);
						appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
						break;
					case ThemeColor.Violet:
						inactiveGlyph = Color.FromArgb(255, 135, 82, 165);
						accentColor = Color.FromArgb(255, 106, 57, 137);
						appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
						break;
				}

				// After the switch, the accent colors the tab caption border, the active and
				// inactive form borders and the title line. The inactive glyph and the inactive
				// title text share inactiveGlyph.
				tabCaptionBorderColor = accentColor;
				ColorSet[StyleColor.FormActiveBorder] = accentColor;
				ColorSet[StyleColor.FormInactiveBorder] = accentColor;
				ColorSet[StyleColor.FormTitleLine] = accentColor;
				ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
				ColorSet[StyleColor.FormInactiveGlyph] = inactiveGlyph;
				ColorSet[StyleColor.FormInactiveTitleText] = inactiveGlyph;
				// FormItemDisabledText is gray177, the same value the White branch writes.
				ColorSet[StyleColor.FormItemDisabledText] = gray177;
			}
			else if (themeLightness == ThemeLightness.White)
			{
				// In the White branch, formGlyphColor is gray119. This is the only branch in which
				// the five form glyph keys written after the branches are not White.
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray82 = Color.FromArgb(255, 82, 82, 82);
				Color gray93 = Color.FromArgb(255, 93, 93, 93);
				Color gray106 = Color.FromArgb(255, 106, 106, 106);
				Color gray114 = Color.FromArgb(255, 114, 114, 114);
				Color gray119 = Color.FromArgb(255, 119, 119, 119);
				Color gray171 = Color.FromArgb(255, 171, 171, 171);
				Color gray177 = Color.FromArgb(255, 177, 177, 177);
				Color gray190 = Color.FromArgb(255, 190, 190, 190);
				Color gray198 = Color.FromArgb(255, 198, 198, 198);
				Color gray225 = Color.FromArgb(255, 225, 225, 225);
				textColor = Color.FromArgb(255, 72, 70, 68);
				formGlyphColor = gray119;
				Color disabledText = Color.FromArgb(255, 179, 176, 173);
				Color separator = Color.FromArgb(255, 200, 198, 196);

				// The status drop-down arrows, application button text and status bar text are
				// White here. The White branch of SetStyleBrushes fills the AppButton and
				// StatusBar brushes with the accent value held in appMenuBrushColor.
				ColorSet[StyleColor.StatusDropDownArrowPressed] = Color.White;
				ColorSet[StyleColor.StatusDropDownArrowHot] = Color.White;
				ColorSet[StyleColor.StatusDropDownArrow] = Color.White;
				ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
				ColorSet[StyleColor.AppButtonHotText] = Color.White;
				ColorSet[StyleColor.AppButtonPressedText] = Color.White;
				ColorSet[StyleColor.AppButtonText] = Color.White;
				ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = gray198;
				ColorSet[StyleColor.AppMenuSubmenuArrow] = gray119;
				ColorSet[StyleColor.BoxBackground] = Color.White;
				ColorSet[StyleColor.BoxBorder] = gray171;
				ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
				ColorSet[StyleColor.BoxDisabledBorder] = gray177;
				ColorSet[StyleColor.BoxDisabledText] = gray177;
				ColorSet[StyleColor.BoxDropDownArrow] = gray119;
				ColorSet[StyleColor.BoxDropDownArrowDisabled] = gray177;
				ColorSet[StyleColor.BoxSuggestedText] = gray177;
				ColorSet[StyleColor.BoxText] = gray68;
				ColorSet[StyleColor.ButtonBoxDisabledBorder] = gray177;
				ColorSet[StyleColor.CalendarArrowGlyph] = gray119;
				ColorSet[StyleColor.CalendarHeaderText] = gray106;
				ColorSet[StyleColor.CalendarText] = gray106;
				ColorSet[StyleColor.CalendarTextInactive] = disabledText;
				ColorSet[StyleColor.CheckBoxBorder] = gray114;
				ColorSet[StyleColor.CheckBoxDisabledBorder] = gray198;
				ColorSet[StyleColor.CheckMark] = gray119;
				ColorSet[StyleColor.CheckMarkDisabled] = gray198;
				ColorSet[StyleColor.CheckMarkHot] = gray68;
				ColorSet[StyleColor.CheckMarkPressed] = Color.Black;
				ColorSet[StyleColor.DisabledSubmenuArrow] = gray198;
				ColorSet[StyleColor.DisabledTabText] = disabledText;
				ColorSet[StyleColor.DisabledText] = disabledText;
				ColorSet[StyleColor.DropDownArrow] = gray119;
				ColorSet[StyleColor.DropDownArrowDisabled] = gray198;
				ColorSet[StyleColor.DropDownBackground] = Color.White;
				ColorSet[StyleColor.DropDownBorder] = gray198;
				ColorSet[StyleColor.DropDownDisabledText] = gray177;
				ColorSet[StyleColor.DropDownHotText] = gray106;
				ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 226, 228, 231);
				ColorSet[StyleColor.DropDownPressedText] = gray106;
				ColorSet[StyleColor.DropDownText] = gray106;
				ColorSet[StyleColor.FormActiveAppMenuTitleText] = textColor;
				// FormActiveTitleText is Black in this branch; the other three branches use White.
				ColorSet[StyleColor.FormActiveTitleText] = Color.Black;
				ColorSet[StyleColor.StatusBarText] = Color.White;
				ColorSet[StyleColor.StatusBarHotText] = Color.White;
				ColorSet[StyleColor.StatusBarPressedText] = Color.White;
				ColorSet[StyleColor.StatusBarDisabledText] = gray198;
				// The form background, box background, drop-down background and tab background are
				// all White in this branch.
				ColorSet[StyleColor.FormBackground] = Color.White;
				ColorSet[StyleColor.FormDisabledGlyph] = gray198;
				ColorSet[StyleColor.FormDropDownArrowDisabled] = gray198;
				ColorSet[StyleColor.FormItemText] = gray106;
				ColorSet[StyleColor.GalleryItemHotText] = gray106;
				ColorSet[StyleColor.GalleryItemPressedText] = gray106;
				ColorSet[StyleColor.GalleryItemText] = gray106;
				ColorSet[StyleColor.Glyph] = gray119;
				ColorSet[StyleColor.GlyphDisabled] = gray198;
				ColorSet[StyleColor.GroupCaptionText] = textColor;
				ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
				ColorSet[StyleColor.GroupPopupBorder] = gray171;
				ColorSet[StyleColor.GroupSeparator] = separator;
				ColorSet[StyleColor.HotText] = textColor;
				ColorSet[StyleColor.ItemSeparator] = separator;
				ColorSet[StyleColor.KeyTipBackground] = gray82;
				ColorSet[StyleColor.KeyTipText] = Color.White;
				ColorSet[StyleColor.MenuBoldText] = gray106;
				ColorSet[StyleColor.MenuCheckBoxBorder] = gray114;
				ColorSet[StyleColor.MenuCheckMark] = gray119;
				ColorSet[StyleColor.MenuDropDownArrow] = gray119;
				ColorSet[StyleColor.MenuDropDownArrowDisabled] = gray198;
				ColorSet[StyleColor.MenuHeaderText] = gray106;
				ColorSet[StyleColor.PressedText] = textColor;
				ColorSet[StyleColor.RibbonProgressBorder] = gray171;
				ColorSet[StyleColor.RibbonProgressDisabledBorder] = gray225;
				ColorSet[StyleColor.RibbonTrackBar] = textColor;
				ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
				ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = gray198;
				ColorSet[StyleColor.RibbonTrackBarGlyph] = gray119;
				ColorSet[StyleColor.ScrollBarArrow] = gray119;
				ColorSet[StyleColor.ScrollBarArrowHot] = gray119;
				ColorSet[StyleColor.ScrollBarArrowPressed] = gray119;
				ColorSet[StyleColor.ScrollBarButtonBorder] = gray171;
				ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray119;
				ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray119;
				ColorSet[StyleColor.ScrollBarThumbBorder] = gray171;
				ColorSet[StyleColor.ScrollBarThumbHotBorder] = gray171;
				ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray119;
				ColorSet[StyleColor.SelectedTabText] = textColor;
				ColorSet[StyleColor.StackScrollArrow] = gray119;
				ColorSet[StyleColor.StatusBarSeparator] = accentColor;
				ColorSet[StyleColor.StatusDropDownArrowDisabled] = gray198;
				ColorSet[StyleColor.StatusProgressBorder] = gray171;
				ColorSet[StyleColor.StatusProgressDisabledBorder] = gray225;
				ColorSet[StyleColor.StatusTrackBar] = gray119;
				ColorSet[StyleColor.StatusTrackBarDisabled] = gray225;
				ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = gray225;
				ColorSet[StyleColor.StatusTrackBarGlyph] = gray119;
				ColorSet[StyleColor.SubmenuArrow] = gray119;
				ColorSet[StyleColor.TabBackground] = Color.White;
				ColorSet[StyleColor.TabBorder] = Color.FromArgb(0xFF, 210, 208, 206);
				ColorSet[StyleColor.SplitButtonHotBackground] = Color.White;
				ColorSet[StyleColor.TabText] = textColor;
				ColorSet[StyleColor.Text] = textColor;
				ColorSet[StyleColor.ToggledText] = textColor;
				ColorSet[StyleColor.ToolBarArrow] = gray119;
				ColorSet[StyleColor.ToolBarArrowDisabled] = gray198;
				ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
				ColorSet[StyleColor.ToolBarHotText] = textColor;
				ColorSet[StyleColor.ToolBarPressedText] = textColor;
				ColorSet[StyleColor.ToolBarText] = textColor;
				ColorSet[StyleColor.ToolBarToggledText] = textColor;
				ColorSet[StyleColor.TooltipBackground] = Color.White;
				ColorSet[StyleColor.TooltipBorder] = gray190;
				ColorSet[StyleColor.TooltipText] = gray93;
				// HotTabBackground has the same value as in the Colorful branch, and
				// SetStyleBrushes only reads it for the application button brushes under the other
				// three lightness values.
				ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
				ColorSet[StyleColor.FormInactiveGlyph] = gray177;
				ColorSet[StyleColor.FormInactiveAppMenuTitleText] = gray177;
				ColorSet[StyleColor.FormInactiveTitleText] = gray177;
				// FormTitleLine is a literal here, while Colorful takes the accent color for the
				// same key.
				ColorSet[StyleColor.FormTitleLine] = Color.FromArgb(255, 225, 223, 221);

				// Seven accent-dependent locals start empty and are filled by the switch. If no
				// case matches, they stay empty, and every key assigned from them after the switch
				// becomes Color.Empty.
				Color buttonBoxBorder = Color.Empty;
				Color hotGlyph = Color.Empty;
				Color pressedGlyph = Color.Empty;
				Color toggledBorder = Color.Empty;
				Color hotToggledBorder = Color.Empty;
				Color appMenuDisabledGlyph = Color.Empty;
				Color hotBorder = Color.Empty;

				// Each case sets all seven locals plus accentColor, and writes AppMenuTabLine.
				// hotBorder has its own value for Azure and for Blue, while Green through Violet
				// share one value.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						toggledBorder = Color.FromArgb(255, 239, 246, 252);
						hotToggledBorder = Color.FromArgb(255, 43, 136, 216);
						accentColor = Color.FromArgb(255, 16, 110, 190);
						appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
						hotGlyph = Color.FromArgb(255, 42, 141, 212);
						pressedGlyph = Color.FromArgb(255, 0, 103, 176);
						buttonBoxBorder = Color.FromArgb(255, 222, 236, 249);
						hotBorder = Color.FromArgb(255, 146, 192, 224);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
						break;
					case ThemeColor.Blue:
						toggledBorder = Color.FromArgb(255, 227, 236, 250);
						hotToggledBorder = Color.FromArgb(255, 74, 120, 176);
						accentColor = Color.FromArgb(255, 43, 87, 154);
						appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
						hotGlyph = Color.FromArgb(255, 62, 109, 181);
						pressedGlyph = Color.FromArgb(255, 25, 71, 138);
						buttonBoxBorder = Color.FromArgb(255, 165, 185, 209);
						hotBorder = Color.FromArgb(255, 163, 189, 227);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
						break;
					case ThemeColor.Green:
						toggledBorder = Color.FromArgb(255, 233, 245, 238);
						hotToggledBorder = Color.FromArgb(255, 78, 150, 104);
						accentColor = Color.FromArgb(255, 33, 115, 70);
						appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
						hotGlyph = Color.FromArgb(255, 67, 148, 103);
						pressedGlyph = Color.FromArgb(255, 10, 99, 50);
						buttonBoxBorder = Color.FromArgb(255, 159, 205, 179);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
						break;
					case ThemeColor.Orange:
						toggledBorder = Color.FromArgb(255, 252, 240, 237);
						hotToggledBorder = Color.FromArgb(255, 232, 110, 88);
						accentColor = Color.FromArgb(255, 183, 71, 42);
						appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
						hotGlyph = Color.FromArgb(255, 240, 98, 62);
						pressedGlyph = Color.FromArgb(255, 184, 59, 29);
						buttonBoxBorder = Color.FromArgb(255, 253, 201, 181);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
						break;
					case ThemeColor.Orchid:
						toggledBorder = Color.FromArgb(255, 214, 185, 230);
						hotToggledBorder = Color.FromArgb(255, 172, 114, 203);
						accentColor = Color.FromArgb(255, 119, 25, 170);
						appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
						hotGlyph = Color.FromArgb(255, 80, 80, 80);
						pressedGlyph = Color.FromArgb(255, 68, 68, 68);
						buttonBoxBorder = Color.FromArgb(255, 131, 62, 168);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
						break;
					case ThemeColor.Red:
						toggledBorder = Color.FromArgb(255, 250, 220, 221);
						hotToggledBorder = Color.FromArgb(255, 211, 95, 97);
						accentColor = Color.FromArgb(255, 164, 55, 58);
						appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
						hotGlyph = Color.FromArgb(255, 199, 86, 89);
						pressedGlyph = Color.FromArgb(255, 145, 44, 47);
						buttonBoxBorder = Color.FromArgb(255, 250, 220, 221);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
						break;
					case ThemeColor.Teal:
						toggledBorder = Color.FromArgb(255, 255, 247, 240);
						hotToggledBorder = Color.FromArgb(255, 115, 184, 174);
						accentColor = Color.FromArgb(255, 7, 117, 104);
						appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
						hotGlyph = Color.FromArgb(255, 62, 148, 138);
						pressedGlyph = Color.FromArgb(255, 35, 100, 92);
						buttonBoxBorder = Color.FromArgb(255, 207, 230, 227);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
						break;
					case ThemeColor.Violet:
						toggledBorder = Color.FromArgb(255, 211, 191, 225);
						hotToggledBorder = Color.FromArgb(255, 136, 81, 132);
						accentColor = Color.FromArgb(255, 106, 57, 137);
						appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
						hotGlyph = Color.FromArgb(255, 80, 80, 80);
						pressedGlyph = Color.FromArgb(255, 68, 68, 68);
						buttonBoxBorder = Color.FromArgb(255, 135, 82, 164);
						hotBorder = Color.FromArgb(255, 134, 191, 160);
						ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
						break;
				}
				// After the switch, the accent colors the tab caption border, the status bar
				// border, the hot tab text and both form borders.
				tabCaptionBorderColor = accentColor;
				ColorSet[StyleColor.StatusBarBorder] = accentColor;
				ColorSet[StyleColor.HotTabText] = accentColor;
				ColorSet[StyleColor.FormActiveBorder] = accentColor;
				ColorSet[StyleColor.FormInactiveBorder] = accentColor;
				ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
				ColorSet[StyleColor.FormItemDisabledText] = gray177;
				// hotGlyph fills every hot arrow and glyph key, and pressedGlyph fills the pressed
				// ones. In White these states therefore depend on themeColor, while in DarkGray
				// they stay gray48.
				ColorSet[StyleColor.AppMenuHotSubmenuArrow] = hotGlyph;
				ColorSet[StyleColor.CalendarArrowGlyphHot] = hotGlyph;
				ColorSet[StyleColor.DropDownArrowHot] = hotGlyph;
				ColorSet[StyleColor.GlyphHot] = hotGlyph;
				ColorSet[StyleColor.HotSubmenuArrow] = hotGlyph;
				ColorSet[StyleColor.RibbonTrackBarHotGlyph] = hotGlyph;
				ColorSet[StyleColor.StackScrollHotArrow] = hotGlyph;
				ColorSet[StyleColor.ToolBarArrowHot] = hotGlyph;
				ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = pressedGlyph;
				ColorSet[StyleColor.CalendarArrowGlyphPressed] = pressedGlyph;
				ColorSet[StyleColor.DropDownArrowPressed] = pressedGlyph;
				ColorSet[StyleColor.GlyphPressed] = pressedGlyph;
				ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = pressedGlyph;
				ColorSet[StyleColor.PressedSubmenuArrow] = pressedGlyph;
				ColorSet[StyleColor.ToolBarArrowPressed] = pressedGlyph;
				ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
				// As in Black, ToggledBorder takes toggledBorder, while the hot and pressed
				// toggled borders share hotToggledBorder.
				ColorSet[StyleColor.ToggledBorder] = toggledBorder;
				ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
				ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
				// The hot and pressed status track bar glyphs reuse buttonBoxBorder rather than a
				// local of their own.
				ColorSet[StyleColor.StatusTrackBarHotGlyph] = buttonBoxBorder;
				ColorSet[StyleColor.StatusTrackBarPressedGlyph] = buttonBoxBorder;
				// CheckBoxHotBorder and BoxHotBorder share hotBorder. After the branches,
				// BoxHotBorder is copied into BoxFocusedBorder.
				ColorSet[StyleColor.CheckBoxHotBorder] = hotBorder;
				ColorSet[StyleColor.BoxHotBorder] = hotBorder;
				ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
				// The hot toggled borders of the toolbar and config toolbar stay gray171 for every
				// accent.
				ColorSet[StyleColor.ToolBarHotToggledBorder] = gray171;
				ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
				ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
				ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = gray171;
			}

			// This copy must run after the branches, because it reads BoxHotBorder back from
			// ColorSet, and every branch writes that key (Black only inside its switch). After
			// this line, the focused and hot box borders match.
			ColorSet[StyleColor.BoxFocusedBorder] = ColorSet[StyleColor.BoxHotBorder];

			// formGlyphColor fills five form glyph keys: White for Black, DarkGray and Colorful,
			// and gray119 for White.
			ColorSet[StyleColor.FormActiveGlyph] = formGlyphColor;
			ColorSet[StyleColor.FormHotGlyph] = formGlyphColor;
			ColorSet[StyleColor.FormInactiveHotGlyph] = formGlyphColor;
			ColorSet[StyleColor.FormPressedGlyph] = formGlyphColor;
			ColorSet[StyleColor.FormDropDownArrow] = formGlyphColor;
			// TabCaptionBorder takes White in Black, gray38 in DarkGray and the accent in Colorful
			// and White.
			ColorSet[StyleColor.TabCaptionBorder] = tabCaptionBorderColor;

			// All four app menu glyph states take textColor, the branch's main text color.
			ColorSet[StyleColor.FormAppMenuActiveGlyph] = textColor;
			ColorSet[StyleColor.FormAppMenuHotGlyph] = textColor;
			ColorSet[StyleColor.FormAppMenuInactiveGlyph] = textColor;
			ColorSet[StyleColor.FormAppMenuPressedGlyph] = textColor;

			// Fixed for every theme: the today border, the color borders and the two resize
			// gripper colors.
			ColorSet[StyleColor.DayTodayBorder] = Color.FromArgb(255, 239, 72, 16);
			ColorSet[StyleColor.ColorBorder] = Color.FromArgb(255, 226, 228, 231);
			ColorSet[StyleColor.ColorInnerHotBorder] = Color.FromArgb(255, 255, 226, 148);
			ColorSet[StyleColor.GalleryResizeGripper] = Color.FromArgb(0xFF, 0xA7, 0xA7, 0xA7);
			ColorSet[StyleColor.MenuResizeGripper] = Color.FromArgb(255, 181, 190, 199);

			// Black has its own normal contextual tab text colors. Its hot set repeats the normal
			// values used by the other lightness values, and those other lightness values get a
			// separate hot set.
			if (themeLightness == ThemeLightness.Black)
			{
				ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(0xFF, 80, 142, 230);
				ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(0xFF, 34, 153, 171);
				ColorSet[StyleColor.TabText_Green] = Color.FromArgb(0xFF, 73, 163, 73);
				ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(0xFF, 255, 157, 0);
				ColorSet[StyleColor.TabText_Red] = Color.FromArgb(0xFF, 134, 51, 60);
				ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(0xFF, 147, 94, 211);
				ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(0xFF, 242, 203, 29);

				ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(0xFF, 0x34, 0x60, 0x9D);
				ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(0xFF, 0x00, 0x6C, 0x7D);
				ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(0xFF, 0x06, 0x70, 0x06);
				ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(0xFF, 0xC4, 0x53, 0x00);
				ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(0xFF, 0x64, 0x26, 0x2D);
				ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(0xFF, 0x6B, 0x25, 0xBA);
				ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(0xFF, 0x85, 0x63, 0x00);
			}
			else
			{
				ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(0xFF, 0x34, 0x60, 0x9D);
				ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(0xFF, 0x00, 0x6C, 0x7D);
				ColorSet[StyleColor.TabText_Green] = Color.FromArgb(0xFF, 0x06, 0x70, 0x06);
				ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(0xFF, 0xC4, 0x53, 0x00);
				ColorSet[StyleColor.TabText_Red] = Color.FromArgb(0xFF, 0x64, 0x26, 0x2D);
				ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(0xFF, 0x6B, 0x25, 0xBA);
				ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(0xFF, 0x85, 0x63, 0x00);

				ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(0xFF, 0x24, 0x43, 0x6C);
				ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(0xFF, 0x00, 0x52, 0x5E);
				ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(0xFF, 0x04, 0x51, 0x04);
				ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(0xFF, 0x84, 0x38, 0x00);
				ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(0xFF, 0x47, 0x1B, 0x20);
				ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(0xFF, 0x48, 0x18, 0x7C);
				ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(0xFF, 0x62, 0x49, 0x00);
			}

			// Only White gives contextual tab group text a color; the other lightness values write
			// White text. In White, every group text color except Red equals the group line color
			// written below.
			if (themeLightness == ThemeLightness.White)
			{
				ColorSet[StyleColor.TabGroupText_Blue] = Color.FromArgb(0xFF, 0x34, 0x60, 0x9D);
				ColorSet[StyleColor.TabGroupText_Cyan] = Color.FromArgb(0xFF, 0x00, 0x84, 0x98);
				ColorSet[StyleColor.TabGroupText_Green] = Color.FromArgb(0xFF, 0x11, 0x8A, 0x11);
				ColorSet[StyleColor.TabGroupText_Orange] = Color.FromArgb(0xFF, 0xCF, 0x5C, 0x0A);
				ColorSet[StyleColor.TabGroupText_Red] = Color.FromArgb(0xFF, 0xA1, 0x40, 0x7A);
				ColorSet[StyleColor.TabGroupText_Violet] = Color.FromArgb(0xFF, 0x88, 0x4E, 0xCF);
				ColorSet[StyleColor.TabGroupText_Yellow] = Color.FromArgb(0xFF, 0x98, 0x77, 0x15);
			}
			else
			{
				ColorSet[StyleColor.TabGroupText_Blue] = Color.White;
				ColorSet[StyleColor.TabGroupText_Cyan] = Color.White;
				ColorSet[StyleColor.TabGroupText_Green] = Color.White;
				ColorSet[StyleColor.TabGroupText_Orange] = Color.White;
				ColorSet[StyleColor.TabGroupText_Red] = Color.White;
				ColorSet[StyleColor.TabGroupText_Violet] = Color.White;
				ColorSet[StyleColor.TabGroupText_Yellow] = Color.White;
			}

			// Group line colors are the same for every lightness. SetStyleBrushes reuses these
			// exact values for the TabGroup brushes under every lightness except White.
			ColorSet[StyleColor.TabGroupLine_Blue] = Color.FromArgb(0xFF, 0x34, 0x60, 0x9D);
			ColorSet[StyleColor.TabGroupLine_Cyan] = Color.FromArgb(0xFF, 0x00, 0x84, 0x98);
			ColorSet[StyleColor.TabGroupLine_Green] = Color.FromArgb(0xFF, 0x11, 0x8A, 0x11);
			ColorSet[StyleColor.TabGroupLine_Orange] = Color.FromArgb(0xFF, 0xCF, 0x5C, 0x0A);
			ColorSet[StyleColor.TabGroupLine_Red] = Color.FromArgb(0xFF, 0xA4, 0x3E, 0x48);
			ColorSet[StyleColor.TabGroupLine_Violet] = Color.FromArgb(0xFF, 0x88, 0x4E, 0xCF);
			ColorSet[StyleColor.TabGroupLine_Yellow] = Color.FromArgb(0xFF, 0x98, 0x77, 0x15);
		}

		/// <summary>
		/// Fills BrushSet through SetColor. It starts with keys shared by all themes, then runs one
		/// branch per lightness, then writes keys that take the three locals and ColorSet values.
		/// Because it reads ColorSet throughout (TabBackground, DisabledText, HotTabBackground and
		/// the check mark colors), SetStyleColors must already have run for the same theme, as both
		/// Refresh and SetStyleValues ensure.
		/// </summary>
		private void SetStyleBrushes(ThemeColor themeColor, ThemeLightness themeLightness)
		{
			// The three-argument FromArgb gives an opaque color. The two hot close-button brushes
			// share one value and the pressed close button has another, for every theme.
			BrushSet.SetColor(StyleBrush.FormHotCloseButton, Color.FromArgb(0xE8, 0x11, 0x23));
			BrushSet.SetColor(StyleBrush.FormInactiveHotCloseButton, Color.FromArgb(0xE8, 0x11, 0x23));
			BrushSet.SetColor(StyleBrush.FormPressedCloseButton, Color.FromArgb(0xF1, 0x70, 0x7A));
			// GroupButton is written as Color.Empty for every theme.
			BrushSet.SetColor(StyleBrush.GroupButton, Color.Empty);
			// Five brushes copy TabBackground from ColorSet and two progress brushes copy
			// DisabledText, so they follow whatever SetStyleColors chose for the current
			// lightness.
			BrushSet.SetColor(StyleBrush.TabBackground2, ColorSet[StyleColor.TabBackground]);
			BrushSet.SetColor(StyleBrush.FormBackstageTitle, ColorSet[StyleColor.TabBackground]);
			BrushSet.SetColor(StyleBrush.BottomToolBarBackground, ColorSet[StyleColor.TabBackground]);
			BrushSet.SetColor(StyleBrush.ConfigToolBarBackground, ColorSet[StyleColor.TabBackground]);
			BrushSet.SetColor(StyleBrush.GroupPopupBackground, ColorSet[StyleColor.TabBackground]);
			BrushSet.SetColor(StyleBrush.StatusDisabledProgress, ColorSet[StyleColor.DisabledText]);
			BrushSet.SetColor(StyleBrush.RibbonDisabledProgress, ColorSet[StyleColor.DisabledText]);

			// All three start empty. Each branch fills them, and the end of the method writes them
			// into the form background, app menu and backstage brushes. In Colorful,
			// formBrushColor and appMenuBrushColor are set only inside the themeColor switch.
			Color appMenuBrushColor = Color.Empty;
			Color appButtonBrushColor = Color.Empty;
			Color formBrushColor = Color.Empty;

			// In Black, hotColor and pressedColor are shared across the generic, drop-down,
			// calendar, toolbar, status bar item and group button brushes, including the toggled
			// ones, so one edit recolors all of them.
			if (themeLightness == ThemeLightness.Black)
			{
				Color gray10 = Color.FromArgb(255, 10, 10, 10);
				Color gray54 = Color.FromArgb(255, 54, 54, 54);
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray87 = Color.FromArgb(255, 87, 87, 87);
				Color gray128 = Color.FromArgb(255, 128, 128, 128);
				Color gray153 = Color.FromArgb(255, 153, 153, 153);
				appMenuBrushColor = Color.FromArgb(255, 10, 10, 10);
				Color hotColor = Color.FromArgb(255, 72, 70, 68);
				Color pressedColor = Color.FromArgb(255, 96, 94, 92);
				formBrushColor = gray10;
				Color formPressedColor = Color.FromArgb(255, 150, 150, 150);
				appButtonBrushColor = Color.FromArgb(255, 50, 49, 48);
				// AppButtonHot and AppButtonPressed read HotTabBackground from ColorSet, as they
				// do in DarkGray and Colorful. White fills them from accent values instead.
				BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
				BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
				// In Black, appButtonBrushColor fills AppButton, StatusBar, GroupButtonBox,
				// ScrollBarTrack and AppButtonDisabled, and at the end of the method
				// FormBackground3 as well.
				BrushSet.SetColor(StyleBrush.AppButton, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBar, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.RibbonProgress, appMenuBrushColor);
				BrushSet.SetColor(StyleBrush.Pressed, pressedColor);
				// FormPressedButton uses its own formPressedColor, while the app menu pressed
				// button shares pressedColor.
				BrushSet.SetColor(StyleBrush.FormPressedButton, formPressedColor);
				BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressedColor);
				BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressedColor);
				BrushSet.SetColor(StyleBrush.ToolBarPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.Hot, hotColor);
				BrushSet.SetColor(StyleBrush.FormHotButton, gray68);
				BrushSet.SetColor(StyleBrush.FormInactiveHotButton, gray68);
				BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hotColor);
				BrushSet.SetColor(StyleBrush.DropDownHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarHotDay, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarHot, hotColor);
				BrushSet.SetColor(StyleBrush.Toggled, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarToggled, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarToggledDay, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonHot, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.GroupButtonBox, appButtonBrushColor);
				// The scroll bar thumb and buttons use 128 gray when hot and 153 gray when
				// pressed; the track takes appButtonBrushColor.
				BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray128);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray153);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, gray128);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray153);
				BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
				BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
				BrushSet.SetColor(StyleBrush.MenuHeader, gray54);
				BrushSet.SetColor(StyleBrush.CalendarHeader, Color.FromArgb(0xFF, 0x38, 0x38, 0x38));
				BrushSet.SetColor(StyleBrush.GalleryItem, gray68);
				BrushSet.SetColor(StyleBrush.GalleryItemHot, Color.FromArgb(0xFF, 0x5A, 0x5A, 0x5A));
				BrushSet.SetColor(StyleBrush.GalleryItemToggled, Color.FromArgb(0xFF, 0x5A, 0x5A, 0x5A));
				BrushSet.SetColor(StyleBrush.GalleryItemPressed, Color.FromArgb(0xFF, 0x6A, 0x6A, 0x6A));
				// MenuCheckBox is a fixed gray68 in Black. DarkGray, Colorful and White choose it
				// per themeColor.
				BrushSet.SetColor(StyleBrush.MenuCheckBox, gray68);
				BrushSet.SetColor(StyleBrush.CheckBox, gray68);
				BrushSet.SetColor(StyleBrush.CheckBoxHot, hotColor);
				BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.FromArgb(0xFF, 0xE1, 0xE1, 0xE1));
				BrushSet.SetColor(StyleBrush.StatusProgress, gray68);
				BrushSet.SetColor(StyleBrush.ScrollBarThumb, gray87);
				BrushSet.SetColor(StyleBrush.ScrollBarButton, gray87);
				BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButtonBrushColor);

				// In Black, only the app menu item hot and pressed brushes depend on themeColor.
				// Their values equal the app menu item text colors that the Black branch of
				// SetStyleColors writes for the same accent.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x00, 0x78, 0xD4));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x10, 0x6E, 0xBE));
						break;
					case ThemeColor.Blue:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3C, 0x65, 0xA4));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x2B, 0x57, 0x9A));
						break;
					case ThemeColor.Green:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3F, 0x81, 0x59));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x21, 0x73, 0x46));
						break;
					case ThemeColor.Orange:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0xC7, 0x50, 0x33));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0xAD, 0x47, 0x2A));
						break;
					case ThemeColor.Orchid:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x99, 0x53, 0xC0));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x77, 0x19, 0xAA));
						break;
					case ThemeColor.Red:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3F, 0x81, 0x59));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x21, 0x73, 0x46));
						break;
					case ThemeColor.Teal:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3E, 0x94, 0x8A));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x07, 0x75, 0x68));
						break;
					case ThemeColor.Violet:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x87, 0x52, 0xA5));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x6A, 0x38, 0x89));
						break;
				}
			}
			else if (themeLightness == ThemeLightness.DarkGray)
			{
				Color gray38 = Color.FromArgb(255, 38, 38, 38);
				Color gray48 = Color.FromArgb(255, 48, 48, 48);
				Color gray68 = Color.FromArgb(255, 68, 68, 68);
				Color gray87 = Color.FromArgb(255, 87, 87, 87);
				Color gray88 = Color.FromArgb(255, 88, 88, 88);
				Color gray128 = Color.FromArgb(255, 128, 128, 128);
				Color gray150 = Color.FromArgb(255, 150, 150, 150);
				Color gray153 = Color.FromArgb(255, 153, 153, 153);
				Color gray179 = Color.FromArgb(255, 179, 179, 179);
				Color gray196 = Color.FromArgb(255, 196, 196, 196);
				Color gray210 = Color.FromArgb(255, 210, 210, 210);
				Color gray212 = Color.FromArgb(255, 212, 212, 212);
				Color gray240 = Color.FromArgb(255, 240, 240, 240);
				formBrushColor = gray68;
				appButtonBrushColor = Color.FromArgb(255, 190, 187, 184);
				appMenuBrushColor = gray38;
				Color hotColor = Color.FromArgb(255, 151, 149, 147);
				Color pressedColor = Color.FromArgb(255, 138, 136, 134);
				BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
				BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
				BrushSet.SetColor(StyleBrush.AppButton, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBar, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.RibbonProgress, appMenuBrushColor);
				BrushSet.SetColor(StyleBrush.Pressed, pressedColor);
				// Here the form pressed button is gray48 and the form hot buttons are gray87,
				// while the app menu buttons share pressedColor and hotColor.
				BrushSet.SetColor(StyleBrush.FormPressedButton, gray48);
				BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressedColor);
				BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressedColor);
				BrushSet.SetColor(StyleBrush.ToolBarPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.Hot, hotColor);
				BrushSet.SetColor(StyleBrush.FormHotButton, gray87);
				BrushSet.SetColor(StyleBrush.FormInactiveHotButton, gray87);
				BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hotColor);
				BrushSet.SetColor(StyleBrush.DropDownHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarHotDay, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarHot, hotColor);
				BrushSet.SetColor(StyleBrush.Toggled, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarToggled, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarToggledDay, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonHot, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.GroupButtonBox, gray212);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray179);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray196);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, gray179);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray196);
				BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
				BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
				BrushSet.SetColor(StyleBrush.MenuHeader, gray240);
				BrushSet.SetColor(StyleBrush.CalendarHeader, gray88);
				BrushSet.SetColor(StyleBrush.GalleryItem, gray212);
				BrushSet.SetColor(StyleBrush.GalleryItemHot, gray150);
				BrushSet.SetColor(StyleBrush.GalleryItemToggled, gray150);
				BrushSet.SetColor(StyleBrush.GalleryItemPressed, gray128);
				// CheckBox is White in DarkGray, while its hot and pressed states reuse hotColor
				// and pressedColor.
				BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
				BrushSet.SetColor(StyleBrush.CheckBoxHot, hotColor);
				BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.CheckBoxDisabled, gray210);
				BrushSet.SetColor(StyleBrush.StatusProgress, gray212);
				BrushSet.SetColor(StyleBrush.ScrollBarThumb, gray153);
				BrushSet.SetColor(StyleBrush.ScrollBarButton, gray153);
				BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButtonBrushColor);

				// The accent picks the app menu item hot and pressed brushes, with the same values
				// as in Black, and the menu check box tint.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x00, 0x78, 0xD4));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x10, 0x6E, 0xBE));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xE6, 0xF2, 0xFA));
						break;
					case ThemeColor.Blue:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3C, 0x65, 0xA4));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x2B, 0x57, 0x9A));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xE6, 0xEE, 0xFA));
						break;
					case ThemeColor.Green:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3F, 0x81, 0x59));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x21, 0x73, 0x46));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xE9, 0xF5, 0xEE));
						break;
					case ThemeColor.Orange:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0xC7, 0x50, 0x33));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0xAD, 0x47, 0x2A));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xFC, 0xF0, 0xED));
						break;
					case ThemeColor.Orchid:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x99, 0x53, 0xC0));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x77, 0x19, 0xAA));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xF7, 0xED, 0xF7));
						break;
					case ThemeColor.Red:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3F, 0x81, 0x59));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x21, 0x73, 0x46));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xFC, 0xF0, 0xF0));
						break;
					case ThemeColor.Teal:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x3E, 0x94, 0x8A));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x07, 0x75, 0x68));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xE9, 0xF5, 0xF3));
						break;
					case ThemeColor.Violet:
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(0xFF, 0x87, 0x52, 0xA5));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(0xFF, 0x6A, 0x38, 0x89));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(0xFF, 0xF4, 0xED, 0xF7));
						break;
				}
			}
			else if (themeLightness == ThemeLightness.Colorful)
			{
				Color gray174 = Color.FromArgb(255, 174, 174, 174);
				Color gray197 = Color.FromArgb(255, 197, 197, 197);
				Color gray240 = Color.FromArgb(255, 240, 240, 240);
				// appButtonBrushColor is fixed here. The form title and form button brushes are
				// written only inside the themeColor switch below.
				appButtonBrushColor = Color.FromArgb(255, 243, 242, 241);
				Color hotColor = Color.FromArgb(255, 200, 198, 196);
				Color pressedColor = Color.FromArgb(255, 179, 176, 173);
				BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
				BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
				BrushSet.SetColor(StyleBrush.AppButton, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBar, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.Pressed, pressedColor);
				BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressedColor);
				BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressedColor);
				BrushSet.SetColor(StyleBrush.ToolBarPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.Hot, hotColor);
				BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hotColor);
				BrushSet.SetColor(StyleBrush.DropDownHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarHotDay, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarHot, hotColor);
				BrushSet.SetColor(StyleBrush.Toggled, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarToggled, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarToggledDay, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonHot, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.GroupButtonBox, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarTrack, appButtonBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressedColor);
				BrushSet.SetColor(StyleBrush.MenuHeader, Color.White);
				BrushSet.SetColor(StyleBrush.CalendarHeader, gray240);
				BrushSet.SetColor(StyleBrush.GalleryItem, Color.White);
				BrushSet.SetColor(StyleBrush.GalleryItemHot, gray197);
				BrushSet.SetColor(StyleBrush.GalleryItemToggled, gray197);
				BrushSet.SetColor(StyleBrush.GalleryItemPressed, gray174);
				BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
				BrushSet.SetColor(StyleBrush.CheckBoxHot, hotColor);
				BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarThumb, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarButton, Color.White);
				BrushSet.SetColor(StyleBrush.AppButtonDisabled, appButtonBrushColor);

				// Each case sets formBrushColor and appMenuBrushColor to the same accent value,
				// and writes the form title, form hot and pressed buttons, ribbon progress, app
				// menu item and menu check box brushes. RibbonProgress equals that accent value in
				// every case. An unmatched themeColor writes none of these, and both locals stay
				// empty.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 16, 110, 190);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 42, 138, 212));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 42, 138, 212));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 1, 92, 159));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 90, 158));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 69, 120));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
						break;
					case ThemeColor.Blue:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 43, 87, 154);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 109, 182));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 62, 109, 182));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 18, 64, 120));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 18, 64, 120));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 38, 80));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
						break;
					case ThemeColor.Green:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 33, 115, 70);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 67, 148, 103));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 67, 148, 103));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 27, 93, 57));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 14, 92, 47));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 28));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
						break;
					case ThemeColor.Orange:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 183, 71, 42);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 220, 89, 57));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 220, 89, 57));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 146, 57, 34));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 169, 43, 26));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 116, 9, 17));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
						break;
					case ThemeColor.Orchid:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 119, 25, 170);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 153, 83, 192));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 153, 83, 192));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 101, 21, 144));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 131, 62, 168));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 75, 33, 73));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
						break;
					case ThemeColor.Red:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 164, 55, 58);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 199, 86, 89));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 199, 86, 89));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 131, 44, 46));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 145, 44, 47));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 108, 30, 1));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
						break;
					case ThemeColor.Teal:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 7, 117, 104);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 148, 138));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 62, 148, 138));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 6, 94, 83));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 35, 100, 92));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 80));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
						break;
					case ThemeColor.Violet:
						formBrushColor = appMenuBrushColor = Color.FromArgb(255, 106, 57, 137);
						BrushSet.SetColor(StyleBrush.FormTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormInactiveTitle, formBrushColor);
						BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 135, 82, 164));
						BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 135, 82, 164));
						BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 48, 48, 48));
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
						BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 164));
						BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 84, 46, 109));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
						break;
				}
				// After the switch, StatusProgress takes appMenuBrushColor, so it matches the form
				// title fill of the chosen accent.
				BrushSet.SetColor(StyleBrush.StatusProgress, appMenuBrushColor);
			}
			else if (themeLightness == ThemeLightness.White)
			{
				Color gray240 = Color.FromArgb(255, 240, 240, 240);
				formBrushColor = Color.White;
				appButtonBrushColor = Color.White;
				BrushSet.SetColor(StyleBrush.FormTitle, Color.White);
				BrushSet.SetColor(StyleBrush.FormInactiveTitle, Color.White);
				BrushSet.SetColor(StyleBrush.GroupButtonBox, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarTrack, Color.White);
				BrushSet.SetColor(StyleBrush.GalleryItem, Color.White);
				BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
				BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.White);
				BrushSet.SetColor(StyleBrush.StatusProgress, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarThumb, Color.White);
				BrushSet.SetColor(StyleBrush.ScrollBarButton, Color.White);
				BrushSet.SetColor(StyleBrush.AppButtonDisabled, Color.White);
				BrushSet.SetColor(StyleBrush.MenuHeader, Color.White);
				BrushSet.SetColor(StyleBrush.CalendarHeader, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray240);
				BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray240);

				// Accent-dependent locals filled by the switch. If no case matches they stay
				// empty, and every brush assigned from them below gets Color.Empty.
				Color hotColor = Color.Empty;
				Color pressedColor = Color.Empty;
				// groupPressedColor takes the accent's pressed color after the switch below.
				Color groupPressedColor = Color.Empty;
				Color galleryHotColor = Color.Empty;
				Color galleryPressedColor = Color.Empty;
				Color appMenuHotColor = Color.Empty;
				Color appMenuPressedColor = Color.Empty;

				// Each case also writes RibbonProgress and MenuCheckBox directly, and
				// RibbonProgress equals that case's appMenuBrushColor.
				switch (themeColor)
				{
					case ThemeColor.Azure:
						hotColor = Color.FromArgb(255, 239, 246, 252);
						pressedColor = Color.FromArgb(255, 222, 236, 249);
						galleryHotColor = Color.FromArgb(255, 205, 230, 247);
						galleryPressedColor = Color.FromArgb(255, 146, 192, 224);
						appMenuBrushColor = Color.FromArgb(255, 16, 110, 190);
						appMenuHotColor = Color.FromArgb(255, 0, 120, 212);
						appMenuPressedColor = Color.FromArgb(255, 0, 90, 158);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
						break;
					case ThemeColor.Blue:
						hotColor = Color.FromArgb(255, 227, 236, 250);
						pressedColor = Color.FromArgb(255, 165, 185, 209);
						galleryHotColor = Color.FromArgb(255, 213, 225, 242);
						galleryPressedColor = Color.FromArgb(255, 163, 189, 227);
						appMenuBrushColor = Color.FromArgb(255, 43, 87, 154);
						appMenuHotColor = Color.FromArgb(255, 60, 101, 164);
						appMenuPressedColor = Color.FromArgb(255, 18, 64, 120);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
						break;
					case ThemeColor.Green:
						hotColor = Color.FromArgb(255, 233, 245, 238);
						pressedColor = Color.FromArgb(255, 159, 205, 179);
						galleryHotColor = Color.FromArgb(255, 211, 240, 224);
						galleryPressedColor = Color.FromArgb(255, 134, 191, 160);
						appMenuBrushColor = Color.FromArgb(255, 33, 115, 70);
						appMenuHotColor = Color.FromArgb(255, 63, 129, 89);
						appMenuPressedColor = Color.FromArgb(255, 14, 92, 47);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
						break;
					case ThemeColor.Orange:
						hotColor = Color.FromArgb(255, 252, 240, 237);
						pressedColor = Color.FromArgb(255, 253, 201, 181);
						galleryHotColor = Color.FromArgb(255, 252, 208, 220);
						galleryPressedColor = Color.FromArgb(255, 245, 186, 157);
						appMenuBrushColor = Color.FromArgb(255, 183, 71, 42);
						appMenuHotColor = Color.FromArgb(255, 199, 80, 51);
						appMenuPressedColor = Color.FromArgb(255, 169, 43, 26);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
						break;
					case ThemeColor.Orchid:
						hotColor = Color.FromArgb(255, 214, 185, 230);
						pressedColor = Color.FromArgb(255, 196, 154, 218);
						galleryHotColor = Color.FromArgb(255, 173, 117, 204);
						galleryPressedColor = Color.FromArgb(255, 125, 26, 179);
						appMenuBrushColor = Color.FromArgb(255, 119, 25, 170);
						appMenuHotColor = Color.FromArgb(255, 131, 62, 168);
						appMenuPressedColor = Color.FromArgb(255, 75, 33, 73);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
						break;
					case ThemeColor.Red:
						hotColor = Color.FromArgb(255, 250, 220, 221);
						pressedColor = Color.FromArgb(255, 248, 200, 204);
						galleryHotColor = Color.FromArgb(255, 250, 220, 221);
						galleryPressedColor = Color.FromArgb(255, 247, 168, 171);
						appMenuBrushColor = Color.FromArgb(255, 164, 55, 58);
						appMenuHotColor = Color.FromArgb(255, 197, 76, 81);
						appMenuPressedColor = Color.FromArgb(255, 145, 44, 47);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
						break;
					case ThemeColor.Teal:
						hotColor = Color.FromArgb(255, 255, 247, 240);
						pressedColor = Color.FromArgb(255, 207, 230, 227);
						galleryHotColor = Color.FromArgb(255, 211, 240, 236);
						galleryPressedColor = Color.FromArgb(255, 124, 186, 178);
						appMenuBrushColor = Color.FromArgb(255, 7, 117, 104);
						appMenuHotColor = Color.FromArgb(255, 62, 148, 138);
						appMenuPressedColor = Color.FromArgb(255, 35, 100, 92);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
						break;
					case ThemeColor.Violet:
						hotColor = Color.FromArgb(255, 211, 191, 225);
						pressedColor = Color.FromArgb(255, 192, 163, 211);
						galleryHotColor = Color.FromArgb(255, 211, 191, 225);
						galleryPressedColor = Color.FromArgb(255, 192, 163, 211);
						appMenuBrushColor = Color.FromArgb(255, 106, 57, 137);
						appMenuHotColor = Color.FromArgb(255, 135, 82, 164);
						appMenuPressedColor = Color.FromArgb(255, 84, 46, 109);
						BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
						BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
						break;
				}
				groupPressedColor = pressedColor;
				// hotColor fills the hot and toggled brushes; the pressed brushes take
				// pressedColor, directly or through groupPressedColor.
				BrushSet.SetColor(StyleBrush.Hot, hotColor);
				BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hotColor);
				BrushSet.SetColor(StyleBrush.DropDownHotItem, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarHotDay, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarHot, hotColor);
				BrushSet.SetColor(StyleBrush.Toggled, hotColor);
				BrushSet.SetColor(StyleBrush.ToolBarToggled, hotColor);
				BrushSet.SetColor(StyleBrush.CalendarToggledDay, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonHot, hotColor);
				BrushSet.SetColor(StyleBrush.GroupButtonPressed, groupPressedColor);
				BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, groupPressedColor);
				BrushSet.SetColor(StyleBrush.DropDownPressedItem, groupPressedColor);
				BrushSet.SetColor(StyleBrush.CalendarPressedDay, groupPressedColor);
				BrushSet.SetColor(StyleBrush.ToolBarPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.Pressed, pressedColor);
				BrushSet.SetColor(StyleBrush.CheckBoxHot, hotColor);
				// The gallery hot and pressed colors are reused for the form hot and pressed
				// buttons. Note that FormInactiveHotButton is not written in this branch.
				BrushSet.SetColor(StyleBrush.GalleryItemHot, galleryHotColor);
				BrushSet.SetColor(StyleBrush.GalleryItemToggled, galleryHotColor);
				BrushSet.SetColor(StyleBrush.FormHotButton, galleryHotColor);
				BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressedColor);
				BrushSet.SetColor(StyleBrush.GalleryItemPressed, galleryPressedColor);
				BrushSet.SetColor(StyleBrush.FormPressedButton, galleryPressedColor);
				// In White, AppButton and StatusBar are filled with appMenuBrushColor. The other
				// branches use appButtonBrushColor for these. The application button hot and
				// pressed states and the pressed status bar item take appMenuPressedColor.
				BrushSet.SetColor(StyleBrush.AppButton, appMenuBrushColor);
				BrushSet.SetColor(StyleBrush.StatusBar, appMenuBrushColor);
				BrushSet.SetColor(StyleBrush.AppMenuHotItem, appMenuHotColor);
				BrushSet.SetColor(StyleBrush.StatusBarHotItem, appMenuHotColor);
				BrushSet.SetColor(StyleBrush.AppMenuPressedItem, appMenuPressedColor);
				BrushSet.SetColor(StyleBrush.AppButtonHot, appMenuPressedColor);
				BrushSet.SetColor(StyleBrush.AppButtonPressed, appMenuPressedColor);
				BrushSet.SetColor(StyleBrush.StatusBarPressedItem, appMenuPressedColor);
			}
			// Shared ending: the three locals chosen by the branch fill the form backgrounds, the
			// app menu background and the backstage top panel.
			BrushSet.SetColor(StyleBrush.FormBackground2, formBrushColor);
			BrushSet.SetColor(StyleBrush.FormInactiveBackground2, formBrushColor);
			BrushSet.SetColor(StyleBrush.FormBackground3, appButtonBrushColor);
			BrushSet.SetColor(StyleBrush.AppMenuBackground, appMenuBrushColor);
			BrushSet.SetColor(StyleBrush.BackstageTopPanelBackground, appMenuBrushColor);

			// The four radio mark brushes mirror the check mark colors just written to ColorSet,
			// so radio marks and check marks always share their color in each state.
			BrushSet.SetColor(StyleBrush.RadioMark, ColorSet[StyleColor.CheckMark]);
			BrushSet.SetColor(StyleBrush.RadioMarkDisabled, ColorSet[StyleColor.CheckMarkDisabled]);
			BrushSet.SetColor(StyleBrush.RadioMarkHot, ColorSet[StyleColor.CheckMarkHot]);
			BrushSet.SetColor(StyleBrush.RadioMarkPressed, ColorSet[StyleColor.CheckMarkPressed]);

			// White uses light tints for the contextual tab group brushes. The other lightness
			// values reuse the TabGroupLine colors from SetStyleColors, value for value.
			if (themeLightness == ThemeLightness.White)
			{
				BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(0XFF, 0xF0, 0xF5, 0xFC));
				BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(0XFF, 0xEF, 0xF8, 0xF9));
				BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(0XFF, 0xE6, 0xF3, 0xE6));
				BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(0XFF, 0xFF, 0xF8, 0xED));
				BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(0XFF, 0xFC, 0xF0, 0xF7));
				BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(0XFF, 0xF6, 0xF1, 0xFC));
				BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(0XFF, 0xFF, 0xFB, 0xE6));
			}
			else
			{
				BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(0xFF, 0x34, 0x60, 0x9D));
				BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(0xFF, 0x00, 0x84, 0x98));
				BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(0xFF, 0x11, 0x8A, 0x11));
				BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(0xFF, 0xCF, 0x5C, 0x0A));
				BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(0xFF, 0xA4, 0x3E, 0x48));
				BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(0xFF, 0x88, 0x4E, 0xCF));
				BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(0xFF, 0x98, 0x77, 0x15));
			}
		}
	}
}
