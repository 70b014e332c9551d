/*
 * Holds one ribbon theme as six keyed sets (brushes, colors, layout constants, flags, fonts and
 * glyph images) and fills them from a theme color and a lightness. Update stores the pair in
 * static fields shared by every instance, then calls Refresh. Refresh clears the color and brush
 * sets and refills them through UpdateColors and then UpdateBrushes. With updateColorsOnly false,
 * Refresh also clears constants, fonts and glyphs and runs ApplyDefaults, which runs the same two
 * color passes before writing the rest. UpdateBrushes copies entries that UpdateColors has just
 * written, so that order must hold. Each batch sits between BeginUpdate and EndUpdate, so
 * StyleChanged is raised at most once, when the outermost batch closes.
 */
using C1.Win.Ribbon;
using System;
using System.Drawing;

/// <summary>
/// The six set properties are get-only, so they are assigned once in the constructor and never
/// replaced. Refresh and Dispose clear and refill those same objects, so a caller can safely keep a
/// reference to a set across theme changes. IDisposable is implemented only to clear the sets and
/// silence the event.
/// </summary>
public class RibbonThemeStyle : IDisposable
{
	/// <summary>
	/// Per-instance switch that starts true. It is separate from the static
	/// ApplyMonochromeIconForDarkTheme at the end of the class, so setting one leaves the other
	/// unchanged.
	/// </summary>
	public bool ApplyMonochromeIconDarkTheme { get; set; } = true;
	/// <summary>
	/// Public readonly field that is fixed at 2 for every instance; the constructor does not change
	/// it, so no code in this class can alter it afterwards.
	/// </summary>
	public readonly int Version=2;
	/// <summary>
	/// Builds the six sets and hands each one a reference back to this style. The constructor
	/// writes no theme values: Lightness keeps its default, and the sets hold only their own
	/// initial contents until Refresh, Update or ApplyDefaults runs.
	/// </summary>
	public RibbonThemeStyle()
	{
		BrushSet = new StyleBrushSet(this);
		ColorSet = new StyleColorSet(this);
		ConstSet = new StyleConstSet(this);
		FlagSet = new StyleFlagSet(this);
		FontSet = new StyleFontSet(this);
		GlyphSet = new StyleGlyphSet(this);
	}
	/// <summary>
	/// Nesting depth of open BeginUpdate calls. While it is above zero, RaiseStyleChanged does
	/// nothing; the outermost EndUpdate brings it back to zero and raises once. Dispose parks it at
	/// a very high value so the event stays quiet from then on.
	/// </summary>
	private int updateCount = 0;
	public void Dispose()
	{
		// The counter is raised very high instead of being set to zero. This keeps
		// RaiseStyleChanged silent during the resets below and after disposal. EndUpdate only
		// decrements while the count is above 1, so 999,999 unmatched EndUpdate calls would bring
		// it down to 1, and only the next call would raise the event again.
		updateCount = 1000000;
		// Only the brush, color, font and glyph sets are reset here. ConstSet and FlagSet keep
		// their values.
		BrushSet.ResetBrushes();
		ColorSet.ResetColors();
		FontSet.ResetFonts();
		GlyphSet.ResetGlyphs();
	}
	/// <summary>
	/// True only for ThemeLightness.Black. DarkGray, which UpdateColors gives dark text (37,36,35)
	/// on a light tab background (190,187,184), counts as not dark here.
	/// </summary>
	public bool IsDarkTheme
	{
		get
		{
			return Lightness == ThemeLightness.Black;
		}
	}
	/// <summary>
	/// Written only by Refresh, just before the color passes run. It therefore reflects the last
	/// Refresh on this instance, which can differ from the static CurrentLightness that Update sets
	/// for all instances. ApplyDefaults called on its own leaves it unchanged.
	/// </summary>
	public ThemeLightness Lightness
	{
		get;
		private set;
	}
	/// <summary>
	/// The set is fixed at construction; Refresh only clears and refills its contents.
	/// </summary>
	public StyleBrushSet BrushSet
	{
		get;
	}
	public StyleColorSet ColorSet
	{
		get;
	}
	public StyleConstSet ConstSet
	{
		get;
	}
	public StyleFlagSet FlagSet
	{
		get;
	}
	public StyleFontSet FontSet
	{
		get;
	}
	public StyleGlyphSet GlyphSet
	{
		get;
	}
	/// <summary>
	/// Raised with EventArgs.Empty only when no batch is open. Refresh and RescaleGlyphs each raise
	/// it at most once, from their own EndUpdate, and only when they are not nested inside a
	/// caller's outer batch.
	/// </summary>
	public event EventHandler StyleChanged;
	/// <summary>
	/// Calls nest, and each one must be matched by an EndUpdate. Example: Begin, Begin, End, End
	/// moves the count 0, 1, 2, 1, 0, and StyleChanged is raised once, at the last End.
	/// </summary>
	public void BeginUpdate()
	{
		updateCount += 1;
	}
	public void EndUpdate()
	{
		// This is the inner EndUpdate of a nested batch: it drops one level and raises nothing,
		// leaving the event to the outer batch's closing call.
		if (updateCount > 1)
		{
			updateCount -= 1;
			return;
		}
		// In balanced use the count is exactly 1 here, so this call closes the outermost batch. An
		// EndUpdate with no open batch finds 0 and does nothing, so extra EndUpdate calls raise no
		// event.
		if (updateCount != 0)
		{
			// Zero must be stored before RaiseStyleChanged runs, because that method raises only
			// when the count is zero and would otherwise stay silent.
			updateCount = 0;
			RaiseStyleChanged();
		}
	}
	/// <summary>
	/// Hook for changes made outside a batch. With no batch open it raises at once. Inside a batch
	/// it does nothing and relies on the closing EndUpdate. The null-conditional invoke makes it a
	/// no-op when no handler is attached.
	/// </summary>
	internal void RaiseStyleChanged()
	{
		if (updateCount == 0)
		{
			StyleChanged?.Invoke(this, EventArgs.Empty);
		}
	}
	/// <summary>
	/// Shared by every style (the last Update's choice, which new ribbons and forms start from). The field
	/// starts at Blue so that CurrentColor has a meaningful value before the first Update call. CurrentLightness starts at the enum's default value.
	/// </summary>
	private static ThemeColor currentColor = ThemeColor.Blue;
	/// <summary>
	/// Static, so there is one value for the process and every RibbonThemeStyle instance. The
	/// private setter is used only by Update; Refresh never changes it.
	/// </summary>
	internal static ThemeColor CurrentColor
	{
		get { return currentColor; }
		private set { currentColor = value; }
	}
	private static ThemeLightness currentLightness;
	/// <summary>
	/// Like CurrentColor, only Update changes this value. A Refresh on any instance leaves it
	/// alone, so it can differ from that instance's own Lightness property.
	/// </summary>
	internal static ThemeLightness CurrentLightness
	{
		get { return currentLightness; }
		private set { currentLightness = value; }
	}
	/// <summary>
	/// Records the choice in the shared static pair, then refreshes only this instance's colors and
	/// brushes, because updateColorsOnly is passed as true. Constants, flags, fonts and glyphs keep
	/// their current values. Other instances are not refreshed, although they now read the new
	/// CurrentColor and CurrentLightness.
	/// </summary>
	public void Update(ThemeColor themeColor, ThemeLightness themeLightness)
	{
		// The static pair is written before Refresh, so StyleChanged handlers called at the end of
		// Refresh already read the new CurrentColor and CurrentLightness.
		CurrentColor = themeColor;
		CurrentLightness = themeLightness;
		Refresh(themeColor, themeLightness, true);
	}
	/// <summary>
	/// Rebuilds this style for one color and lightness inside a single batch. With updateColorsOnly
	/// true, only the color and brush sets are cleared and refilled. With false, the constant, font
	/// and glyph sets are cleared as well, and ApplyDefaults refills everything. FlagSet is never
	/// reset here; ApplyDefaults only overwrites the flags it names.
	/// </summary>
	public void Refresh(ThemeColor themeColor, ThemeLightness themeLightness, bool updateColorsOnly)
	{
		// The batch keeps the many single writes below from raising StyleChanged one by one. The
		// EndUpdate at the end raises it once, if this is the outermost batch.
		BeginUpdate();
		// Both paths clear brushes and colors first. Any entry that the chosen branch below does
		// not write is therefore left at whatever the reset gives, not at the previous theme's
		// value.
		BrushSet.ResetBrushes();
		ColorSet.ResetColors();
		// Lightness is stored before the fill, so IsDarkTheme already reports the new lightness
		// while the sets are refilled. Both branches pass this stored value, which equals
		// themeLightness.
		Lightness = themeLightness;
		if (updateColorsOnly)
		{
			// UpdateColors must run first. UpdateBrushes copies ColorSet entries such as
			// TabBackground, DisabledText, HotTabBackground and the CheckMark colors into brushes,
			// so swapping the two calls would copy the values left by the reset.
			UpdateColors(themeColor, Lightness);
			UpdateBrushes(themeColor, Lightness);
		}
		else
		{
			// On the full path, constants, fonts and glyphs are cleared too. ApplyDefaults then
			// runs both color passes itself before setting flags, constants, fonts and glyph
			// images, which is why this branch does not call UpdateColors directly.
			ConstSet.ResetConsts();
			FontSet.ResetFonts();
			GlyphSet.ResetGlyphs();
			ApplyDefaults(themeColor, Lightness);
		}
		EndUpdate();
	}
	/// <summary>
	/// Picks the recolor entry for an image palette by reading ColorSet at call time. Nothing is
	/// cached, so the result always matches the set's current contents.
	/// </summary>
	internal Color GetImageRecolor(StyleImagePalette palette)
	{
		Color result;
		switch (palette)
		{
			case StyleImagePalette.FormItem:
				result = ColorSet[StyleColor.FormItemImageRecolor];
				break;
			case StyleImagePalette.RibbonItem:
				result = ColorSet[StyleColor.RibbonItemImageRecolor];
				break;
			case StyleImagePalette.GalleryItem:
				result = ColorSet[StyleColor.GalleryItemImageRecolor];
				break;
			case StyleImagePalette.DropDown:
				result = ColorSet[StyleColor.DropDownImageRecolor];
				break;
			// The default arm covers every palette value not listed above. Any other palette,
			// including one added to the enum later, gets the status bar recolor entry.
			default:
				result = ColorSet[StyleColor.StatusBarImageRecolor];
				break;
		}
		return result;
	}
	/// <summary>
	/// Re-renders glyph images for a new DPI and, when the DPI actually changes, rescales every
	/// font. Both steps run inside one batch, so listeners see a single StyleChanged. The handler
	/// is passed straight through to GlyphSet.SetScaledImage.
	/// </summary>
	internal void RescaleGlyphs(int oldDpi, int newDpi, ISupportDpi handler)
	{
		BeginUpdate();
		// Visits every StyleGlyph value. Six are skipped: None and the Close, Help, Restore,
		// Maximize and Minimize button glyphs. These are the same six that ApplyDefaults does not
		// load from resources; all other glyphs are rescaled.
		foreach (var item in (StyleGlyph[])Enum.GetValues(typeof(StyleGlyph)))
		{
			// The nested switch works as a second exclusion list: None, CloseButton, HelpButton
			// and RestoreButton break in the outer switch, and MaximizeButton and MinimizeButton
			// break in the inner one. A glyph added to neither list gets rescaled.
			switch (item)
			{
				default:
					switch (item)
					{
						default:
							// Each glyph is scaled from the image the set currently returns for it
							// and then stored back. This happens even when newDpi equals oldDpi,
							// unlike the font step below.
							GlyphSet.SetScaledImage(item, GlyphSet[item], newDpi, handler);
							break;
						case StyleGlyph.MaximizeButton:
						case StyleGlyph.MinimizeButton:
							break;
					}
					break;
				case StyleGlyph.None:
				case StyleGlyph.CloseButton:
				case StyleGlyph.HelpButton:
				case StyleGlyph.RestoreButton:
					break;
			}
		}
		// Fonts are scaled from oldDpi to newDpi only when the two differ. Every StyleFont member
		// is visited, including ones ApplyDefaults never sizes, such as MenuBold, MenuHeader and
		// Tooltip.
		if (newDpi != oldDpi)
		{
			foreach (var item in (StyleFont[])Enum.GetValues(typeof(StyleFont)))
			{
				FontSet[item].ApplyScale(oldDpi, newDpi);
			}
		}
		EndUpdate();
	}
	/// <summary>
	/// Writes the complete default look for one color and lightness: both color passes first, then
	/// flags, layout constants, font sizes and styles, glyph images and the watermark opacity. It
	/// opens no batch of its own and does not set Lightness. Refresh does both around it, so a
	/// direct caller gets neither.
	/// </summary>
	internal void ApplyDefaults(ThemeColor themeColor, ThemeLightness themeLightness)
	{
		// Colors must come before brushes, because UpdateBrushes copies several ColorSet entries.
		UpdateColors(themeColor, themeLightness);
		UpdateBrushes(themeColor, themeLightness);
		// TooltipBorder is the only flag turned on; every other flag listed here is turned off.
		// Flags not listed keep whatever FlagSet already holds, since neither Refresh nor Dispose
		// resets that set.
		FlagSet[StyleFlag.TooltipBorder] = true;
		FlagSet[StyleFlag.TooltipShadow] = false;
		FlagSet[StyleFlag.TooltipRoundedCorners] = false;
		FlagSet[StyleFlag.TooltipUseFading] = false;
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
		// Layout constants stored as plain integers; this class fixes no unit for them. Related
		// values: FormButtonWidth 46 and MdiChildButtonWidth 34; FormTitleHeight 34 and
		// MdiFormTitleHeight 24; ContentAreaHeight 99 and SimplifiedContentAreaHeight 43; small,
		// medium and large item heights of 23, 38 and 69. Each is a separate key, so changing one
		// leaves its partner as it is.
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
		ConstSet[StyleConst.StatusBarHeight] = 22;
		ConstSet[StyleConst.StatusBarAreaSeparatorWidth] = 2;
		ConstSet[StyleConst.StatusBarSeparatorWidth] = 10;
		ConstSet[StyleConst.StatusBarSeparatorHorizontalPadding] = 0;
		ConstSet[StyleConst.StatusBarSeparatorVerticalPadding] = 1;
		ConstSet[StyleConst.SizingGripAreaWidth] = 12;
		ConstSet[StyleConst.TabGroupTopLineHeight] = 4;
		ConstSet[StyleConst.TabGroupBottomPadding] = 2;
		ConstSet[StyleConst.TabAreaHeight] = 28;
		ConstSet[StyleConst.ContentAreaHeight] = 99;
		ConstSet[StyleConst.SimplifiedContentAreaHeight] = 43;
		ConstSet[StyleConst.GroupButtonBoxSize] = 30;
		ConstSet[StyleConst.MoreMenuItemHeight] = 25;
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
		// From here to ScrollBarMargins, every corner, margin, border and spacing value is zero
		// except TabLineHeight and QatDropDownPadding, which are both 3. This fits the flags
		// above, which turn off the content area shadow and border and drop-down corners.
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
		// Each listed font gets a cap (MaxSize) and a size. FormTitle, Text and GroupText use 12
		// and 9; the app button and tab fonts use 14 and 10. FontSample gets only a size of 12 and
		// no cap.
		FontSet[StyleFont.FormTitle].MaxSize = 12f;
		FontSet[StyleFont.FormTitle].Size = 9f;
		FontSet[StyleFont.Text].MaxSize = 12f;
		FontSet[StyleFont.Text].Size = 9f;
		FontSet[StyleFont.AppButtonText].MaxSize = 14f;
		FontSet[StyleFont.AppButtonText].Size = 10f;
		FontSet[StyleFont.AppButtonHotText].MaxSize = 14f;
		FontSet[StyleFont.AppButtonHotText].Size = 10f;
		FontSet[StyleFont.TabGroup].MaxSize = 14f;
		FontSet[StyleFont.TabGroup].Size = 10f;
		FontSet[StyleFont.TabText].MaxSize = 14f;
		FontSet[StyleFont.TabText].Size = 10f;
		FontSet[StyleFont.TabHotText].MaxSize = 14f;
		FontSet[StyleFont.TabHotText].Size = 10f;
		FontSet[StyleFont.TabSelectedText].MaxSize = 14f;
		FontSet[StyleFont.TabSelectedText].Size = 10f;
		FontSet[StyleFont.GroupText].MaxSize = 12f;
		FontSet[StyleFont.GroupText].Size = 9f;
		FontSet[StyleFont.FontSample].Size = 12f;
		// Loads a resource image for every glyph except the six that RescaleGlyphs also skips.
		// Those six are not assigned here, so on the full Refresh path they keep whatever
		// ResetGlyphs left in them.
		foreach (var item in (StyleGlyph[])Enum.GetValues(typeof(StyleGlyph)))
		{
			switch (item)
			{
				case StyleGlyph.None:
				case StyleGlyph.CloseButton:
				case StyleGlyph.HelpButton:
				case StyleGlyph.RestoreButton:
				case StyleGlyph.MaximizeButton:
				case StyleGlyph.MinimizeButton:
					break;
				default:
					// The resource name is a fixed prefix, a dot, the enum member's name and .png.
					// Renaming a StyleGlyph member therefore changes which image is looked up.
					GlyphSet.Update(item, ImageUtil.LoadImage($"Office2019.{item}.png"), true);
					break;
			}
		}
		// Watermark opacity depends only on lightness: 12 for Black, 15 for DarkGray, 16 for
		// Colorful and 8 for White. There is no default arm, so any other lightness value leaves
		// the constant as it was.
		switch (themeLightness)
		{
			case ThemeLightness.Black:
				ConstSet[StyleConst.WatermarkOpacity] = 12;
				break;
			case ThemeLightness.DarkGray:
				ConstSet[StyleConst.WatermarkOpacity] = 15;
				break;
			case ThemeLightness.Colorful:
				ConstSet[StyleConst.WatermarkOpacity] = 16;
				break;
			case ThemeLightness.White:
				ConstSet[StyleConst.WatermarkOpacity] = 8;
				break;
		}
		ConstSet[StyleConst.TooltipGradient] = 0;
		// Bold is set on the hot and selected variants (AppButtonHotText, TabHotText,
		// TabSelectedText) but not on AppButtonText or TabText. Since their sizes match above, hot
		// and selected text differs from plain text by weight alone.
		FontSet[StyleFont.AppButtonHotText].Bold = true;
		FontSet[StyleFont.TabHotText].Bold = true;
		FontSet[StyleFont.TabSelectedText].Bold = true;
		FontSet[StyleFont.MenuBold].Bold = true;
		FontSet[StyleFont.MenuHeader].Bold = true;
		FontSet[StyleFont.Tooltip].Italic = false;
	}
	/// <summary>
	/// Fills ColorSet in three stages. First come entries common to all lightnesses. Next, one
	/// branch per lightness builds local role colors, such as text, glyph, border and background,
	/// and assigns each one to many entries, with a ThemeColor switch for the hue-dependent ones.
	/// Last, a common tail writes entries fed from textColor, glyphColor and captionBorder, plus
	/// fixed and per-hue tab colors.
	/// </summary>
	private void UpdateColors(ThemeColor themeColor, ThemeLightness themeLightness)
	{
		// These common values are written first so branches below can override them. Black and
		// DarkGray replace AppMenuItemHotText and AppMenuItemPressedText with per-color values and
		// overwrite GroupButtonBoxBorder with their boxBorder. Colorful and White keep the white
		// text and the (198,198,198) border set here.
		ColorSet[StyleColor.TabCaptionHotBorder] = Color.Transparent;
		ColorSet[StyleColor.FormHotCloseButton] = Color.White;
		ColorSet[StyleColor.FormPressedCloseButton] = Color.White;
		ColorSet[StyleColor.FormInactiveHotCloseButton] = Color.White;
		ColorSet[StyleColor.AppMenuItemText] = Color.White;
		ColorSet[StyleColor.AppMenuItemHotText] = Color.White;
		ColorSet[StyleColor.AppMenuItemPressedText] = Color.White;
		ColorSet[StyleColor.AppMenuItemDisabledText] = Color.FromArgb(255, 177, 177, 177);
		ColorSet[StyleColor.AppMenuTabGlyph] = Color.FromArgb(255, 212, 212, 212);
		ColorSet[StyleColor.GroupButtonBoxBorder] = Color.FromArgb(255, 198, 198, 198);
		// Filled by the lightness branch. textColor, glyphColor and captionBorder are read by the
		// common tail after the if-chain. A lightness outside the four branches leaves them as
		// Color.Empty, and the tail then writes Color.Empty to the form glyph, caption border and
		// app-menu glyph entries.
		var accent = Color.Empty;
		var textColor = Color.Empty;
		var glyphColor = Color.Empty;
		var captionBorder = Color.Empty;
		if (themeLightness == ThemeLightness.Black)
		{
			#region Black
			// Black branch: white text and caption border on dark grays. The locals name each role
			// once so that many entries share it. For example, glyph (210,210,210) feeds
			// CheckMark, DropDownArrow, SubmenuArrow and others, so changing that one local
			// recolors them all together.
			var gray10 = Color.FromArgb(255, 10, 10, 10);
			var gray38 = Color.FromArgb(255, 38, 38, 38);
			var gray54 = Color.FromArgb(255, 54, 54, 54);
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray80 = Color.FromArgb(255, 80, 80, 80);
			var gray177 = Color.FromArgb(255, 177, 177, 177);
			accent = gray54;
			// textColor and captionBorder both become white. The tail copies captionBorder into
			// TabCaptionBorder and textColor into the four FormAppMenu glyph entries.
			textColor = captionBorder = Color.White;
			glyphColor = Color.White;
			var inactiveBorder = gray10;
			var formBackground = gray38;
			var tabBackground = Color.FromArgb(255, 50, 49, 48);
			var dropDownBackground = gray54;
			var dropDownBorder = Color.FromArgb(255, 94, 94, 94);
			var inactiveText = Color.FromArgb(255, 177, 177, 177);
			var disabledText = Color.FromArgb(255, 96, 94, 92);
			var glyph = Color.FromArgb(255, 210, 210, 210);
			var glyphHot = Color.White;
			var glyphDisabled = gray80;
			var separator = Color.FromArgb(255, 72, 70, 68);
			var appMenuDisabledGlyph = gray80;
			var boxBorder = Color.FromArgb(255, 104, 104, 104);
			var progressDisabledBorder = gray68;
			var itemText = Color.FromArgb(255, 240, 240, 240);
			var itemDisabledText = Color.FromArgb(255, 136, 136, 136);
			var boxText = Color.FromArgb(255, 218, 218, 218);
			var boxBackground = gray68;
			var boxDisabled = gray68;
			var buttonBoxBorder = Color.FromArgb(255, 96, 94, 92);
			var toggledBorder = Color.FromArgb(255, 72, 70, 68);
			var hotToggledBorder = Color.FromArgb(255, 96, 94, 92);
			var scrollBarBorder = Color.FromArgb(255, 59, 59, 59);
			ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
			ColorSet[StyleColor.AppMenuTabLine] = gray177;
			ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
			ColorSet[StyleColor.AppButtonHotText] = textColor;
			ColorSet[StyleColor.AppButtonPressedText] = textColor;
			ColorSet[StyleColor.AppButtonText] = textColor;
			ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
			ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
			ColorSet[StyleColor.BoxBackground] = boxBackground;
			ColorSet[StyleColor.BoxBorder] = boxBorder;
			ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
			ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
			ColorSet[StyleColor.BoxDropDownArrow] = glyph;
			ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
			ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
			ColorSet[StyleColor.BoxText] = boxText;
			ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
			ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
			ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
			ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
			ColorSet[StyleColor.CalendarHeaderText] = itemText;
			ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.CalendarText] = itemText;
			ColorSet[StyleColor.CalendarTextInactive] = disabledText;
			ColorSet[StyleColor.CheckBoxBorder] = Color.FromArgb(255, 158, 158, 158);
			ColorSet[StyleColor.CheckBoxDisabledBorder] = glyphDisabled;
			ColorSet[StyleColor.CheckBoxHotBorder] = Color.FromArgb(255, 174, 174, 174);
			ColorSet[StyleColor.CheckMark] = glyph;
			ColorSet[StyleColor.CheckMarkDisabled] = glyphDisabled;
			ColorSet[StyleColor.CheckMarkHot] = glyphHot;
			ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
			ColorSet[StyleColor.DisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.DisabledTabText] = disabledText;
			ColorSet[StyleColor.DisabledText] = disabledText;
			ColorSet[StyleColor.DropDownArrow] = glyph;
			ColorSet[StyleColor.DropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.DropDownArrowHot] = glyph;
			ColorSet[StyleColor.DropDownArrowPressed] = glyph;
			ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
			ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
			ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
			ColorSet[StyleColor.DropDownHotText] = itemText;
			ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 78, 78, 78);
			ColorSet[StyleColor.DropDownPressedText] = itemText;
			ColorSet[StyleColor.DropDownText] = itemText;
			ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.FromArgb(255, 210, 210, 210);
			ColorSet[StyleColor.FormActiveBorder] = Color.FromArgb(255, 121, 119, 117);
			ColorSet[StyleColor.FormActiveTitleText] = Color.White;
			ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
			ColorSet[StyleColor.FormBackground] = formBackground;
			ColorSet[StyleColor.FormDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.FormDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.FormInactiveAppMenuTitleText] = inactiveText;
			ColorSet[StyleColor.FormInactiveBorder] = inactiveBorder;
			ColorSet[StyleColor.FormInactiveGlyph] = inactiveText;
			ColorSet[StyleColor.FormInactiveTitleText] = inactiveText;
			ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
			ColorSet[StyleColor.FormItemText] = itemText;
			ColorSet[StyleColor.FormTitleLine] = inactiveBorder;
			ColorSet[StyleColor.GalleryItemHotText] = itemText;
			ColorSet[StyleColor.GalleryItemPressedText] = itemText;
			ColorSet[StyleColor.GalleryItemText] = itemText;
			ColorSet[StyleColor.Glyph] = glyph;
			ColorSet[StyleColor.GlyphDisabled] = glyphDisabled;
			ColorSet[StyleColor.GlyphHot] = glyphHot;
			ColorSet[StyleColor.GlyphPressed] = glyphHot;
			ColorSet[StyleColor.GroupCaptionText] = textColor;
			ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
			ColorSet[StyleColor.GroupPopupBorder] = boxBorder;
			ColorSet[StyleColor.GroupSeparator] = separator;
			ColorSet[StyleColor.GroupButtonBoxBorder] = boxBorder;
			ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 72, 70, 68);
			ColorSet[StyleColor.HotTabText] = textColor;
			ColorSet[StyleColor.HotText] = textColor;
			ColorSet[StyleColor.ToggledBorder] = toggledBorder;
			ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ItemSeparator] = separator;
			ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
			ColorSet[StyleColor.KeyTipText] = Color.Black;
			ColorSet[StyleColor.MenuBoldText] = itemText;
			ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
			ColorSet[StyleColor.MenuCheckMark] = glyph;
			ColorSet[StyleColor.MenuDropDownArrow] = glyph;
			ColorSet[StyleColor.MenuDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.MenuHeaderText] = Color.FromArgb(255, 235, 235, 235);
			ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.PressedText] = textColor;
			ColorSet[StyleColor.RibbonProgressBorder] = boxBorder;
			ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.RibbonTrackBar] = textColor;
			ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
			ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
			ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
			ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
			ColorSet[StyleColor.ScrollBarArrow] = Color.FromArgb(255, 153, 153, 153);
			ColorSet[StyleColor.ScrollBarArrowHot] = Color.FromArgb(255, 153, 153, 153);
			ColorSet[StyleColor.ScrollBarArrowPressed] = Color.FromArgb(255, 153, 153, 153);
			ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarButtonHotBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarButtonPressedBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbHotBorder] = Color.FromArgb(255, 16, 16, 16);
			ColorSet[StyleColor.ScrollBarThumbPressedBorder] = Color.FromArgb(255, 16, 16, 16);
			ColorSet[StyleColor.SelectedTabText] = textColor;
			ColorSet[StyleColor.StackScrollArrow] = glyph;
			ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
			ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
			ColorSet[StyleColor.StatusBarHotText] = textColor;
			ColorSet[StyleColor.StatusBarPressedText] = textColor;
			ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
			ColorSet[StyleColor.StatusBarText] = textColor;
			ColorSet[StyleColor.StatusDropDownArrow] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.StatusProgressBorder] = boxBorder;
			ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBar] = glyph;
			ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.SubmenuArrow] = glyph;
			ColorSet[StyleColor.TabBackground] = tabBackground;
			ColorSet[StyleColor.TabBorder] = tabBackground;
			ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
			ColorSet[StyleColor.TabText] = textColor;
			ColorSet[StyleColor.Text] = textColor;
			ColorSet[StyleColor.ToggledText] = textColor;
			ColorSet[StyleColor.ToolBarArrow] = glyph;
			ColorSet[StyleColor.ToolBarArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
			ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
			ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
			ColorSet[StyleColor.ToolBarHotText] = textColor;
			ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
			ColorSet[StyleColor.ToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ToolBarPressedText] = textColor;
			ColorSet[StyleColor.ToolBarText] = textColor;
			ColorSet[StyleColor.ToolBarToggledText] = textColor;
			ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
			ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.TooltipBackground] = Color.FromArgb(255, 235, 235, 235);
			ColorSet[StyleColor.TooltipBorder] = Color.FromArgb(255, 190, 190, 190);
			ColorSet[StyleColor.TooltipText] = gray38;
			// On Black, only a few entries vary by theme color: the app menu item hot and pressed
			// text, the status bar track bar hot and pressed glyphs, and BoxHotBorder.
			// BoxHotBorder is written only inside this switch, so a color outside the eight cases
			// leaves it unwritten by this pass, and the tail's BoxFocusedBorder copy follows it.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 0, 120, 212);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 16, 110, 190);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 43, 136, 216);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 43, 136, 216);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				// Worked case for Blue: app menu hot text (60,101,164), pressed text (43,87,154),
				// and status track bar glyphs (74,120,176). The DarkGray switch below repeats the
				// same two app menu values.
				case ThemeColor.Blue:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 60, 101, 164);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 43, 87, 154);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 74, 120, 176);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 74, 120, 176);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				case ThemeColor.Green:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				case ThemeColor.Orange:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 199, 80, 51);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 173, 71, 42);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 232, 110, 88);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 232, 110, 88);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				case ThemeColor.Orchid:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 153, 83, 192);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 119, 25, 170);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 153, 83, 192);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 153, 83, 192);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				case ThemeColor.Red:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 164, 55, 58);
					break;
				case ThemeColor.Teal:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 62, 148, 138);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 7, 117, 104);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 181, 181, 181);
					break;
				case ThemeColor.Violet:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 135, 82, 165);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 106, 56, 137);
					ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 78, 150, 104);
					ColorSet[StyleColor.BoxHotBorder] = Color.FromArgb(255, 115, 184, 174);
					break;
			}
			#endregion
		}
		else if (themeLightness == ThemeLightness.DarkGray)
		{
			#region DarkGray
			// DarkGray branch: white form glyphs, dark text (37,36,35) and a light tab background
			// (190,187,184), with accent and captionBorder both gray38. Unlike Black, the status
			// track bar glyphs and BoxHotBorder are fixed values written before the color switch,
			// and the switch varies only the app menu item text.
			var gray16 = Color.FromArgb(255, 16, 16, 16);
			var gray38 = Color.FromArgb(255, 38, 38, 38);
			var gray48 = Color.FromArgb(255, 48, 48, 48);
			var gray54 = Color.FromArgb(255, 54, 54, 54);
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray69 = Color.FromArgb(255, 69, 69, 69);
			var gray80 = Color.FromArgb(255, 80, 80, 80);
			var gray96 = Color.FromArgb(255, 96, 96, 96);
			var gray102 = Color.FromArgb(255, 102, 102, 102);
			var gray128 = Color.FromArgb(255, 128, 128, 128);
			var gray136 = Color.FromArgb(255, 136, 136, 136);
			var gray190 = Color.FromArgb(255, 190, 190, 190);
			var gray212 = Color.FromArgb(255, 212, 212, 212);
			var gray240 = Color.FromArgb(255, 240, 240, 240);
			accent = captionBorder = gray38;
			textColor = Color.FromArgb(255, 37, 36, 35);
			glyphColor = Color.White;
			var inactiveBorder = gray68;
			var formBackground = gray102;
			var tabBackground = Color.FromArgb(255, 190, 187, 184);
			var dropDownBackground = gray240;
			var dropDownBorder = Color.FromArgb(255, 172, 172, 172);
			var inactiveText = Color.FromArgb(255, 177, 177, 177);
			var disabledText = Color.FromArgb(255, 121, 119, 117);
			var glyph = gray48;
			var glyphHot = gray48;
			var glyphDisabled = gray128;
			var separator = Color.FromArgb(255, 121, 119, 117);
			var appMenuDisabledGlyph = gray128;
			var boxBorder = gray128;
			var progressDisabledBorder = gray128;
			var itemText = gray68;
			var itemDisabledText = gray136;
			var boxText = gray38;
			var boxBackground = gray212;
			var boxDisabled = gray136;
			var buttonBoxBorder = Color.FromArgb(255, 161, 159, 157);
			var toggledBorder = Color.FromArgb(255, 151, 149, 147);
			var hotToggledBorder = Color.FromArgb(255, 138, 136, 134);
			var scrollBarBorder = gray54;
			ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 59, 58, 57);
			ColorSet[StyleColor.AppMenuTabLine] = gray102;
			ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
			ColorSet[StyleColor.AppButtonHotText] = textColor;
			ColorSet[StyleColor.AppButtonPressedText] = textColor;
			ColorSet[StyleColor.AppButtonText] = textColor;
			ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
			ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
			ColorSet[StyleColor.BoxBackground] = boxBackground;
			ColorSet[StyleColor.BoxBorder] = boxBorder;
			ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
			ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
			ColorSet[StyleColor.BoxDropDownArrow] = glyph;
			ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
			ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
			ColorSet[StyleColor.BoxText] = boxText;
			ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
			ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
			ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
			ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
			ColorSet[StyleColor.CalendarHeaderText] = itemText;
			ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.CalendarText] = itemText;
			ColorSet[StyleColor.CalendarTextInactive] = disabledText;
			ColorSet[StyleColor.CheckBoxBorder] = gray69;
			ColorSet[StyleColor.CheckBoxDisabledBorder] = glyphDisabled;
			ColorSet[StyleColor.CheckBoxHotBorder] = gray80;
			ColorSet[StyleColor.CheckMark] = glyph;
			ColorSet[StyleColor.CheckMarkDisabled] = glyphDisabled;
			ColorSet[StyleColor.CheckMarkHot] = glyphHot;
			ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
			ColorSet[StyleColor.DisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.DisabledTabText] = disabledText;
			ColorSet[StyleColor.DisabledText] = disabledText;
			ColorSet[StyleColor.DropDownArrow] = glyph;
			ColorSet[StyleColor.DropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.DropDownArrowHot] = glyph;
			ColorSet[StyleColor.DropDownArrowPressed] = glyph;
			ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
			ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
			ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
			ColorSet[StyleColor.DropDownHotText] = itemText;
			ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
			ColorSet[StyleColor.DropDownPressedText] = itemText;
			ColorSet[StyleColor.DropDownText] = itemText;
			ColorSet[StyleColor.FormActiveAppMenuTitleText] = Color.White;
			ColorSet[StyleColor.FormActiveBorder] = gray68;
			ColorSet[StyleColor.FormActiveTitleText] = Color.White;
			ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
			ColorSet[StyleColor.FormBackground] = formBackground;
			ColorSet[StyleColor.FormDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.FormDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.FormInactiveAppMenuTitleText] = inactiveText;
			ColorSet[StyleColor.FormInactiveBorder] = inactiveBorder;
			ColorSet[StyleColor.FormInactiveGlyph] = inactiveText;
			ColorSet[StyleColor.FormInactiveTitleText] = inactiveText;
			ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
			ColorSet[StyleColor.FormItemText] = itemText;
			ColorSet[StyleColor.FormTitleLine] = inactiveBorder;
			ColorSet[StyleColor.GalleryItemHotText] = itemText;
			ColorSet[StyleColor.GalleryItemPressedText] = itemText;
			ColorSet[StyleColor.GalleryItemText] = itemText;
			ColorSet[StyleColor.Glyph] = glyph;
			ColorSet[StyleColor.GlyphDisabled] = glyphDisabled;
			ColorSet[StyleColor.GlyphHot] = glyphHot;
			ColorSet[StyleColor.GlyphPressed] = glyphHot;
			ColorSet[StyleColor.GroupCaptionText] = textColor;
			ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
			ColorSet[StyleColor.GroupPopupBorder] = boxBorder;
			ColorSet[StyleColor.GroupSeparator] = separator;
			ColorSet[StyleColor.GroupButtonBoxBorder] = boxBorder;
			ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 200, 198, 196);
			ColorSet[StyleColor.HotTabText] = textColor;
			ColorSet[StyleColor.HotText] = textColor;
			ColorSet[StyleColor.ToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ItemSeparator] = separator;
			ColorSet[StyleColor.KeyTipBackground] = Color.FromArgb(255, 255, 214, 51);
			ColorSet[StyleColor.KeyTipText] = Color.Black;
			ColorSet[StyleColor.MenuBoldText] = itemText;
			ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
			ColorSet[StyleColor.MenuCheckMark] = glyph;
			ColorSet[StyleColor.MenuDropDownArrow] = glyph;
			ColorSet[StyleColor.MenuDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.MenuHeaderText] = gray96;
			ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.PressedText] = textColor;
			ColorSet[StyleColor.RibbonProgressBorder] = boxBorder;
			ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.RibbonTrackBar] = textColor;
			ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
			ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
			ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
			ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
			ColorSet[StyleColor.ScrollBarArrow] = gray48;
			ColorSet[StyleColor.ScrollBarArrowHot] = gray48;
			ColorSet[StyleColor.ScrollBarArrowPressed] = gray48;
			ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray16;
			ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray16;
			ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbHotBorder] = gray16;
			ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray16;
			ColorSet[StyleColor.SelectedTabText] = textColor;
			ColorSet[StyleColor.StackScrollArrow] = glyph;
			ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
			ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
			ColorSet[StyleColor.StatusBarHotText] = textColor;
			ColorSet[StyleColor.StatusBarPressedText] = textColor;
			ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
			ColorSet[StyleColor.StatusBarText] = textColor;
			ColorSet[StyleColor.StatusDropDownArrow] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.StatusProgressBorder] = boxBorder;
			ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBar] = glyph;
			ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.SubmenuArrow] = glyph;
			ColorSet[StyleColor.TabBackground] = tabBackground;
			ColorSet[StyleColor.TabBorder] = tabBackground;
			ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
			ColorSet[StyleColor.TabText] = textColor;
			ColorSet[StyleColor.Text] = textColor;
			ColorSet[StyleColor.ToggledText] = textColor;
			ColorSet[StyleColor.ToolBarArrow] = glyph;
			ColorSet[StyleColor.ToolBarArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
			ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
			ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
			ColorSet[StyleColor.ToolBarHotText] = textColor;
			ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
			ColorSet[StyleColor.ToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ToolBarPressedText] = textColor;
			ColorSet[StyleColor.ToolBarText] = textColor;
			ColorSet[StyleColor.ToolBarToggledText] = textColor;
			ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
			ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.TooltipBackground] = gray240;
			ColorSet[StyleColor.TooltipBorder] = gray190;
			ColorSet[StyleColor.TooltipText] = gray38;
			// These three entries are the same for every theme color under DarkGray, so they sit
			// outside the switch. BoxHotBorder is gray80 here, and the tail's BoxFocusedBorder
			// copies it.
			ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 138, 136, 134);
			ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 151, 149, 147);
			ColorSet[StyleColor.BoxHotBorder] = gray80;
			// Each case sets the app menu item hot and pressed text to the same values the Black
			// branch uses for that color. For example, Azure uses (0,120,212) for hot and
			// (16,110,190) for pressed.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 0, 120, 212);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 16, 110, 190);
					break;
				case ThemeColor.Blue:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 60, 101, 164);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 43, 87, 154);
					break;
				case ThemeColor.Green:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
					break;
				case ThemeColor.Orange:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 199, 80, 51);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 173, 71, 42);
					break;
				case ThemeColor.Orchid:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 153, 83, 192);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 119, 25, 170);
					break;
				case ThemeColor.Red:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 63, 129, 89);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 33, 115, 70);
					break;
				case ThemeColor.Teal:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 62, 148, 138);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 7, 117, 104);
					break;
				case ThemeColor.Violet:
					ColorSet[StyleColor.AppMenuItemHotText] = Color.FromArgb(255, 135, 82, 165);
					ColorSet[StyleColor.AppMenuItemPressedText] = Color.FromArgb(255, 106, 56, 137);
					break;
			}
			#endregion
		}
		else if (themeLightness == ThemeLightness.Colorful)
		{
			#region Colorful
			// Colorful branch: light neutral grays for content, with the theme color driving the
			// form chrome. After the switch, accent becomes the form borders, the title line and
			// the caption border, while inactiveText and appMenuDisabledGlyph are chosen per
			// color. textColor (72,70,68) is the same as in White.
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray80 = Color.FromArgb(255, 80, 80, 80);
			var gray82 = Color.FromArgb(255, 82, 82, 82);
			var gray93 = Color.FromArgb(255, 93, 93, 93);
			var gray94 = Color.FromArgb(255, 94, 94, 94);
			var gray106 = Color.FromArgb(255, 106, 106, 106);
			var gray110 = Color.FromArgb(255, 110, 110, 110);
			var gray119 = Color.FromArgb(255, 119, 119, 119);
			var gray126 = Color.FromArgb(255, 126, 126, 126);
			var gray150 = Color.FromArgb(255, 150, 150, 150);
			var gray171 = Color.FromArgb(255, 171, 171, 171);
			var gray177 = Color.FromArgb(255, 177, 177, 177);
			var gray190 = Color.FromArgb(255, 190, 190, 190);
			var gray197 = Color.FromArgb(255, 197, 197, 197);
			var gray198 = Color.FromArgb(255, 198, 198, 198);
			var gray241 = Color.FromArgb(255, 241, 241, 241);
			textColor = Color.FromArgb(255, 72, 70, 68);
			glyphColor = Color.White;
			var formBackground = gray241;
			var tabBackground = gray241;
			var dropDownBackground = Color.White;
			var dropDownBorder = gray198;
			var disabledText = Color.FromArgb(255, 179, 176, 173);
			var glyph = gray126;
			var glyphHot = gray80;
			var glyphDisabled = gray197;
			var separator = Color.FromArgb(255, 179, 176, 173);
			var boxBorder = gray197;
			var progressDisabledBorder = gray197;
			var itemText = gray94;
			var itemDisabledText = gray177;
			var boxText = gray68;
			var boxBackground = Color.White;
			var boxDisabled = gray177;
			var buttonBoxBorder = Color.FromArgb(255, 225, 223, 221);
			var toggledBorder = Color.FromArgb(255, 200, 198, 196);
			var hotToggledBorder = Color.FromArgb(255, 179, 176, 173);
			var scrollBarBorder = gray171;
			ColorSet[StyleColor.StatusBarBorder] = Color.FromArgb(255, 200, 198, 196);
			ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
			ColorSet[StyleColor.AppButtonHotText] = textColor;
			ColorSet[StyleColor.AppButtonPressedText] = textColor;
			ColorSet[StyleColor.AppButtonText] = textColor;
			ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyph;
			ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
			ColorSet[StyleColor.BoxBackground] = boxBackground;
			ColorSet[StyleColor.BoxBorder] = boxBorder;
			ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
			ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
			ColorSet[StyleColor.BoxDropDownArrow] = glyph;
			ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
			ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
			ColorSet[StyleColor.BoxText] = boxText;
			ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
			ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
			ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
			ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphHot;
			ColorSet[StyleColor.CalendarHeaderText] = itemText;
			ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.CalendarText] = itemText;
			ColorSet[StyleColor.CalendarTextInactive] = disabledText;
			ColorSet[StyleColor.CheckBoxBorder] = gray110;
			ColorSet[StyleColor.CheckBoxDisabledBorder] = glyphDisabled;
			ColorSet[StyleColor.CheckBoxHotBorder] = gray150;
			ColorSet[StyleColor.CheckMark] = glyph;
			ColorSet[StyleColor.CheckMarkDisabled] = glyphDisabled;
			ColorSet[StyleColor.CheckMarkHot] = glyphHot;
			ColorSet[StyleColor.CheckMarkPressed] = glyphHot;
			ColorSet[StyleColor.DisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.DisabledTabText] = disabledText;
			ColorSet[StyleColor.DisabledText] = disabledText;
			ColorSet[StyleColor.DropDownArrow] = glyph;
			ColorSet[StyleColor.DropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.DropDownArrowHot] = glyph;
			ColorSet[StyleColor.DropDownArrowPressed] = glyph;
			ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
			ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
			ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
			ColorSet[StyleColor.DropDownHotText] = itemText;
			ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 224, 227, 230);
			ColorSet[StyleColor.DropDownPressedText] = itemText;
			ColorSet[StyleColor.DropDownText] = itemText;
			ColorSet[StyleColor.FormActiveAppMenuTitleText] = textColor;
			ColorSet[StyleColor.FormActiveTitleText] = Color.White;
			ColorSet[StyleColor.FormBackground] = formBackground;
			ColorSet[StyleColor.FormDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.FormDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.FormItemText] = itemText;
			ColorSet[StyleColor.GalleryItemHotText] = itemText;
			ColorSet[StyleColor.GalleryItemPressedText] = itemText;
			ColorSet[StyleColor.GalleryItemText] = itemText;
			ColorSet[StyleColor.Glyph] = glyph;
			ColorSet[StyleColor.GlyphDisabled] = glyphDisabled;
			ColorSet[StyleColor.GlyphHot] = glyphHot;
			ColorSet[StyleColor.GlyphPressed] = glyphHot;
			ColorSet[StyleColor.GroupCaptionText] = textColor;
			ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
			ColorSet[StyleColor.GroupPopupBorder] = boxBorder;
			ColorSet[StyleColor.GroupSeparator] = separator;
			ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
			ColorSet[StyleColor.HotTabText] = textColor;
			ColorSet[StyleColor.HotText] = textColor;
			ColorSet[StyleColor.ToggledBorder] = toggledBorder;
			ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ItemSeparator] = separator;
			ColorSet[StyleColor.KeyTipBackground] = gray82;
			ColorSet[StyleColor.KeyTipText] = Color.White;
			ColorSet[StyleColor.MenuBoldText] = itemText;
			ColorSet[StyleColor.MenuCheckBoxBorder] = hotToggledBorder;
			ColorSet[StyleColor.MenuCheckMark] = glyph;
			ColorSet[StyleColor.MenuDropDownArrow] = glyph;
			ColorSet[StyleColor.MenuDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.MenuHeaderText] = gray106;
			ColorSet[StyleColor.PressedSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.PressedText] = textColor;
			ColorSet[StyleColor.RibbonProgressBorder] = boxBorder;
			ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.RibbonTrackBar] = textColor;
			ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
			ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
			ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
			ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphHot;
			ColorSet[StyleColor.ScrollBarArrow] = gray119;
			ColorSet[StyleColor.ScrollBarArrowHot] = gray119;
			ColorSet[StyleColor.ScrollBarArrowPressed] = gray119;
			ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray119;
			ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray119;
			ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbHotBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray119;
			ColorSet[StyleColor.SelectedTabText] = textColor;
			ColorSet[StyleColor.StackScrollArrow] = glyph;
			ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
			ColorSet[StyleColor.StatusBarDisabledText] = disabledText;
			ColorSet[StyleColor.StatusBarHotText] = textColor;
			ColorSet[StyleColor.StatusBarPressedText] = textColor;
			ColorSet[StyleColor.StatusBarSeparator] = tabBackground;
			ColorSet[StyleColor.StatusBarText] = textColor;
			ColorSet[StyleColor.StatusDropDownArrow] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.StatusDropDownArrowHot] = glyphHot;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.StatusProgressBorder] = boxBorder;
			ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBar] = glyph;
			ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
			ColorSet[StyleColor.StatusDropDownArrowPressed] = glyphHot;
			ColorSet[StyleColor.SubmenuArrow] = glyph;
			ColorSet[StyleColor.TabBackground] = tabBackground;
			ColorSet[StyleColor.TabBorder] = Color.FromArgb(255, 210, 208, 206);
			ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
			ColorSet[StyleColor.TabText] = textColor;
			ColorSet[StyleColor.Text] = textColor;
			ColorSet[StyleColor.ToggledText] = textColor;
			ColorSet[StyleColor.ToolBarArrow] = glyph;
			ColorSet[StyleColor.ToolBarArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
			ColorSet[StyleColor.ToolBarArrowPressed] = glyphHot;
			ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
			ColorSet[StyleColor.ToolBarHotText] = textColor;
			ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
			ColorSet[StyleColor.ToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ToolBarPressedText] = textColor;
			ColorSet[StyleColor.ToolBarText] = textColor;
			ColorSet[StyleColor.ToolBarToggledText] = textColor;
			ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
			ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.TooltipBackground] = Color.White;
			ColorSet[StyleColor.TooltipBorder] = gray190;
			ColorSet[StyleColor.TooltipText] = gray93;
			ColorSet[StyleColor.StatusTrackBarHotGlyph] = Color.FromArgb(255, 151, 149, 147);
			ColorSet[StyleColor.StatusTrackBarPressedGlyph] = Color.FromArgb(255, 179, 176, 173);
			ColorSet[StyleColor.BoxHotBorder] = gray150;
			// FormInactiveAppMenuTitleText is the fixed gray177 for every color. The form's
			// inactive glyph and title text are per color, through inactiveText below.
			ColorSet[StyleColor.FormInactiveAppMenuTitleText] = gray177;
			// Declared empty and filled only by a matching case. A ThemeColor outside the eight
			// cases leaves these two and accent as Color.Empty, and that value is then written to
			// the form borders, title line, inactive glyph and inactive title entries below.
			var inactiveText = Color.Empty;
			var appMenuDisabledGlyph = Color.Empty;
			// Each case also writes AppMenuTabLine. Colorful writes that entry only here, whereas
			// Black and DarkGray set it outside their switches, to gray177 and gray102.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					inactiveText = Color.FromArgb(255, 88, 154, 210);
					accent = Color.FromArgb(255, 16, 110, 190);
					appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
					break;
				case ThemeColor.Blue:
					inactiveText = Color.FromArgb(255, 107, 138, 184);
					accent = Color.FromArgb(255, 43, 87, 154);
					appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
					break;
				case ThemeColor.Green:
					inactiveText = Color.FromArgb(255, 159, 205, 179);
					accent = Color.FromArgb(255, 33, 115, 70);
					appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
					break;
				case ThemeColor.Orange:
					inactiveText = Color.FromArgb(255, 153, 210, 181);
					accent = Color.FromArgb(255, 183, 71, 42);
					appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
					break;
				case ThemeColor.Orchid:
					inactiveText = Color.FromArgb(255, 221, 197, 236);
					accent = Color.FromArgb(255, 119, 25, 170);
					appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
					break;
				case ThemeColor.Red:
					inactiveText = Color.FromArgb(255, 248, 200, 204);
					accent = Color.FromArgb(255, 164, 55, 58);
					appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
					break;
				case ThemeColor.Teal:
					inactiveText = Color.FromArgb(255, 207, 230, 227);
					accent = Color.FromArgb(255, 7, 117, 104);
					appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
					break;
				case ThemeColor.Violet:
					inactiveText = Color.FromArgb(255, 135, 82, 165);
					accent = Color.FromArgb(255, 106, 57, 137);
					appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
					break;
			}
			// captionBorder follows the accent, so the tail's TabCaptionBorder matches the form
			// borders written next. Under Colorful, the active border, inactive border and title
			// line all share this one color. Blue example: accent (43,87,154) goes to all four
			// entries.
			captionBorder = accent;
			ColorSet[StyleColor.FormActiveBorder] = accent;
			ColorSet[StyleColor.FormInactiveBorder] = accent;
			ColorSet[StyleColor.FormTitleLine] = accent;
			ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
			ColorSet[StyleColor.FormInactiveGlyph] = inactiveText;
			ColorSet[StyleColor.FormInactiveTitleText] = inactiveText;
			ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
			#endregion
		}
		else if (themeLightness == ThemeLightness.White)
		{
			#region White
			// White branch: white backgrounds, with the theme color on the app button, the status
			// bar and hot and pressed states. After the common assignments, a second set of
			// per-color locals (toggled borders, hot and pressed glyph colors, button box border,
			// hot border) is chosen in the switch and written out after it.
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray82 = Color.FromArgb(255, 82, 82, 82);
			var gray93 = Color.FromArgb(255, 93, 93, 93);
			var gray106 = Color.FromArgb(255, 106, 106, 106);
			var gray114 = Color.FromArgb(255, 114, 114, 114);
			var gray119 = Color.FromArgb(255, 119, 119, 119);
			var gray171 = Color.FromArgb(255, 171, 171, 171);
			var gray177 = Color.FromArgb(255, 177, 177, 177);
			var gray190 = Color.FromArgb(255, 190, 190, 190);
			var gray198 = Color.FromArgb(255, 198, 198, 198);
			var gray225 = Color.FromArgb(255, 225, 225, 225);
			textColor = Color.FromArgb(255, 72, 70, 68);
			// glyphColor is gray119 here. White is the only lightness whose form caption glyphs
			// are not white, and the tail writes this value to FormActiveGlyph and the other form
			// glyph entries.
			glyphColor = gray119;
			var formBackground = Color.White;
			var tabBackground = Color.White;
			var dropDownBackground = Color.White;
			var dropDownBorder = gray198;
			var disabledText = Color.FromArgb(255, 179, 176, 173);
			var glyph = gray119;
			var glyphDisabled = gray198;
			var separator = Color.FromArgb(255, 200, 198, 196);
			var boxBorder = gray171;
			var progressDisabledBorder = gray225;
			var itemText = gray106;
			var itemDisabledText = gray177;
			var boxText = gray68;
			var boxBackground = Color.White;
			var boxDisabled = gray177;
			var scrollBarBorder = gray171;
			// The status drop-down arrows and, below, the status bar and app button text are white
			// because UpdateBrushes paints the status bar and app button with the accent under
			// White.
			ColorSet[StyleColor.StatusDropDownArrowPressed] = Color.White;
			ColorSet[StyleColor.StatusDropDownArrowHot] = Color.White;
			ColorSet[StyleColor.StatusDropDownArrow] = Color.White;
			ColorSet[StyleColor.AppButtonDisabledText] = disabledText;
			ColorSet[StyleColor.AppButtonHotText] = Color.White;
			ColorSet[StyleColor.AppButtonPressedText] = Color.White;
			ColorSet[StyleColor.AppButtonText] = Color.White;
			ColorSet[StyleColor.AppMenuDisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.AppMenuSubmenuArrow] = glyph;
			ColorSet[StyleColor.BoxBackground] = boxBackground;
			ColorSet[StyleColor.BoxBorder] = boxBorder;
			ColorSet[StyleColor.BoxDisabledBackground] = disabledText;
			ColorSet[StyleColor.BoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.BoxDisabledText] = boxDisabled;
			ColorSet[StyleColor.BoxDropDownArrow] = glyph;
			ColorSet[StyleColor.BoxDropDownArrowDisabled] = boxDisabled;
			ColorSet[StyleColor.BoxSuggestedText] = boxDisabled;
			ColorSet[StyleColor.BoxText] = boxText;
			ColorSet[StyleColor.ButtonBoxDisabledBorder] = boxDisabled;
			ColorSet[StyleColor.CalendarArrowGlyph] = glyph;
			ColorSet[StyleColor.CalendarHeaderText] = itemText;
			ColorSet[StyleColor.CalendarText] = itemText;
			ColorSet[StyleColor.CalendarTextInactive] = disabledText;
			ColorSet[StyleColor.CheckBoxBorder] = gray114;
			ColorSet[StyleColor.CheckBoxDisabledBorder] = glyphDisabled;
			ColorSet[StyleColor.CheckMark] = glyph;
			ColorSet[StyleColor.CheckMarkDisabled] = glyphDisabled;
			ColorSet[StyleColor.CheckMarkHot] = gray68;
			ColorSet[StyleColor.CheckMarkPressed] = Color.Black;
			ColorSet[StyleColor.DisabledSubmenuArrow] = glyphDisabled;
			ColorSet[StyleColor.DisabledTabText] = disabledText;
			ColorSet[StyleColor.DisabledText] = disabledText;
			ColorSet[StyleColor.DropDownArrow] = glyph;
			ColorSet[StyleColor.DropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.DropDownBackground] = dropDownBackground;
			ColorSet[StyleColor.DropDownBorder] = dropDownBorder;
			ColorSet[StyleColor.DropDownDisabledText] = itemDisabledText;
			ColorSet[StyleColor.DropDownHotText] = itemText;
			ColorSet[StyleColor.DropDownItemSeparator] = Color.FromArgb(255, 226, 228, 231);
			ColorSet[StyleColor.DropDownPressedText] = itemText;
			ColorSet[StyleColor.DropDownText] = itemText;
			ColorSet[StyleColor.FormActiveAppMenuTitleText] = textColor;
			// Active title text is black because UpdateBrushes gives White a white FormTitle
			// brush. Colorful keeps white title text, since its title brush is the accent.
			ColorSet[StyleColor.FormActiveTitleText] = Color.Black;
			ColorSet[StyleColor.StatusBarText] = Color.White;
			ColorSet[StyleColor.StatusBarHotText] = Color.White;
			ColorSet[StyleColor.StatusBarPressedText] = Color.White;
			ColorSet[StyleColor.StatusBarDisabledText] = glyphDisabled;
			ColorSet[StyleColor.FormBackground] = formBackground;
			ColorSet[StyleColor.FormDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.FormDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.FormItemText] = itemText;
			ColorSet[StyleColor.GalleryItemHotText] = itemText;
			ColorSet[StyleColor.GalleryItemPressedText] = itemText;
			ColorSet[StyleColor.GalleryItemText] = itemText;
			ColorSet[StyleColor.Glyph] = glyph;
			ColorSet[StyleColor.GlyphDisabled] = glyphDisabled;
			ColorSet[StyleColor.GroupCaptionText] = textColor;
			ColorSet[StyleColor.GroupCaptionDisabledText] = disabledText;
			ColorSet[StyleColor.GroupPopupBorder] = boxBorder;
			ColorSet[StyleColor.GroupSeparator] = separator;
			ColorSet[StyleColor.HotText] = textColor;
			ColorSet[StyleColor.ItemSeparator] = separator;
			ColorSet[StyleColor.KeyTipBackground] = gray82;
			ColorSet[StyleColor.KeyTipText] = Color.White;
			ColorSet[StyleColor.MenuBoldText] = itemText;
			ColorSet[StyleColor.MenuCheckBoxBorder] = gray114;
			ColorSet[StyleColor.MenuCheckMark] = glyph;
			ColorSet[StyleColor.MenuDropDownArrow] = glyph;
			ColorSet[StyleColor.MenuDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.MenuHeaderText] = gray106;
			ColorSet[StyleColor.PressedText] = textColor;
			ColorSet[StyleColor.RibbonProgressBorder] = boxBorder;
			ColorSet[StyleColor.RibbonProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.RibbonTrackBar] = textColor;
			ColorSet[StyleColor.RibbonTrackBarDisabled] = disabledText;
			ColorSet[StyleColor.RibbonTrackBarDisabledGlyph] = glyphDisabled;
			ColorSet[StyleColor.RibbonTrackBarGlyph] = glyph;
			ColorSet[StyleColor.ScrollBarArrow] = glyph;
			ColorSet[StyleColor.ScrollBarArrowHot] = glyph;
			ColorSet[StyleColor.ScrollBarArrowPressed] = glyph;
			ColorSet[StyleColor.ScrollBarButtonBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarButtonHotBorder] = gray119;
			ColorSet[StyleColor.ScrollBarButtonPressedBorder] = gray119;
			ColorSet[StyleColor.ScrollBarThumbBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbHotBorder] = scrollBarBorder;
			ColorSet[StyleColor.ScrollBarThumbPressedBorder] = gray119;
			ColorSet[StyleColor.SelectedTabText] = textColor;
			ColorSet[StyleColor.StackScrollArrow] = glyph;
			ColorSet[StyleColor.StatusBarSeparator] = accent;
			ColorSet[StyleColor.StatusDropDownArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.StatusProgressBorder] = boxBorder;
			ColorSet[StyleColor.StatusProgressDisabledBorder] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBar] = glyph;
			ColorSet[StyleColor.StatusTrackBarDisabled] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarDisabledGlyph] = progressDisabledBorder;
			ColorSet[StyleColor.StatusTrackBarGlyph] = glyph;
			ColorSet[StyleColor.SubmenuArrow] = glyph;
			ColorSet[StyleColor.TabBackground] = tabBackground;
			ColorSet[StyleColor.TabBorder] = Color.FromArgb(255, 210, 208, 206);
			ColorSet[StyleColor.SplitButtonHotBackground] = tabBackground;
			ColorSet[StyleColor.TabText] = textColor;
			ColorSet[StyleColor.Text] = textColor;
			ColorSet[StyleColor.ToggledText] = textColor;
			ColorSet[StyleColor.ToolBarArrow] = glyph;
			ColorSet[StyleColor.ToolBarArrowDisabled] = glyphDisabled;
			ColorSet[StyleColor.ToolBarDisabledText] = disabledText;
			ColorSet[StyleColor.ToolBarHotText] = textColor;
			ColorSet[StyleColor.ToolBarPressedText] = textColor;
			ColorSet[StyleColor.ToolBarText] = textColor;
			ColorSet[StyleColor.ToolBarToggledText] = textColor;
			ColorSet[StyleColor.TooltipBackground] = Color.White;
			ColorSet[StyleColor.TooltipBorder] = gray190;
			ColorSet[StyleColor.TooltipText] = gray93;
			ColorSet[StyleColor.HotTabBackground] = Color.FromArgb(255, 250, 249, 248);
			ColorSet[StyleColor.FormInactiveGlyph] = gray177;
			ColorSet[StyleColor.FormInactiveAppMenuTitleText] = gray177;
			ColorSet[StyleColor.FormInactiveTitleText] = gray177;
			ColorSet[StyleColor.FormTitleLine] = Color.FromArgb(255, 225, 223, 221);
			// Per-color locals. Each starts empty and gets a value only from a matching case, so a
			// ThemeColor outside the eight leaves them, and accent, as Color.Empty in every entry
			// they feed after the switch.
			var buttonBoxBorder = Color.Empty;
			var glyphHot = Color.Empty;
			var glyphPressed = Color.Empty;
			var toggledBorder = Color.Empty;
			var hotToggledBorder = Color.Empty;
			var appMenuDisabledGlyph = Color.Empty;
			var hotBorder = Color.Empty;
			// For each color, toggledBorder is a pale tint and hotToggledBorder a stronger one.
			// For Azure these are (239,246,252) and (43,136,216). The pale tint and
			// buttonBoxBorder (222,236,249) are also the hot and pressed brushes that
			// UpdateBrushes picks for Azure under White.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					toggledBorder = Color.FromArgb(255, 239, 246, 252);
					hotToggledBorder = Color.FromArgb(255, 43, 136, 216);
					accent = Color.FromArgb(255, 16, 110, 190);
					appMenuDisabledGlyph = Color.FromArgb(255, 43, 136, 216);
					glyphHot = Color.FromArgb(255, 42, 141, 212);
					glyphPressed = Color.FromArgb(255, 0, 103, 176);
					buttonBoxBorder = Color.FromArgb(255, 222, 236, 249);
					hotBorder = Color.FromArgb(255, 146, 192, 224);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 42, 141, 212);
					break;
				case ThemeColor.Blue:
					toggledBorder = Color.FromArgb(255, 227, 236, 250);
					hotToggledBorder = Color.FromArgb(255, 74, 120, 176);
					accent = Color.FromArgb(255, 43, 87, 154);
					appMenuDisabledGlyph = Color.FromArgb(255, 74, 120, 176);
					glyphHot = Color.FromArgb(255, 62, 109, 181);
					glyphPressed = Color.FromArgb(255, 25, 71, 138);
					buttonBoxBorder = Color.FromArgb(255, 165, 185, 209);
					hotBorder = Color.FromArgb(255, 163, 189, 227);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 109, 181);
					break;
				case ThemeColor.Green:
					toggledBorder = Color.FromArgb(255, 233, 245, 238);
					hotToggledBorder = Color.FromArgb(255, 78, 150, 104);
					accent = Color.FromArgb(255, 33, 115, 70);
					appMenuDisabledGlyph = Color.FromArgb(255, 79, 145, 109);
					glyphHot = Color.FromArgb(255, 67, 148, 103);
					glyphPressed = Color.FromArgb(255, 10, 99, 50);
					buttonBoxBorder = Color.FromArgb(255, 159, 205, 179);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 67, 148, 103);
					break;
				case ThemeColor.Orange:
					toggledBorder = Color.FromArgb(255, 252, 240, 237);
					hotToggledBorder = Color.FromArgb(255, 232, 110, 88);
					accent = Color.FromArgb(255, 183, 71, 42);
					appMenuDisabledGlyph = Color.FromArgb(255, 232, 110, 88);
					glyphHot = Color.FromArgb(255, 240, 98, 62);
					glyphPressed = Color.FromArgb(255, 184, 59, 29);
					buttonBoxBorder = Color.FromArgb(255, 253, 201, 181);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 240, 98, 62);
					break;
				case ThemeColor.Orchid:
					toggledBorder = Color.FromArgb(255, 214, 185, 230);
					hotToggledBorder = Color.FromArgb(255, 172, 114, 203);
					accent = Color.FromArgb(255, 119, 25, 170);
					appMenuDisabledGlyph = Color.FromArgb(255, 208, 175, 226);
					glyphHot = Color.FromArgb(255, 80, 80, 80);
					glyphPressed = Color.FromArgb(255, 68, 68, 68);
					buttonBoxBorder = Color.FromArgb(255, 131, 62, 168);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
					break;
				case ThemeColor.Red:
					toggledBorder = Color.FromArgb(255, 250, 220, 221);
					hotToggledBorder = Color.FromArgb(255, 211, 95, 97);
					accent = Color.FromArgb(255, 164, 55, 58);
					appMenuDisabledGlyph = Color.FromArgb(255, 182, 95, 97);
					glyphHot = Color.FromArgb(255, 199, 86, 89);
					glyphPressed = Color.FromArgb(255, 145, 44, 47);
					buttonBoxBorder = Color.FromArgb(255, 250, 220, 221);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 199, 86, 8);
					break;
				case ThemeColor.Teal:
					toggledBorder = Color.FromArgb(255, 255, 247, 240);
					hotToggledBorder = Color.FromArgb(255, 115, 184, 174);
					accent = Color.FromArgb(255, 7, 117, 104);
					appMenuDisabledGlyph = Color.FromArgb(255, 57, 145, 134);
					glyphHot = Color.FromArgb(255, 62, 148, 138);
					glyphPressed = Color.FromArgb(255, 35, 100, 92);
					buttonBoxBorder = Color.FromArgb(255, 207, 230, 227);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 62, 148, 138);
					break;
				case ThemeColor.Violet:
					toggledBorder = Color.FromArgb(255, 211, 191, 225);
					hotToggledBorder = Color.FromArgb(255, 136, 81, 132);
					accent = Color.FromArgb(255, 106, 57, 137);
					appMenuDisabledGlyph = Color.FromArgb(255, 135, 82, 165);
					glyphHot = Color.FromArgb(255, 80, 80, 80);
					glyphPressed = Color.FromArgb(255, 68, 68, 68);
					buttonBoxBorder = Color.FromArgb(255, 135, 82, 164);
					hotBorder = Color.FromArgb(255, 134, 191, 160);
					ColorSet[StyleColor.AppMenuTabLine] = Color.FromArgb(255, 80, 80, 80);
					break;
			}
			// The chosen accent drives the caption border, the status bar border, the hot tab text
			// and both form borders. Under White, hot tab text therefore takes the theme color
			// rather than textColor.
			captionBorder = accent;
			ColorSet[StyleColor.StatusBarBorder] = accent;
			ColorSet[StyleColor.HotTabText] = accent;
			ColorSet[StyleColor.FormActiveBorder] = accent;
			ColorSet[StyleColor.FormInactiveBorder] = accent;
			ColorSet[StyleColor.FormAppMenuDisabledGlyph] = appMenuDisabledGlyph;
			ColorSet[StyleColor.FormItemDisabledText] = itemDisabledText;
			// Every hot glyph entry gets glyphHot and every pressed one gets glyphPressed. Black,
			// DarkGray and Colorful instead use one glyphHot for both hot and pressed, so White is
			// the only lightness with distinct pressed glyph colors.
			ColorSet[StyleColor.AppMenuHotSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.CalendarArrowGlyphHot] = glyphHot;
			ColorSet[StyleColor.DropDownArrowHot] = glyphHot;
			ColorSet[StyleColor.GlyphHot] = glyphHot;
			ColorSet[StyleColor.HotSubmenuArrow] = glyphHot;
			ColorSet[StyleColor.RibbonTrackBarHotGlyph] = glyphHot;
			ColorSet[StyleColor.StackScrollHotArrow] = glyphHot;
			ColorSet[StyleColor.ToolBarArrowHot] = glyphHot;
			ColorSet[StyleColor.AppMenuPressedSubmenuArrow] = glyphPressed;
			ColorSet[StyleColor.CalendarArrowGlyphPressed] = glyphPressed;
			ColorSet[StyleColor.DropDownArrowPressed] = glyphPressed;
			ColorSet[StyleColor.GlyphPressed] = glyphPressed;
			ColorSet[StyleColor.RibbonTrackBarPressedGlyph] = glyphPressed;
			ColorSet[StyleColor.PressedSubmenuArrow] = glyphPressed;
			ColorSet[StyleColor.ToolBarArrowPressed] = glyphPressed;
			ColorSet[StyleColor.CalendarHotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ToggledBorder] = toggledBorder;
			ColorSet[StyleColor.HotToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.PressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ButtonBoxHotBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxPressedBorder] = buttonBoxBorder;
			ColorSet[StyleColor.ButtonBoxBorder] = buttonBoxBorder;
			// The status track bar hot and pressed glyphs reuse buttonBoxBorder, the per-color
			// tint, instead of a color of their own.
			ColorSet[StyleColor.StatusTrackBarHotGlyph] = buttonBoxBorder;
			ColorSet[StyleColor.StatusTrackBarPressedGlyph] = buttonBoxBorder;
			// CheckBoxHotBorder and BoxHotBorder share hotBorder, and the tail's BoxFocusedBorder
			// picks it up as well.
			ColorSet[StyleColor.CheckBoxHotBorder] = hotBorder;
			ColorSet[StyleColor.BoxHotBorder] = hotBorder;
			ColorSet[StyleColor.ToolBarToggledBorder] = toggledBorder;
			ColorSet[StyleColor.ToolBarHotToggledBorder] = boxBorder;
			ColorSet[StyleColor.ToolBarPressedToggledBorder] = hotToggledBorder;
			ColorSet[StyleColor.ConfigToolBarElementBorder] = toggledBorder;
			ColorSet[StyleColor.ConfigToolBarHotToggledBorder] = boxBorder;
			#endregion
		}
		// Common tail for all lightnesses. BoxFocusedBorder copies whatever BoxHotBorder holds
		// now, so this line must stay after the branches; placed earlier, it would copy an older
		// value.
		ColorSet[StyleColor.BoxFocusedBorder] = ColorSet[StyleColor.BoxHotBorder];
		// glyphColor feeds the form caption glyphs and the form drop-down arrow in every state:
		// active, hot, inactive hot and pressed alike.
		ColorSet[StyleColor.FormActiveGlyph] = glyphColor;
		ColorSet[StyleColor.FormHotGlyph] = glyphColor;
		ColorSet[StyleColor.FormInactiveHotGlyph] = glyphColor;
		ColorSet[StyleColor.FormPressedGlyph] = glyphColor;
		ColorSet[StyleColor.FormDropDownArrow] = glyphColor;
		// TabCaptionBorder takes captionBorder: white on Black, gray38 on DarkGray, and the theme
		// accent on Colorful and White.
		ColorSet[StyleColor.TabCaptionBorder] = captionBorder;
		// The four app-menu glyph entries take textColor, so they match the main text: white on
		// Black, (37,36,35) on DarkGray, and (72,70,68) on Colorful and White.
		ColorSet[StyleColor.FormAppMenuActiveGlyph] = textColor;
		ColorSet[StyleColor.FormAppMenuHotGlyph] = textColor;
		ColorSet[StyleColor.FormAppMenuInactiveGlyph] = textColor;
		ColorSet[StyleColor.FormAppMenuPressedGlyph] = textColor;
		// These five entries are the same for every lightness and color.
		ColorSet[StyleColor.DayTodayBorder] = Color.FromArgb(255, 239, 72, 16);
		ColorSet[StyleColor.ColorBorder] = Color.FromArgb(255, 226, 228, 231);
		ColorSet[StyleColor.ColorInnerHotBorder] = Color.FromArgb(255, 255, 226, 148);
		ColorSet[StyleColor.GalleryResizeGripper] = Color.FromArgb(255, 167, 167, 167);
		ColorSet[StyleColor.MenuResizeGripper] = Color.FromArgb(255, 181, 190, 199);
		// Per-hue tab text. Black gets brighter tab colors, and its hot versions are exactly the
		// plain tab colors of the other lightnesses. For example, TabText_Blue is (80,142,230) on
		// Black and (52,96,157) elsewhere, and (52,96,157) is also Black's HotTabText_Blue.
		if (themeLightness == ThemeLightness.Black)
		{
			ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(255, 80, 142, 230);
			ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(255, 34, 153, 171);
			ColorSet[StyleColor.TabText_Green] = Color.FromArgb(255, 73, 163, 73);
			ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(255, 255, 157, 0);
			ColorSet[StyleColor.TabText_Red] = Color.FromArgb(255, 134, 51, 60);
			ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(255, 147, 94, 211);
			ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(255, 242, 203, 29);
			ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(255, 52, 96, 157);
			ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(255, 0, 108, 125);
			ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(255, 6, 112, 6);
			ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(255, 196, 83, 0);
			ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(255, 100, 38, 45);
			ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(255, 107, 37, 186);
			ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(255, 133, 99, 0);
		}
		else
		{
			// Outside Black, each hot tab color has lower channel values than its plain one. For
			// example, Blue goes from (52,96,157) to (36,67,108).
			ColorSet[StyleColor.TabText_Blue] = Color.FromArgb(255, 52, 96, 157);
			ColorSet[StyleColor.TabText_Cyan] = Color.FromArgb(255, 0, 108, 125);
			ColorSet[StyleColor.TabText_Green] = Color.FromArgb(255, 6, 112, 6);
			ColorSet[StyleColor.TabText_Orange] = Color.FromArgb(255, 196, 83, 0);
			ColorSet[StyleColor.TabText_Red] = Color.FromArgb(255, 100, 38, 45);
			ColorSet[StyleColor.TabText_Violet] = Color.FromArgb(255, 107, 37, 186);
			ColorSet[StyleColor.TabText_Yellow] = Color.FromArgb(255, 133, 99, 0);
			ColorSet[StyleColor.HotTabText_Blue] = Color.FromArgb(255, 36, 67, 108);
			ColorSet[StyleColor.HotTabText_Cyan] = Color.FromArgb(255, 0, 82, 94);
			ColorSet[StyleColor.HotTabText_Green] = Color.FromArgb(255, 4, 81, 4);
			ColorSet[StyleColor.HotTabText_Orange] = Color.FromArgb(255, 132, 56, 0);
			ColorSet[StyleColor.HotTabText_Red] = Color.FromArgb(255, 71, 27, 32);
			ColorSet[StyleColor.HotTabText_Violet] = Color.FromArgb(255, 72, 24, 124);
			ColorSet[StyleColor.HotTabText_Yellow] = Color.FromArgb(255, 98, 73, 0);
		}
		// Tab group text. Under White it takes a hue, using the same values as the TabGroupLine
		// entries below for six of the seven hues, because UpdateBrushes gives White pale tab
		// group fills. Every other lightness uses white text on full-hue fills.
		if (themeLightness == ThemeLightness.White)
		{
			ColorSet[StyleColor.TabGroupText_Blue] = Color.FromArgb(255, 52, 96, 157);
			ColorSet[StyleColor.TabGroupText_Cyan] = Color.FromArgb(255, 0, 132, 152);
			ColorSet[StyleColor.TabGroupText_Green] = Color.FromArgb(255, 17, 138, 17);
			ColorSet[StyleColor.TabGroupText_Orange] = Color.FromArgb(255, 207, 92, 10);
			ColorSet[StyleColor.TabGroupText_Red] = Color.FromArgb(255, 161, 64, 122);
			ColorSet[StyleColor.TabGroupText_Violet] = Color.FromArgb(255, 136, 78, 207);
			ColorSet[StyleColor.TabGroupText_Yellow] = Color.FromArgb(255, 152, 119, 21);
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
		// Tab group lines are the same for every lightness. Their values equal the TabGroup
		// brushes that UpdateBrushes uses for every lightness except White.
		ColorSet[StyleColor.TabGroupLine_Blue] = Color.FromArgb(255, 52, 96, 157);
		ColorSet[StyleColor.TabGroupLine_Cyan] = Color.FromArgb(255, 0, 132, 152);
		ColorSet[StyleColor.TabGroupLine_Green] = Color.FromArgb(255, 17, 138, 17);
		ColorSet[StyleColor.TabGroupLine_Orange] = Color.FromArgb(255, 207, 92, 10);
		ColorSet[StyleColor.TabGroupLine_Red] = Color.FromArgb(255, 164, 62, 72);
		ColorSet[StyleColor.TabGroupLine_Violet] = Color.FromArgb(255, 136, 78, 207);
		ColorSet[StyleColor.TabGroupLine_Yellow] = Color.FromArgb(255, 152, 119, 21);
	}
	/// <summary>
	/// Fills BrushSet from fixed colors, from a lightness branch with a ThemeColor switch, and from
	/// ColorSet entries that UpdateColors has just written. Color is a struct, so each copy is
	/// taken now; a later change to ColorSet reaches the brushes only on the next refresh. A small
	/// common tail then writes brushes fed by three shared locals.
	/// </summary>
	private void UpdateBrushes(ThemeColor themeColor, ThemeLightness themeLightness)
	{
		// Close-button brushes are fixed for every theme: hot (232,17,35), pressed (241,112,122),
		// and inactive hot the same as hot. The matching ColorSet entries are set to white by
		// UpdateColors.
		BrushSet.SetColor(StyleBrush.FormHotCloseButton, Color.FromArgb(255, 232, 17, 35));
		BrushSet.SetColor(StyleBrush.FormInactiveHotCloseButton, Color.FromArgb(255, 232, 17, 35));
		BrushSet.SetColor(StyleBrush.FormPressedCloseButton, Color.FromArgb(255, 241, 112, 122));
		BrushSet.SetColor(StyleBrush.GroupButton, Color.Empty);
		// These are copied from ColorSet, so they follow the tab background and disabled text just
		// chosen. Under DarkGray, for example, all five tab-background brushes become
		// (190,187,184).
		BrushSet.SetColor(StyleBrush.TabBackground2, ColorSet[StyleColor.TabBackground]);
		BrushSet.SetColor(StyleBrush.FormBackstageTitle, ColorSet[StyleColor.TabBackground]);
		BrushSet.SetColor(StyleBrush.BottomToolBarBackground, ColorSet[StyleColor.TabBackground]);
		BrushSet.SetColor(StyleBrush.ConfigToolBarBackground, ColorSet[StyleColor.TabBackground]);
		BrushSet.SetColor(StyleBrush.GroupPopupBackground, ColorSet[StyleColor.TabBackground]);
		BrushSet.SetColor(StyleBrush.StatusDisabledProgress, ColorSet[StyleColor.DisabledText]);
		BrushSet.SetColor(StyleBrush.RibbonDisabledProgress, ColorSet[StyleColor.DisabledText]);
		// Filled by the lightness branch and read by the tail. accent feeds AppMenuBackground and
		// BackstageTopPanelBackground, background feeds FormBackground3, and titleColor feeds the
		// two Background2 brushes. A lightness outside the four branches leaves all three as
		// Color.Empty.
		var accent = Color.Empty;
		var background = Color.Empty;
		var titleColor = Color.Empty;
		if (themeLightness == ThemeLightness.Black)
		{
			#region Black
			// Black branch: accent (10,10,10) equals gray10 and titleColor, so the ribbon
			// progress, form title, app menu background and backstage top panel all share one
			// color. hot (72,70,68) and pressed (96,94,92) are reused by most interactive brushes.
			var gray10 = Color.FromArgb(255, 10, 10, 10);
			var gray54 = Color.FromArgb(255, 54, 54, 54);
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray87 = Color.FromArgb(255, 87, 87, 87);
			var gray128 = Color.FromArgb(255, 128, 128, 128);
			var gray153 = Color.FromArgb(255, 153, 153, 153);
			accent = Color.FromArgb(255, 10, 10, 10);
			var hot = Color.FromArgb(255, 72, 70, 68);
			var pressed = Color.FromArgb(255, 96, 94, 92);
			titleColor = gray10;
			var formHotButton = gray68;
			var formPressedButton = Color.FromArgb(255, 150, 150, 150);
			background = Color.FromArgb(255, 50, 49, 48);
			var menuHeader = gray54;
			var statusProgress = gray68;
			// App button hot and pressed copy ColorSet's HotTabBackground. UpdateColors set that
			// to (72,70,68) for Black, the same as hot here.
			BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButton, background);
			BrushSet.SetColor(StyleBrush.StatusBar, background);
			BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
			BrushSet.SetColor(StyleBrush.RibbonProgress, accent);
			BrushSet.SetColor(StyleBrush.Pressed, pressed);
			BrushSet.SetColor(StyleBrush.FormPressedButton, formPressedButton);
			BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
			BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
			BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
			BrushSet.SetColor(StyleBrush.Hot, hot);
			BrushSet.SetColor(StyleBrush.FormHotButton, formHotButton);
			BrushSet.SetColor(StyleBrush.FormInactiveHotButton, formHotButton);
			BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
			BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
			BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
			BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
			BrushSet.SetColor(StyleBrush.Toggled, hot);
			BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
			BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
			BrushSet.SetColor(StyleBrush.GroupButtonBox, background);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray128);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray153);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, gray128);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray153);
			BrushSet.SetColor(StyleBrush.ScrollBarTrack, background);
			BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
			BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
			BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
			BrushSet.SetColor(StyleBrush.CalendarHeader, Color.FromArgb(255, 56, 56, 56));
			BrushSet.SetColor(StyleBrush.GalleryItem, gray68);
			BrushSet.SetColor(StyleBrush.GalleryItemHot, Color.FromArgb(255, 90, 90, 90));
			BrushSet.SetColor(StyleBrush.GalleryItemToggled, Color.FromArgb(255, 90, 90, 90));
			BrushSet.SetColor(StyleBrush.GalleryItemPressed, Color.FromArgb(255, 106, 106, 106));
			BrushSet.SetColor(StyleBrush.MenuCheckBox, gray68);
			BrushSet.SetColor(StyleBrush.CheckBox, gray68);
			BrushSet.SetColor(StyleBrush.CheckBoxHot, hot);
			BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressed);
			BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.FromArgb(255, 225, 225, 225));
			BrushSet.SetColor(StyleBrush.StatusProgress, statusProgress);
			BrushSet.SetColor(StyleBrush.ScrollBarThumb, gray87);
			BrushSet.SetColor(StyleBrush.ScrollBarButton, gray87);
			BrushSet.SetColor(StyleBrush.AppButtonDisabled, background);
			// On Black, only the app menu item brushes vary by color. They match the
			// AppMenuItemHotText and AppMenuItemPressedText colors that UpdateColors chose for the
			// same color.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 120, 212));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 16, 110, 190));
					break;
				case ThemeColor.Blue:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 60, 101, 164));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 43, 87, 154));
					break;
				case ThemeColor.Green:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
					break;
				case ThemeColor.Orange:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 199, 80, 51));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 173, 71, 42));
					break;
				case ThemeColor.Orchid:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 153, 83, 192));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 119, 25, 170));
					break;
				case ThemeColor.Red:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
					break;
				case ThemeColor.Teal:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 62, 148, 138));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 7, 117, 104));
					break;
				case ThemeColor.Violet:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 165));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 106, 56, 137));
					break;
			}
			#endregion
		}
		else if (themeLightness == ThemeLightness.DarkGray)
		{
			#region DarkGray
			var gray38 = Color.FromArgb(255, 38, 38, 38);
			var gray48 = Color.FromArgb(255, 48, 48, 48);
			var gray68 = Color.FromArgb(255, 68, 68, 68);
			var gray87 = Color.FromArgb(255, 87, 87, 87);
			var gray88 = Color.FromArgb(255, 88, 88, 88);
			var gray128 = Color.FromArgb(255, 128, 128, 128);
			var gray150 = Color.FromArgb(255, 150, 150, 150);
			var gray153 = Color.FromArgb(255, 153, 153, 153);
			var gray179 = Color.FromArgb(255, 179, 179, 179);
			var gray196 = Color.FromArgb(255, 196, 196, 196);
			var gray210 = Color.FromArgb(255, 210, 210, 210);
			var gray212 = Color.FromArgb(255, 212, 212, 212);
			var gray240 = Color.FromArgb(255, 240, 240, 240);
			// DarkGray branch: title gray68, accent gray38, and background (190,187,184), which is
			// the same as ColorSet's TabBackground. MenuCheckBox is set only inside the color
			// switch here, while Black sets it once to gray68 for all colors.
			titleColor = gray68;
			var formHotButton = gray87;
			var formPressedButton = gray48;
			background = Color.FromArgb(255, 190, 187, 184);
			accent = gray38;
			var menuHeader = gray240;
			var groupButtonBox = gray212;
			var hot = Color.FromArgb(255, 151, 149, 147);
			var pressed = Color.FromArgb(255, 138, 136, 134);
			BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButton, background);
			BrushSet.SetColor(StyleBrush.StatusBar, background);
			BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
			BrushSet.SetColor(StyleBrush.RibbonProgress, accent);
			BrushSet.SetColor(StyleBrush.Pressed, pressed);
			BrushSet.SetColor(StyleBrush.FormPressedButton, formPressedButton);
			BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
			BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
			BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
			BrushSet.SetColor(StyleBrush.Hot, hot);
			BrushSet.SetColor(StyleBrush.FormHotButton, formHotButton);
			BrushSet.SetColor(StyleBrush.FormInactiveHotButton, formHotButton);
			BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
			BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
			BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
			BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
			BrushSet.SetColor(StyleBrush.Toggled, hot);
			BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
			BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
			BrushSet.SetColor(StyleBrush.GroupButtonBox, groupButtonBox);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray179);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray196);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, gray179);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray196);
			BrushSet.SetColor(StyleBrush.ScrollBarTrack, background);
			BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
			BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
			BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
			BrushSet.SetColor(StyleBrush.CalendarHeader, gray88);
			BrushSet.SetColor(StyleBrush.GalleryItem, gray212);
			BrushSet.SetColor(StyleBrush.GalleryItemHot, gray150);
			BrushSet.SetColor(StyleBrush.GalleryItemToggled, gray150);
			BrushSet.SetColor(StyleBrush.GalleryItemPressed, gray128);
			BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
			BrushSet.SetColor(StyleBrush.CheckBoxHot, hot);
			BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressed);
			BrushSet.SetColor(StyleBrush.CheckBoxDisabled, gray210);
			// StatusProgress reuses the groupButtonBox gray (212,212,212) rather than a color of
			// its own.
			BrushSet.SetColor(StyleBrush.StatusProgress, groupButtonBox);
			BrushSet.SetColor(StyleBrush.ScrollBarThumb, gray153);
			BrushSet.SetColor(StyleBrush.ScrollBarButton, gray153);
			BrushSet.SetColor(StyleBrush.AppButtonDisabled, background);
			// The app menu item brushes match the Black branch color for color. MenuCheckBox gets
			// a pale per-color tint, and the Colorful and White switches use the same tint for
			// each color. For example, Azure is (230,242,250) in all three.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 120, 212));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 16, 110, 190));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
					break;
				case ThemeColor.Blue:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 60, 101, 164));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 43, 87, 154));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
					break;
				case ThemeColor.Green:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
					break;
				case ThemeColor.Orange:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 199, 80, 51));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 173, 71, 42));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
					break;
				case ThemeColor.Orchid:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 153, 83, 192));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 119, 25, 170));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
					break;
				case ThemeColor.Red:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 63, 129, 89));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 33, 115, 70));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
					break;
				case ThemeColor.Teal:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 62, 148, 138));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 7, 117, 104));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
					break;
				case ThemeColor.Violet:
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 165));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 106, 56, 137));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
					break;
			}
			#endregion
		}
		else if (themeLightness == ThemeLightness.Colorful)
		{
			#region Colorful
			var gray174 = Color.FromArgb(255, 174, 174, 174);
			var gray197 = Color.FromArgb(255, 197, 197, 197);
			var gray240 = Color.FromArgb(255, 240, 240, 240);
			// Colorful branch: background (243,242,241) fills the app button, status bar, scroll
			// track and disabled app button. The form title, form buttons, ribbon progress, app
			// menu items and menu check box are all chosen per color in the switch.
			background = Color.FromArgb(255, 243, 242, 241);
			var menuHeader = Color.White;
			var groupButtonBox = Color.White;
			var hot = Color.FromArgb(255, 200, 198, 196);
			var pressed = Color.FromArgb(255, 179, 176, 173);
			BrushSet.SetColor(StyleBrush.AppButtonHot, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButtonPressed, ColorSet[StyleColor.HotTabBackground]);
			BrushSet.SetColor(StyleBrush.AppButton, background);
			BrushSet.SetColor(StyleBrush.StatusBar, background);
			BrushSet.SetColor(StyleBrush.StatusBarHotItem, hot);
			BrushSet.SetColor(StyleBrush.Pressed, pressed);
			BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, pressed);
			BrushSet.SetColor(StyleBrush.DropDownPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.CalendarPressedDay, pressed);
			BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
			BrushSet.SetColor(StyleBrush.Hot, hot);
			BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
			BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
			BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
			BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
			BrushSet.SetColor(StyleBrush.Toggled, hot);
			BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
			BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonPressed, pressed);
			BrushSet.SetColor(StyleBrush.GroupButtonBox, groupButtonBox);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonHot, Color.White);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarTrack, background);
			BrushSet.SetColor(StyleBrush.StatusBarPressedItem, pressed);
			BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
			BrushSet.SetColor(StyleBrush.CalendarHeader, gray240);
			BrushSet.SetColor(StyleBrush.GalleryItem, Color.White);
			BrushSet.SetColor(StyleBrush.GalleryItemHot, gray197);
			BrushSet.SetColor(StyleBrush.GalleryItemToggled, gray197);
			BrushSet.SetColor(StyleBrush.GalleryItemPressed, gray174);
			BrushSet.SetColor(StyleBrush.CheckBox, Color.White);
			BrushSet.SetColor(StyleBrush.CheckBoxHot, hot);
			BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressed);
			BrushSet.SetColor(StyleBrush.CheckBoxDisabled, Color.White);
			BrushSet.SetColor(StyleBrush.ScrollBarThumb, Color.White);
			BrushSet.SetColor(StyleBrush.ScrollBarButton, Color.White);
			BrushSet.SetColor(StyleBrush.AppButtonDisabled, background);
			switch (themeColor)
			{
				case ThemeColor.Azure:
					// titleColor and accent become the same color, equal to UpdateColors' Colorful
					// accent for that color, so the form title and form borders agree. The title
					// brushes, the tail's AppMenuBackground and BackstageTopPanelBackground, and
					// StatusProgress after the switch all share it. For Azure that color is
					// (16,110,190).
					titleColor = accent = Color.FromArgb(255, 16, 110, 190);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 42, 138, 212));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 42, 138, 212));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 1, 92, 159));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 0, 90, 158));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 69, 120));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
					break;
				case ThemeColor.Blue:
					titleColor = accent = Color.FromArgb(255, 43, 87, 154);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 109, 182));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 62, 109, 182));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 18, 64, 120));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 18, 64, 120));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 38, 80));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
					break;
				case ThemeColor.Green:
					titleColor = accent = Color.FromArgb(255, 33, 115, 70);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 67, 148, 103));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 67, 148, 103));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 27, 93, 57));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 14, 92, 47));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 28));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
					break;
				case ThemeColor.Orange:
					titleColor = accent = Color.FromArgb(255, 183, 71, 42);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 220, 89, 57));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 220, 89, 57));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 146, 57, 34));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 169, 43, 26));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 116, 9, 17));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
					break;
				case ThemeColor.Orchid:
					titleColor = accent = Color.FromArgb(255, 119, 25, 170);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 153, 83, 192));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 153, 83, 192));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 101, 21, 144));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 131, 62, 168));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 75, 33, 73));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
					break;
				case ThemeColor.Red:
					titleColor = accent = Color.FromArgb(255, 164, 55, 58);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 199, 86, 89));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 199, 86, 89));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 131, 44, 46));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 145, 44, 47));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 108, 30, 1));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
					break;
				case ThemeColor.Teal:
					titleColor = accent = Color.FromArgb(255, 7, 117, 104);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 62, 148, 138));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 62, 148, 138));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 6, 94, 83));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 35, 100, 92));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 0, 75, 80));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
					break;
				case ThemeColor.Violet:
					titleColor = accent = Color.FromArgb(255, 106, 57, 137);
					BrushSet.SetColor(StyleBrush.FormTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormInactiveTitle, titleColor);
					BrushSet.SetColor(StyleBrush.FormHotButton, Color.FromArgb(255, 135, 82, 164));
					BrushSet.SetColor(StyleBrush.FormInactiveHotButton, Color.FromArgb(255, 135, 82, 164));
					BrushSet.SetColor(StyleBrush.FormPressedButton, Color.FromArgb(255, 48, 48, 48));
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
					BrushSet.SetColor(StyleBrush.AppMenuHotItem, Color.FromArgb(255, 135, 82, 164));
					BrushSet.SetColor(StyleBrush.AppMenuPressedItem, Color.FromArgb(255, 84, 46, 109));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
					break;
			}
			// Written after the switch so it gets the accent just chosen. A color outside the
			// eight cases gives it Color.Empty.
			BrushSet.SetColor(StyleBrush.StatusProgress, accent);
			#endregion
		}
		else if (themeLightness == ThemeLightness.White)
		{
			#region White
			// White branch: title and background are white. The theme color reaches the app button
			// and status bar as accent, and hot, pressed and gallery states as per-color tints
			// chosen in the switch.
			var gray240 = Color.FromArgb(255, 240, 240, 240);
			var menuHeader = Color.White;
			titleColor = Color.White;
			background = Color.White;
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
			BrushSet.SetColor(StyleBrush.MenuHeader, menuHeader);
			BrushSet.SetColor(StyleBrush.CalendarHeader, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbHot, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarThumbPressed, gray240);
			BrushSet.SetColor(StyleBrush.ScrollBarButtonPressed, gray240);
			var hot = Color.Empty;
			var pressed = Color.Empty;
			// itemPressed takes the accent's pressed color after the switch below.
			var itemPressed = Color.Empty;
			var galleryHot = Color.Empty;
			var galleryPressed = Color.Empty;
			var appMenuHot = Color.Empty;
			var appMenuPressed = Color.Empty;
			// RibbonProgress and MenuCheckBox are written inside each case; the locals are written
			// after the switch. hot and pressed equal UpdateColors' toggledBorder and
			// buttonBoxBorder for the same color. For Blue, hot is (227,236,250) and pressed is
			// (165,185,209) in both methods.
			switch (themeColor)
			{
				case ThemeColor.Azure:
					hot = Color.FromArgb(255, 239, 246, 252);
					pressed = Color.FromArgb(255, 222, 236, 249);
					galleryHot = Color.FromArgb(255, 205, 230, 247);
					galleryPressed = Color.FromArgb(255, 146, 192, 224);
					accent = Color.FromArgb(255, 16, 110, 190);
					appMenuHot = Color.FromArgb(255, 0, 120, 212);
					appMenuPressed = Color.FromArgb(255, 0, 90, 158);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 16, 110, 190));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 242, 250));
					break;
				case ThemeColor.Blue:
					hot = Color.FromArgb(255, 227, 236, 250);
					pressed = Color.FromArgb(255, 165, 185, 209);
					galleryHot = Color.FromArgb(255, 213, 225, 242);
					galleryPressed = Color.FromArgb(255, 163, 189, 227);
					accent = Color.FromArgb(255, 43, 87, 154);
					appMenuHot = Color.FromArgb(255, 60, 101, 164);
					appMenuPressed = Color.FromArgb(255, 18, 64, 120);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 43, 87, 154));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 230, 238, 250));
					break;
				case ThemeColor.Green:
					hot = Color.FromArgb(255, 233, 245, 238);
					pressed = Color.FromArgb(255, 159, 205, 179);
					galleryHot = Color.FromArgb(255, 211, 240, 224);
					galleryPressed = Color.FromArgb(255, 134, 191, 160);
					accent = Color.FromArgb(255, 33, 115, 70);
					appMenuHot = Color.FromArgb(255, 63, 129, 89);
					appMenuPressed = Color.FromArgb(255, 14, 92, 47);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 33, 115, 70));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 238));
					break;
				case ThemeColor.Orange:
					hot = Color.FromArgb(255, 252, 240, 237);
					pressed = Color.FromArgb(255, 253, 201, 181);
					galleryHot = Color.FromArgb(255, 252, 208, 220);
					galleryPressed = Color.FromArgb(255, 245, 186, 157);
					accent = Color.FromArgb(255, 183, 71, 42);
					appMenuHot = Color.FromArgb(255, 199, 80, 51);
					appMenuPressed = Color.FromArgb(255, 169, 43, 26);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 183, 71, 42));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 237));
					break;
				case ThemeColor.Orchid:
					hot = Color.FromArgb(255, 214, 185, 230);
					pressed = Color.FromArgb(255, 196, 154, 218);
					galleryHot = Color.FromArgb(255, 173, 117, 204);
					galleryPressed = Color.FromArgb(255, 125, 26, 179);
					accent = Color.FromArgb(255, 119, 25, 170);
					appMenuHot = Color.FromArgb(255, 131, 62, 168);
					appMenuPressed = Color.FromArgb(255, 75, 33, 73);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 119, 25, 170));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 247, 237, 247));
					break;
				case ThemeColor.Red:
					hot = Color.FromArgb(255, 250, 220, 221);
					pressed = Color.FromArgb(255, 248, 200, 204);
					galleryHot = Color.FromArgb(255, 250, 220, 221);
					galleryPressed = Color.FromArgb(255, 247, 168, 171);
					accent = Color.FromArgb(255, 164, 55, 58);
					appMenuHot = Color.FromArgb(255, 197, 76, 81);
					appMenuPressed = Color.FromArgb(255, 145, 44, 47);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 164, 55, 58));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 252, 240, 240));
					break;
				case ThemeColor.Teal:
					hot = Color.FromArgb(255, 255, 247, 240);
					pressed = Color.FromArgb(255, 207, 230, 227);
					galleryHot = Color.FromArgb(255, 211, 240, 236);
					galleryPressed = Color.FromArgb(255, 124, 186, 178);
					accent = Color.FromArgb(255, 7, 117, 104);
					appMenuHot = Color.FromArgb(255, 62, 148, 138);
					appMenuPressed = Color.FromArgb(255, 35, 100, 92);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 7, 117, 104));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 233, 245, 243));
					break;
				case ThemeColor.Violet:
					hot = Color.FromArgb(255, 211, 191, 225);
					pressed = Color.FromArgb(255, 192, 163, 211);
					galleryHot = Color.FromArgb(255, 211, 191, 225);
					galleryPressed = Color.FromArgb(255, 192, 163, 211);
					accent = Color.FromArgb(255, 106, 57, 137);
					appMenuHot = Color.FromArgb(255, 135, 82, 164);
					appMenuPressed = Color.FromArgb(255, 84, 46, 109);
					BrushSet.SetColor(StyleBrush.RibbonProgress, Color.FromArgb(255, 106, 57, 137));
					BrushSet.SetColor(StyleBrush.MenuCheckBox, Color.FromArgb(255, 244, 237, 247));
					break;
			}
			itemPressed = pressed;
			// hot goes to every hover and toggled brush. GroupButtonPressed,
			// FormAppMenuPressedButton, DropDownPressedItem and CalendarPressedDay use
			// itemPressed, while ToolBarPressed, Pressed and CheckBoxPressed use pressed directly;
			// both hold the same color.
			BrushSet.SetColor(StyleBrush.Hot, hot);
			BrushSet.SetColor(StyleBrush.FormAppMenuHotButton, hot);
			BrushSet.SetColor(StyleBrush.DropDownHotItem, hot);
			BrushSet.SetColor(StyleBrush.CalendarHotDay, hot);
			BrushSet.SetColor(StyleBrush.ToolBarHot, hot);
			BrushSet.SetColor(StyleBrush.Toggled, hot);
			BrushSet.SetColor(StyleBrush.ToolBarToggled, hot);
			BrushSet.SetColor(StyleBrush.CalendarToggledDay, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonHot, hot);
			BrushSet.SetColor(StyleBrush.GroupButtonPressed, itemPressed);
			BrushSet.SetColor(StyleBrush.FormAppMenuPressedButton, itemPressed);
			BrushSet.SetColor(StyleBrush.DropDownPressedItem, itemPressed);
			BrushSet.SetColor(StyleBrush.CalendarPressedDay, itemPressed);
			BrushSet.SetColor(StyleBrush.ToolBarPressed, pressed);
			BrushSet.SetColor(StyleBrush.Pressed, pressed);
			BrushSet.SetColor(StyleBrush.CheckBoxHot, hot);
			BrushSet.SetColor(StyleBrush.GalleryItemHot, galleryHot);
			BrushSet.SetColor(StyleBrush.GalleryItemToggled, galleryHot);
			// The form caption buttons use the gallery tints, galleryHot when hot and
			// galleryPressed when pressed. For Blue, that is (213,225,242) on hover and
			// (163,189,227) when pressed.
			BrushSet.SetColor(StyleBrush.FormHotButton, galleryHot);
			BrushSet.SetColor(StyleBrush.CheckBoxPressed, pressed);
			BrushSet.SetColor(StyleBrush.GalleryItemPressed, galleryPressed);
			BrushSet.SetColor(StyleBrush.FormPressedButton, galleryPressed);
			// The app button and status bar are painted with the accent, which is why UpdateColors
			// makes their text white under White. Their hot and pressed states, and the app menu's
			// pressed item, use appMenuPressed, while the status bar's hot item uses appMenuHot.
			BrushSet.SetColor(StyleBrush.AppButton, accent);
			BrushSet.SetColor(StyleBrush.StatusBar, accent);
			BrushSet.SetColor(StyleBrush.AppMenuHotItem, appMenuHot);
			BrushSet.SetColor(StyleBrush.StatusBarHotItem, appMenuHot);
			BrushSet.SetColor(StyleBrush.AppMenuPressedItem, appMenuPressed);
			BrushSet.SetColor(StyleBrush.AppButtonHot, appMenuPressed);
			BrushSet.SetColor(StyleBrush.AppButtonPressed, appMenuPressed);
			BrushSet.SetColor(StyleBrush.StatusBarPressedItem, appMenuPressed);
			#endregion
		}
		// Common tail for all lightnesses. The active and inactive Background2 brushes both take
		// titleColor, so they match each other and the FormTitle brush set in each branch.
		BrushSet.SetColor(StyleBrush.FormBackground2, titleColor);
		BrushSet.SetColor(StyleBrush.FormInactiveBackground2, titleColor);
		BrushSet.SetColor(StyleBrush.FormBackground3, background);
		// AppMenuBackground and BackstageTopPanelBackground share accent: (10,10,10) on Black,
		// gray38 on DarkGray, and the theme color on Colorful and White.
		BrushSet.SetColor(StyleBrush.AppMenuBackground, accent);
		BrushSet.SetColor(StyleBrush.BackstageTopPanelBackground, accent);
		// Radio marks copy the check mark colors from ColorSet, so radio marks and check marks
		// stay the same color in every state.
		BrushSet.SetColor(StyleBrush.RadioMark, ColorSet[StyleColor.CheckMark]);
		BrushSet.SetColor(StyleBrush.RadioMarkDisabled, ColorSet[StyleColor.CheckMarkDisabled]);
		BrushSet.SetColor(StyleBrush.RadioMarkHot, ColorSet[StyleColor.CheckMarkHot]);
		BrushSet.SetColor(StyleBrush.RadioMarkPressed, ColorSet[StyleColor.CheckMarkPressed]);
		// Tab group fills. White uses pale tints that pair with the hued tab group text from
		// UpdateColors. Other lightnesses use full-hue fills equal to the TabGroupLine colors,
		// which pair with white tab group text.
		if (themeLightness == ThemeLightness.White)
		{
			BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(255, 240, 245, 252));
			BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(255, 239, 248, 249));
			BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(255, 230, 243, 230));
			BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(255, 255, 248, 237));
			BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(255, 252, 240, 247));
			BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(255, 246, 241, 252));
			BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(255, 255, 251, 230));
		}
		else
		{
			BrushSet.SetColor(StyleBrush.TabGroup_Blue, Color.FromArgb(255, 52, 96, 157));
			BrushSet.SetColor(StyleBrush.TabGroup_Cyan, Color.FromArgb(255, 0, 132, 152));
			BrushSet.SetColor(StyleBrush.TabGroup_Green, Color.FromArgb(255, 17, 138, 17));
			BrushSet.SetColor(StyleBrush.TabGroup_Orange, Color.FromArgb(255, 207, 92, 10));
			BrushSet.SetColor(StyleBrush.TabGroup_Red, Color.FromArgb(255, 164, 62, 72));
			BrushSet.SetColor(StyleBrush.TabGroup_Violet, Color.FromArgb(255, 136, 78, 207));
			BrushSet.SetColor(StyleBrush.TabGroup_Yellow, Color.FromArgb(255, 152, 119, 21));
		}
	}
	/// <summary>
	/// Static, so one value is shared by every instance; it starts true. It is separate from the
	/// per-instance ApplyMonochromeIconDarkTheme near the top of the class, and setting either one
	/// leaves the other unchanged.
	/// </summary>
	public static bool ApplyMonochromeIconForDarkTheme { get; set; } = true;
}
