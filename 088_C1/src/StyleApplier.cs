/*
 * Copies theme settings from a key-value accessor onto a ribbon theme style object. ApplyStyles
 * reads a base color and lightness and puts the style into update mode. It calls Refresh with that
 * base, then works through a fixed list of backslash-separated keys, handing each one to a small
 * typed helper. Each helper checks HasValue before reading, so an absent key leaves whatever the
 * style already held in that slot. The helpers differ in what they read (color, brush, font,
 * integer, flag or image) and in which of the style's sets they write. A few entries use fallback
 * keys or copy an already-written value into another slot, so their order in the list matters.
 */
using System.Drawing;
using C1.Win.Ribbon;

/// <summary>
/// Utility class that applies the C1Ribbon365 theme settings to a ribbon style.
/// </summary>
internal static class StyleApplier
{
    /// <summary>
    /// The state suffixes below and the folder prefixes after them are pieces of the key paths used
    /// in ApplyStyles. Each one ends in a backslash so it can be joined directly in front of the
    /// next path segment without adding a separator.
    /// </summary>
    private const string NormalState = "Default\\";
    private const string UnsaveState = "Inactive\\";
    private const string DisableState = "Disabled\\";
    private const string HoverState = "Hot\\";
    private const string InactiveHoverState = "HotInactive\\";
    private const string HoverPressState = "HotPressed\\";
    private const string PressState = "Pressed\\";
    private const string ToggleState = "Toggled\\";
    private const string ToggleHoverState = "HotToggled\\";
    private const string TogglePressState = "PressedToggled\\";
    private const string FocusState = "Focused\\";
    /// <summary>
    /// Every key that ApplyStyles reads starts with this prefix. It is internal rather than
    /// private, so other types in the same assembly can see it.
    /// </summary>
    internal const string RibbonRootPath = "C1Ribbon365\\";
    private const string PaletteFolder = "C1Ribbon365\\Palette\\";
    private const string FormFolder = "C1Ribbon365\\Form\\";
    private const string TitleFolder = "C1Ribbon365\\Form\\Title\\";
    private const string ButtonsFolder = "C1Ribbon365\\Form\\Buttons\\";
    private const string QatFolder = "C1Ribbon365\\Form\\Qat\\";
    /// <summary>
    /// This is the prefix of the key-tip and watermark keys read in the form section of
    /// ApplyStyles. Like the root prefix, it is internal, so it can be reached from outside this
    /// class within the assembly.
    /// </summary>
    internal const string FormMiscellaneousPath = "C1Ribbon365\\Form\\Miscellaneous\\";
    private const string AppButtonFolder = "C1Ribbon365\\AppButton\\";
    private const string AppMenuFolder = "C1Ribbon365\\AppMenuItems\\";
    private const string ArrowFolder = "C1Ribbon365\\AppMenuItems\\SubmenuArrow\\";
    private const string TabsFolder = "C1Ribbon365\\Tabs\\";
    private const string GroupTabsFolder = "C1Ribbon365\\TabGroups\\";
    private const string BlueTabFolder = "C1Ribbon365\\TabGroups\\Blue\\";
    private const string CyanTabFolder = "C1Ribbon365\\TabGroups\\Cyan\\";
    private const string GreenTabFolder = "C1Ribbon365\\TabGroups\\Green\\";
    private const string OrangeTabFolder = "C1Ribbon365\\TabGroups\\Orange\\";
    private const string RedTabFolder = "C1Ribbon365\\TabGroups\\Red\\";
    private const string VioletTabFolder = "C1Ribbon365\\TabGroups\\Violet\\";
    private const string YellowTabFolder = "C1Ribbon365\\TabGroups\\Yellow\\";
    private const string GroupsFolder = "C1Ribbon365\\Groups\\";
    private const string DlFolder = "C1Ribbon365\\Groups\\DialogLauncher\\";
    private const string GroupButtonFolder = "C1Ribbon365\\Groups\\GroupButton\\";
    private const string GPFolder = "C1Ribbon365\\Groups\\GroupPopup\\";
    private const string ToolBarFolder = "C1Ribbon365\\ToolBar\\";
    private const string BottomToolBarFolder = "C1Ribbon365\\ToolBar\\BottomToolBar\\";
    private const string ConfigHToolBarFolder = "C1Ribbon365\\ToolBar\\ConfigToolBar\\";
    private const string ContentFolder = "C1Ribbon365\\Content\\";
    private const string ContentAreaFolder = "C1Ribbon365\\Content\\ContentArea\\";
    private const string ElementsFolder = "C1Ribbon365\\Elements\\";
    private const string CheckBoxFolder = "C1Ribbon365\\Elements\\CheckBox\\";
    private const string CheckBoxIndFolder = "C1Ribbon365\\Elements\\CheckBox\\Box\\";
    private const string MarkFolder = "C1Ribbon365\\Elements\\CheckBox\\Mark\\";
    private const string EditBoxFolder = "C1Ribbon365\\Elements\\EditBox\\";
    private const string ProgressFolder = "C1Ribbon365\\Elements\\ProgressBar\\";
    private const string PTFolder = "C1Ribbon365\\Elements\\ProgressBar\\Ribbon\\";
    private const string PSFolder = "C1Ribbon365\\Elements\\ProgressBar\\StatusBar\\";
    private const string TrackBarFolder = "C1Ribbon365\\Elements\\TrackBar\\";
    private const string STFolder = "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\";
    private const string SSFolder = "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\";
    private const string MiscFolder = "C1Ribbon365\\Elements\\Miscellaneous\\";
    private const string DropDownListFolder = "C1Ribbon365\\DropDowns\\";
    private const string MenuHeaderFolder = "C1Ribbon365\\DropDowns\\MenuHeader\\";
    private const string MenuItemsFolder = "C1Ribbon365\\DropDowns\\MenuItems\\";
    private const string MenuCheckBoxFolder = "C1Ribbon365\\DropDowns\\MenuCheck\\";
    private const string SAFolder = "C1Ribbon365\\DropDowns\\SubmenuArrow\\";
    private const string BoxFolder = "C1Ribbon365\\DropDowns\\ButtonBox\\";
    private const string GalleryFolder = "C1Ribbon365\\DropDowns\\Gallery\\";
    private const string GItemFolder = "C1Ribbon365\\DropDowns\\Gallery\\Item\\";
    private const string CalendarFolder = "C1Ribbon365\\DropDowns\\Calendar\\";
    private const string HeaderFolder = "C1Ribbon365\\DropDowns\\Calendar\\Header\\";
    private const string ColorFolder = "C1Ribbon365\\DropDowns\\PaletteColor\\";
    private const string SplitButtonFolder = "C1Ribbon365\\DropDowns\\SplitButton\\";
    private const string DropDownMiscFolder = "C1Ribbon365\\DropDowns\\Miscellaneous\\";
    private const string ScbFolder = "C1Ribbon365\\ScrollBars\\";
    private const string ScbButtonFolder = "C1Ribbon365\\ScrollBars\\Buttons\\";
    private const string ScbThumbFolder = "C1Ribbon365\\ScrollBars\\Thumb\\";
    private const string StatusBarFolder = "C1Ribbon365\\StatusBar\\";
    private const string TooltipsFolder = "C1Ribbon365\\Tooltips\\";
    private const string TStyleFolder = "C1Ribbon365\\Tooltips\\TooltipStyle\\";
    /// <summary>
    /// Applies current style params to the specified themeset.
    /// </summary>
    /// <param name="elementSet">ElementSet.</param>
    /// <param name="cb">Class that contains current params.</param>
    internal static void ApplyStyles(RibbonThemeStyle elementSet, ThemeAccessor cb)
    {
        // The base color and lightness are read before BeginUpdate because Refresh needs both of
        // them. Blue and Colorful are passed as the second argument to GetEnum. Unlike every later
        // entry, these two reads are not guarded by HasValue here.
        var themeColor = cb.GetEnum("C1Ribbon365\\Palette\\ThemeColor", ThemeColor.Blue);
        var themeLightness = cb.GetEnum("C1Ribbon365\\Palette\\ThemeLightness", ThemeLightness.Colorful);
        // BeginUpdate is paired with the EndUpdate in the finally block, so the style always
        // leaves update mode, even when one of the reads in between throws. Values written before
        // such a throw stay in place; nothing here rolls them back.
        elementSet.BeginUpdate();
        try
        {
            // Refresh runs before every per-key setter. Each value written below therefore
            // replaces whatever Refresh left in that slot, and a slot whose key is absent keeps
            // Refresh's value. If this call moved below a setter, Refresh could write over that
            // setter's value wherever it touches the same slot.
            elementSet.Refresh(themeColor, themeLightness, false);
            // SetColor is used here instead of Read because the background key holds brush
            // settings rather than a plain color. Only a solid brush yields a color, and that
            // color is made opaque before it reaches ColorSet.
            SetColor(cb, elementSet, StyleColor.FormBackground, "C1Ribbon365\\Form\\Background");
            Read(cb, elementSet, StyleColor.FormActiveBorder, "C1Ribbon365\\Form\\ActiveBorderColor");
            Read(cb, elementSet, StyleColor.FormInactiveBorder, "C1Ribbon365\\Form\\InactiveBorderColor");
            Setbrush(cb, elementSet, StyleBrush.FormTitle, "C1Ribbon365\\Form\\Title\\Background");
            // This is a fallback pair. When the inactive title key is absent, the inactive title
            // brush is built from the active title's background key, so both title states match.
            // If the inactive key is present but no brush can be read from it, the fallback key is
            // not tried and the slot is left untouched.
            Setbrush(cb, elementSet, StyleBrush.FormInactiveTitle, "C1Ribbon365\\Form\\Title\\InactiveBackground",
                     "C1Ribbon365\\Form\\Title\\Background");
            // When the backstage title has no background key of its own, it takes the content
            // area's default background. That same key feeds TabBackground2 and FormBackground3
            // further down, so all three can end up built from one set of settings.
            Setbrush(cb, elementSet, StyleBrush.FormBackstageTitle, "C1Ribbon365\\Form\\Title\\BackstageBackground",
                     "C1Ribbon365\\Content\\Default\\Background");
            // The title text colors come in four variants: active and inactive, each split into
            // plain and app-menu. Each is read independently, and an absent key leaves its variant
            // unchanged.
            Read(cb, elementSet, StyleColor.FormActiveTitleText, "C1Ribbon365\\Form\\Title\\ActiveTextColor");
            Read(cb, elementSet, StyleColor.FormActiveAppMenuTitleText, "C1Ribbon365\\Form\\Title\\ActiveAppMenuTextColor");
            Read(cb, elementSet, StyleColor.FormInactiveTitleText, "C1Ribbon365\\Form\\Title\\InactiveTextColor");
            Read(cb, elementSet, StyleColor.FormInactiveAppMenuTitleText, "C1Ribbon365\\Form\\Title\\InactiveAppMenuTextColor");
            // SetFont sets only the SpecificFont of the existing FontSet entry for the title. The
            // entry object itself is not replaced.
            SetFont(cb, elementSet, StyleFont.FormTitle, "C1Ribbon365\\Form\\Title\\Font");
            Read(cb, elementSet, StyleColor.FormTitleLine, "C1Ribbon365\\Form\\Title\\HorizontalLineColor");
            // Integer layout values go through the Read overload that takes a bool. Most sizes and
            // offsets pass true. WatermarkOpacity, ContentAreaCorners, ScrollBarCorners and the
            // two menu separator paddings pass false.
            Read(cb, elementSet, StyleConst.FormIconOffsetX, "C1Ribbon365\\Form\\Title\\IconOffsetX", true);
            Read(cb, elementSet, StyleConst.FormIconOffsetY, "C1Ribbon365\\Form\\Title\\IconOffsetY", true);
            Read(cb, elementSet, StyleConst.FormTextOffsetX, "C1Ribbon365\\Form\\Title\\TextOffsetX", true);
            Read(cb, elementSet, StyleConst.FormTextOffsetY, "C1Ribbon365\\Form\\Title\\TextOffsetY", true);
            Read(cb, elementSet, StyleConst.FormTitleHeight, "C1Ribbon365\\Form\\Title\\TitleHeight", true);
            // App-menu caption buttons are keyed by state folder. The Default, Inactive and
            // Disabled folders supply only glyph colors. Hot and HotPressed supply both a
            // background brush and a glyph color.
            Read(cb, elementSet, StyleColor.FormAppMenuActiveGlyph, "C1Ribbon365\\Form\\Buttons\\AppMenuDefault\\GlyphColor");
            Read(cb, elementSet, StyleColor.FormAppMenuInactiveGlyph, "C1Ribbon365\\Form\\Buttons\\AppMenuInactive\\GlyphColor");
            Read(cb, elementSet, StyleColor.FormAppMenuDisabledGlyph, "C1Ribbon365\\Form\\Buttons\\AppMenuDisabled\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormAppMenuHotButton, "C1Ribbon365\\Form\\Buttons\\AppMenuHot\\Background");
            Read(cb, elementSet, StyleColor.FormAppMenuHotGlyph, "C1Ribbon365\\Form\\Buttons\\AppMenuHot\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormAppMenuPressedButton, "C1Ribbon365\\Form\\Buttons\\AppMenuHotPressed\\Background");
            Read(cb, elementSet, StyleColor.FormAppMenuPressedGlyph, "C1Ribbon365\\Form\\Buttons\\AppMenuHotPressed\\GlyphColor");
            // Ordinary caption buttons follow the same shape as the app-menu buttons, but under
            // unprefixed state folders. The Hot, HotInactive and HotPressed folders also nest a
            // CloseButton folder, which gives the close button its own background and glyph color.
            Read(cb, elementSet, StyleColor.FormActiveGlyph, "C1Ribbon365\\Form\\Buttons\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.FormInactiveGlyph, "C1Ribbon365\\Form\\Buttons\\Inactive\\GlyphColor");
            Read(cb, elementSet, StyleColor.FormDisabledGlyph, "C1Ribbon365\\Form\\Buttons\\Disabled\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormHotButton, "C1Ribbon365\\Form\\Buttons\\Hot\\Background");
            Read(cb, elementSet, StyleColor.FormHotGlyph, "C1Ribbon365\\Form\\Buttons\\Hot\\GlyphColor");
            // When the inactive-window hot background key is absent, this brush is built from the
            // active-window Hot background key instead.
            Setbrush(cb, elementSet, StyleBrush.FormInactiveHotButton, "C1Ribbon365\\Form\\Buttons\\HotInactive\\Background",
                     "C1Ribbon365\\Form\\Buttons\\Hot\\Background");
            Read(cb, elementSet, StyleColor.FormInactiveHotGlyph, "C1Ribbon365\\Form\\Buttons\\HotInactive\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormHotCloseButton, "C1Ribbon365\\Form\\Buttons\\Hot\\CloseButton\\Background");
            // The inactive hot close-button background uses the same fallback rule, falling back
            // to the active-window hot close-button background.
            Setbrush(cb, elementSet, StyleBrush.FormInactiveHotCloseButton, "C1Ribbon365\\Form\\Buttons\\HotInactive\\CloseButton\\Background",
                     "C1Ribbon365\\Form\\Buttons\\Hot\\CloseButton\\Background");
            // The close-button glyph colors are written to their own StyleColor slots, separate
            // from the generic hot and pressed glyph colors read above. An absent key does not
            // borrow from those generic colors.
            Read(cb, elementSet, StyleColor.FormHotCloseButton, "C1Ribbon365\\Form\\Buttons\\Hot\\CloseButton\\GlyphColor");
            Read(cb, elementSet, StyleColor.FormInactiveHotCloseButton, "C1Ribbon365\\Form\\Buttons\\HotInactive\\CloseButton\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormPressedButton, "C1Ribbon365\\Form\\Buttons\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.FormPressedGlyph, "C1Ribbon365\\Form\\Buttons\\HotPressed\\GlyphColor");
            Setbrush(cb, elementSet, StyleBrush.FormPressedCloseButton, "C1Ribbon365\\Form\\Buttons\\HotPressed\\CloseButton\\Background");
            Read(cb, elementSet, StyleColor.FormPressedCloseButton, "C1Ribbon365\\Form\\Buttons\\HotPressed\\CloseButton\\GlyphColor");
            // These are caption button metrics: vertical offset, width for the form and for MDI
            // children, and height. Each is stored as the integer GetInt returns.
            Read(cb, elementSet, StyleConst.FormButtonOffsetY, "C1Ribbon365\\Form\\Buttons\\ButtonOffsetY", true);
            Read(cb, elementSet, StyleConst.FormButtonWidth, "C1Ribbon365\\Form\\Buttons\\ButtonWidth", true);
            Read(cb, elementSet, StyleConst.MdiChildButtonWidth, "C1Ribbon365\\Form\\Buttons\\MdiChildButtonWidth", true);
            Read(cb, elementSet, StyleConst.FormButtonHeight, "C1Ribbon365\\Form\\Buttons\\ButtonHeight", true);
            // Each caption glyph is an image read from its key and passed to GlyphSet.Update under
            // its own StyleGlyph id.
            SetGlyph(cb, elementSet, StyleGlyph.HelpButton, "C1Ribbon365\\Form\\Buttons\\HelpGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.MinimizeButton, "C1Ribbon365\\Form\\Buttons\\MinimizeGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.MaximizeButton, "C1Ribbon365\\Form\\Buttons\\MaximizeGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.RestoreButton, "C1Ribbon365\\Form\\Buttons\\RestoreGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.CloseButton, "C1Ribbon365\\Form\\Buttons\\CloseGlyph");
            // This is the quick-access toolbar background. When the inactive background key is
            // absent, the inactive brush is built from the Default background key.
            Setbrush(cb, elementSet, StyleBrush.FormBackground2, "C1Ribbon365\\Form\\Qat\\Default\\Background");
            Setbrush(cb, elementSet, StyleBrush.FormInactiveBackground2, "C1Ribbon365\\Form\\Qat\\Inactive\\Background",
                     "C1Ribbon365\\Form\\Qat\\Default\\Background");
            Read(cb, elementSet, StyleColor.FormItemText, "C1Ribbon365\\Form\\Qat\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.FormDropDownArrow, "C1Ribbon365\\Form\\Qat\\Default\\ArrowColor");
            // MenuDropDownArrow and its disabled counterpart are sourced from the Qat folder's
            // PopupArrowColor keys, even though their ids carry a Menu name. Changing those keys
            // affects every user of these two color ids.
            Read(cb, elementSet, StyleColor.MenuDropDownArrow, "C1Ribbon365\\Form\\Qat\\Default\\PopupArrowColor");
            Read(cb, elementSet, StyleColor.FormItemImageRecolor, "C1Ribbon365\\Form\\Qat\\Default\\ImageRecolor");
            Read(cb, elementSet, StyleColor.FormItemDisabledText, "C1Ribbon365\\Form\\Qat\\Disabled\\TextColor");
            Read(cb, elementSet, StyleColor.FormDropDownArrowDisabled, "C1Ribbon365\\Form\\Qat\\Disabled\\ArrowColor");
            Read(cb, elementSet, StyleColor.MenuDropDownArrowDisabled, "C1Ribbon365\\Form\\Qat\\Disabled\\PopupArrowColor");
            SetGlyph(cb, elementSet, StyleGlyph.CustomizeQatArrow, "C1Ribbon365\\Form\\Qat\\CustomizeQatGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.QatChevron, "C1Ribbon365\\Form\\Qat\\QatChevronGlyph");
            // These are quick-access toolbar metrics: indent, item height and drop-down padding.
            Read(cb, elementSet, StyleConst.QatIndent, "C1Ribbon365\\Form\\Qat\\QatIndent", true);
            Read(cb, elementSet, StyleConst.QatItemHeight, "C1Ribbon365\\Form\\Qat\\QatItemHeight", true);
            Read(cb, elementSet, StyleConst.QatDropDownPadding, "C1Ribbon365\\Form\\Qat\\QatDropDownPadding", true);
            // The key-tip background goes through SetColor, so it is taken only from a solid brush
            // and then made opaque. The key-tip text color is read as a plain color.
            SetColor(cb, elementSet, StyleColor.KeyTipBackground, "C1Ribbon365\\Form\\Miscellaneous\\KeyTipBackground");
            Read(cb, elementSet, StyleColor.KeyTipText, "C1Ribbon365\\Form\\Miscellaneous\\KeyTipTextColor");
            // WatermarkOpacity is one of the integer entries that passes false as the bool
            // argument.
            Read(cb, elementSet, StyleConst.WatermarkOpacity, "C1Ribbon365\\Form\\Miscellaneous\\WatermarkOpacity", false);
            // App button settings are grouped by state. Default and Disabled give a brush and text
            // color. Hot adds a font. Pressed gives a brush and text color.
            Setbrush(cb, elementSet, StyleBrush.AppButton, "C1Ribbon365\\AppButton\\Default\\Background");
            Read(cb, elementSet, StyleColor.AppButtonText, "C1Ribbon365\\AppButton\\Default\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.AppButtonDisabled, "C1Ribbon365\\AppButton\\Disabled\\Background");
            Read(cb, elementSet, StyleColor.AppButtonDisabledText, "C1Ribbon365\\AppButton\\Disabled\\TextColor");
            SetFont(cb, elementSet, StyleFont.AppButtonHotText, "C1Ribbon365\\AppButton\\Hot\\Font");
            Setbrush(cb, elementSet, StyleBrush.AppButtonHot, "C1Ribbon365\\AppButton\\Hot\\Background");
            Read(cb, elementSet, StyleColor.AppButtonHotText, "C1Ribbon365\\AppButton\\Hot\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.AppButtonPressed, "C1Ribbon365\\AppButton\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.AppButtonPressedText, "C1Ribbon365\\AppButton\\Pressed\\TextColor");
            // The normal app button font and the hot font write different StyleFont slots, so
            // their relative order does not matter. FontPadding is a boolean flag stored in
            // FlagSet.
            SetFont(cb, elementSet, StyleFont.AppButtonText, "C1Ribbon365\\AppButton\\Font");
            Read(cb, elementSet, StyleFlag.AppButtonTextFontPadding, "C1Ribbon365\\AppButton\\FontPadding");
            // BackstageElementBorder is a flag, but it is read from the AppMenuItems folder rather
            // than the AppButton folder.
            Read(cb, elementSet, StyleFlag.BackstageElementBorder, "C1Ribbon365\\AppMenuItems\\ElementBorder");
            // The app menu background and the backstage top-panel background are two separate
            // brushes, both read from keys in the AppMenuItems Default folder.
            Setbrush(cb, elementSet, StyleBrush.AppMenuBackground, "C1Ribbon365\\AppMenuItems\\Default\\Background");
            Setbrush(cb, elementSet, StyleBrush.BackstageTopPanelBackground, "C1Ribbon365\\AppMenuItems\\Default\\BackstageTopPanelBackground");
            Read(cb, elementSet, StyleColor.AppMenuItemText, "C1Ribbon365\\AppMenuItems\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.AppMenuTabLine, "C1Ribbon365\\AppMenuItems\\Default\\LineColor");
            Read(cb, elementSet, StyleColor.AppMenuTabGlyph, "C1Ribbon365\\AppMenuItems\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.AppMenuItemDisabledText, "C1Ribbon365\\AppMenuItems\\Disabled\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.AppMenuHotItem, "C1Ribbon365\\AppMenuItems\\Hot\\Background");
            Read(cb, elementSet, StyleColor.AppMenuItemHotText, "C1Ribbon365\\AppMenuItems\\Hot\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.AppMenuPressedItem, "C1Ribbon365\\AppMenuItems\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.AppMenuItemPressedText, "C1Ribbon365\\AppMenuItems\\Pressed\\TextColor");
            // The app-menu submenu arrow has one glyph color per state: Default, Disabled, Hot and
            // Pressed.
            Read(cb, elementSet, StyleColor.AppMenuSubmenuArrow, "C1Ribbon365\\AppMenuItems\\SubmenuArrow\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.AppMenuDisabledSubmenuArrow, "C1Ribbon365\\AppMenuItems\\SubmenuArrow\\Disabled\\GlyphColor");
            Read(cb, elementSet, StyleColor.AppMenuHotSubmenuArrow, "C1Ribbon365\\AppMenuItems\\SubmenuArrow\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.AppMenuPressedSubmenuArrow, "C1Ribbon365\\AppMenuItems\\SubmenuArrow\\Pressed\\GlyphColor");
            // Tab text colors are given for the default and disabled states. The hot-state entries
            // follow.
            Read(cb, elementSet, StyleColor.TabText, "C1Ribbon365\\Tabs\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.DisabledTabText, "C1Ribbon365\\Tabs\\Disabled\\TextColor");
            SetFont(cb, elementSet, StyleFont.TabHotText, "C1Ribbon365\\Tabs\\Hot\\Font");
            // The hot tab background goes through SetColor, so only a solid brush setting yields a
            // value, and that value is made opaque. A gradient or other non-solid brush under this
            // key leaves the slot untouched.
            SetColor(cb, elementSet, StyleColor.HotTabBackground, "C1Ribbon365\\Tabs\\Hot\\Background");
            Read(cb, elementSet, StyleColor.TabCaptionHotBorder, "C1Ribbon365\\Tabs\\Hot\\UnderlineColor");
            Read(cb, elementSet, StyleColor.HotTabText, "C1Ribbon365\\Tabs\\Hot\\TextColor");
            Read(cb, elementSet, StyleConst.TabLineHotHeight, "C1Ribbon365\\Tabs\\Hot\\TabLineHeight", true);
            // The Pressed folder supplies the selected-tab settings: TabSelectedText,
            // TabBackground, TabCaptionBorder, SelectedTabText and TabLineHeight. The key's state
            // name and the style id's name differ here, so anyone searching by either name should
            // expect the other.
            SetFont(cb, elementSet, StyleFont.TabSelectedText, "C1Ribbon365\\Tabs\\Pressed\\Font");
            SetColor(cb, elementSet, StyleColor.TabBackground, "C1Ribbon365\\Tabs\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.TabCaptionBorder, "C1Ribbon365\\Tabs\\Pressed\\UnderlineColor");
            Read(cb, elementSet, StyleColor.SelectedTabText, "C1Ribbon365\\Tabs\\Pressed\\TextColor");
            // TabBorder is read from the Tabs root rather than from a state folder, so it applies
            // regardless of tab state.
            Read(cb, elementSet, StyleColor.TabBorder, "C1Ribbon365\\Tabs\\BorderColor");
            Read(cb, elementSet, StyleConst.TabLineHeight, "C1Ribbon365\\Tabs\\Pressed\\TabLineHeight", true);
            SetFont(cb, elementSet, StyleFont.TabText, "C1Ribbon365\\Tabs\\Font");
            Read(cb, elementSet, StyleFlag.TabTextFontPadding, "C1Ribbon365\\Tabs\\FontPadding");
            // These are tab area height and arrow margins. The glyphs that follow are the down,
            // up, more and pin images for the tab strip.
            Read(cb, elementSet, StyleConst.TabAreaHeight, "C1Ribbon365\\Tabs\\TabAreaHeight", true);
            Read(cb, elementSet, StyleConst.TabArrowMargins, "C1Ribbon365\\Tabs\\TabArrowMargins", true);
            SetGlyph(cb, elementSet, StyleGlyph.TabArrowDown, "C1Ribbon365\\Tabs\\TabArrowDownGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.TabArrowUp, "C1Ribbon365\\Tabs\\TabArrowUpGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.TabMore, "C1Ribbon365\\Tabs\\TabMoreGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.TabPin, "C1Ribbon365\\Tabs\\TabPinGlyph");
            // The seven colored tab-group blocks, Blue through Yellow, share one shape. Each reads
            // a background brush plus text, tab text, hot tab text and line colors under
            // TabGroups\<Color>\. A new color needs a matching block with its own StyleBrush and
            // StyleColor ids.
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Blue, "C1Ribbon365\\TabGroups\\Blue\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Blue, "C1Ribbon365\\TabGroups\\Blue\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Blue, "C1Ribbon365\\TabGroups\\Blue\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Blue, "C1Ribbon365\\TabGroups\\Blue\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Blue, "C1Ribbon365\\TabGroups\\Blue\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Cyan, "C1Ribbon365\\TabGroups\\Cyan\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Cyan, "C1Ribbon365\\TabGroups\\Cyan\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Cyan, "C1Ribbon365\\TabGroups\\Cyan\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Cyan, "C1Ribbon365\\TabGroups\\Cyan\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Cyan, "C1Ribbon365\\TabGroups\\Cyan\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Green, "C1Ribbon365\\TabGroups\\Green\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Green, "C1Ribbon365\\TabGroups\\Green\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Green, "C1Ribbon365\\TabGroups\\Green\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Green, "C1Ribbon365\\TabGroups\\Green\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Green, "C1Ribbon365\\TabGroups\\Green\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Orange, "C1Ribbon365\\TabGroups\\Orange\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Orange, "C1Ribbon365\\TabGroups\\Orange\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Orange, "C1Ribbon365\\TabGroups\\Orange\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Orange, "C1Ribbon365\\TabGroups\\Orange\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Orange, "C1Ribbon365\\TabGroups\\Orange\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Red, "C1Ribbon365\\TabGroups\\Red\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Red, "C1Ribbon365\\TabGroups\\Red\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Red, "C1Ribbon365\\TabGroups\\Red\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Red, "C1Ribbon365\\TabGroups\\Red\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Red, "C1Ribbon365\\TabGroups\\Red\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Violet, "C1Ribbon365\\TabGroups\\Violet\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Violet, "C1Ribbon365\\TabGroups\\Violet\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Violet, "C1Ribbon365\\TabGroups\\Violet\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Violet, "C1Ribbon365\\TabGroups\\Violet\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Violet, "C1Ribbon365\\TabGroups\\Violet\\LineColor");
            Setbrush(cb, elementSet, StyleBrush.TabGroup_Yellow, "C1Ribbon365\\TabGroups\\Yellow\\Background");
            Read(cb, elementSet, StyleColor.TabGroupText_Yellow, "C1Ribbon365\\TabGroups\\Yellow\\TextColor");
            Read(cb, elementSet, StyleColor.TabText_Yellow, "C1Ribbon365\\TabGroups\\Yellow\\TabTextColor");
            Read(cb, elementSet, StyleColor.HotTabText_Yellow, "C1Ribbon365\\TabGroups\\Yellow\\HotTabTextColor");
            Read(cb, elementSet, StyleColor.TabGroupLine_Yellow, "C1Ribbon365\\TabGroups\\Yellow\\LineColor");
            // A single font and font-padding flag at the TabGroups root apply to the group
            // captions of every color block above.
            SetFont(cb, elementSet, StyleFont.TabGroup, "C1Ribbon365\\TabGroups\\TabGroupFont");
            Read(cb, elementSet, StyleFlag.TabGroupFontPadding, "C1Ribbon365\\TabGroups\\TabGroupFontPadding");
            // These are the tab group top line height and bottom padding. Both are stored through
            // the integer overload with true.
            Read(cb, elementSet, StyleConst.TabGroupTopLineHeight, "C1Ribbon365\\TabGroups\\TopLineHeight", true);
            Read(cb, elementSet, StyleConst.TabGroupBottomPadding, "C1Ribbon365\\TabGroups\\BottomPadding", true);
            // These are the group caption text color, disabled caption text color and the
            // separator between groups.
            Read(cb, elementSet, StyleColor.GroupCaptionText, "C1Ribbon365\\Groups\\TextColor");
            Read(cb, elementSet, StyleColor.GroupCaptionDisabledText, "C1Ribbon365\\Groups\\DisabledTextColor");
            Read(cb, elementSet, StyleColor.GroupSeparator, "C1Ribbon365\\Groups\\SeparatorColor");
            // The generically named Glyph, GlyphDisabled, GlyphHot and GlyphPressed colors are
            // sourced from the DialogLauncher state folders. Every other user of these color ids
            // receives the dialog launcher colors.
            Read(cb, elementSet, StyleColor.Glyph, "C1Ribbon365\\Groups\\DialogLauncher\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.GlyphDisabled, "C1Ribbon365\\Groups\\DialogLauncher\\Disabled\\GlyphColor");
            Read(cb, elementSet, StyleColor.GlyphHot, "C1Ribbon365\\Groups\\DialogLauncher\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.GlyphPressed, "C1Ribbon365\\Groups\\DialogLauncher\\HotPressed\\GlyphColor");
            SetGlyph(cb, elementSet, StyleGlyph.DialogLauncher, "C1Ribbon365\\Groups\\DialogLauncher\\Glyph");
            // These are group button brushes for the default, hot and pressed states, plus a box
            // background, box border color and box size.
            Setbrush(cb, elementSet, StyleBrush.GroupButton, "C1Ribbon365\\Groups\\GroupButton\\Default\\Background");
            Setbrush(cb, elementSet, StyleBrush.GroupButtonHot, "C1Ribbon365\\Groups\\GroupButton\\Hot\\Background");
            Setbrush(cb, elementSet, StyleBrush.GroupButtonPressed, "C1Ribbon365\\Groups\\GroupButton\\Pressed\\Background");
            Setbrush(cb, elementSet, StyleBrush.GroupButtonBox, "C1Ribbon365\\Groups\\GroupButton\\BoxBackground");
            Read(cb, elementSet, StyleColor.GroupButtonBoxBorder, "C1Ribbon365\\Groups\\GroupButton\\BoxBorderColor");
            Read(cb, elementSet, StyleConst.GroupButtonBoxSize, "C1Ribbon365\\Groups\\GroupButton\\BoxSize", true);
            // These are the collapsed-group popup background brush and border color.
            Setbrush(cb, elementSet, StyleBrush.GroupPopupBackground, "C1Ribbon365\\Groups\\GroupPopup\\Background");
            Read(cb, elementSet, StyleColor.GroupPopupBorder, "C1Ribbon365\\Groups\\GroupPopup\\BorderColor");
            // The group caption font and its padding flag are read last in the Groups section.
            // They write FontSet and FlagSet slots that no earlier entry touches.
            SetFont(cb, elementSet, StyleFont.GroupText, "C1Ribbon365\\Groups\\Font");
            Read(cb, elementSet, StyleFlag.GroupTextFontPadding, "C1Ribbon365\\Groups\\FontPadding");
            // Toolbar text and arrow colors are given for the default and disabled states. The
            // hot, pressed and toggled entries follow.
            Read(cb, elementSet, StyleColor.ToolBarText, "C1Ribbon365\\ToolBar\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.ToolBarArrow, "C1Ribbon365\\ToolBar\\Default\\ArrowColor");
            Read(cb, elementSet, StyleColor.ToolBarDisabledText, "C1Ribbon365\\ToolBar\\Disabled\\TextColor");
            Read(cb, elementSet, StyleColor.ToolBarArrowDisabled, "C1Ribbon365\\ToolBar\\Disabled\\ArrowColor");
            Setbrush(cb, elementSet, StyleBrush.ToolBarHot, "C1Ribbon365\\ToolBar\\Hot\\Background");
            Read(cb, elementSet, StyleColor.ToolBarHotText, "C1Ribbon365\\ToolBar\\Hot\\TextColor");
            Read(cb, elementSet, StyleColor.ToolBarArrowHot, "C1Ribbon365\\ToolBar\\Hot\\ArrowColor");
            // The HotPressed folder feeds the ToolBarPressed brush and the pressed text and arrow
            // colors.
            Setbrush(cb, elementSet, StyleBrush.ToolBarPressed, "C1Ribbon365\\ToolBar\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.ToolBarPressedText, "C1Ribbon365\\ToolBar\\HotPressed\\TextColor");
            Read(cb, elementSet, StyleColor.ToolBarArrowPressed, "C1Ribbon365\\ToolBar\\HotPressed\\ArrowColor");
            // The Pressed folder feeds the ToolBarToggled brush and toggled text. The toggled
            // borders come from the Toggled, HotToggled and PressedToggled folders, so one logical
            // state draws on two folder names.
            Setbrush(cb, elementSet, StyleBrush.ToolBarToggled, "C1Ribbon365\\ToolBar\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.ToolBarToggledText, "C1Ribbon365\\ToolBar\\Pressed\\TextColor");
            Read(cb, elementSet, StyleColor.ToolBarToggledBorder, "C1Ribbon365\\ToolBar\\Toggled\\BorderColor");
            Read(cb, elementSet, StyleColor.ToolBarHotToggledBorder, "C1Ribbon365\\ToolBar\\HotToggled\\BorderColor");
            Read(cb, elementSet, StyleColor.ToolBarPressedToggledBorder, "C1Ribbon365\\ToolBar\\PressedToggled\\BorderColor");
            // ToolBarChildSpacing is an integer stored through the overload with true.
            Read(cb, elementSet, StyleConst.ToolBarChildSpacing, "C1Ribbon365\\ToolBar\\ChildSpacing", true);
            // The bottom and configuration toolbars each take their own background brush. The
            // configuration toolbar also reads element and hot-toggled border colors.
            Setbrush(cb, elementSet, StyleBrush.BottomToolBarBackground, "C1Ribbon365\\ToolBar\\BottomToolBar\\Default\\Background");
            Setbrush(cb, elementSet, StyleBrush.ConfigToolBarBackground, "C1Ribbon365\\ToolBar\\ConfigToolBar\\Default\\Background");
            Read(cb, elementSet, StyleColor.ConfigToolBarElementBorder, "C1Ribbon365\\ToolBar\\ConfigToolBar\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.ConfigToolBarHotToggledBorder, "C1Ribbon365\\ToolBar\\ConfigToolBar\\HotToggled\\BorderColor");
            // TabBackground2 and FormBackground3 read the same key. Each slot gets its own
            // ReadSettings call, so both follow that key and both stay unchanged when it is
            // absent.
            Setbrush(cb, elementSet, StyleBrush.TabBackground2, "C1Ribbon365\\Content\\Default\\Background");
            Setbrush(cb, elementSet, StyleBrush.FormBackground3, "C1Ribbon365\\Content\\Default\\Background");
            // These are the content-area default text, arrow and image recolor colors, followed by
            // the disabled text and arrow colors.
            Read(cb, elementSet, StyleColor.Text, "C1Ribbon365\\Content\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.DropDownArrow, "C1Ribbon365\\Content\\Default\\ArrowColor");
            Read(cb, elementSet, StyleColor.RibbonItemImageRecolor, "C1Ribbon365\\Content\\Default\\ImageRecolor");
            Read(cb, elementSet, StyleColor.DisabledText, "C1Ribbon365\\Content\\Disabled\\TextColor");
            Read(cb, elementSet, StyleColor.DropDownArrowDisabled, "C1Ribbon365\\Content\\Disabled\\ArrowColor");
            // The Hot folder gives the hot brush plus the hot text and arrow colors.
            Setbrush(cb, elementSet, StyleBrush.Hot, "C1Ribbon365\\Content\\Hot\\Background");
            Read(cb, elementSet, StyleColor.HotText, "C1Ribbon365\\Content\\Hot\\TextColor");
            Read(cb, elementSet, StyleColor.DropDownArrowHot, "C1Ribbon365\\Content\\Hot\\ArrowColor");
            // The HotPressed folder feeds StyleBrush.Pressed and the pressed text and arrow
            // colors. This mirrors the toolbar mapping above.
            Setbrush(cb, elementSet, StyleBrush.Pressed, "C1Ribbon365\\Content\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.PressedText, "C1Ribbon365\\Content\\HotPressed\\TextColor");
            Read(cb, elementSet, StyleColor.DropDownArrowPressed, "C1Ribbon365\\Content\\HotPressed\\ArrowColor");
            // The Pressed folder feeds StyleBrush.Toggled and ToggledText. The three toggled
            // border colors come from the Toggled, HotToggled and PressedToggled folders.
            Setbrush(cb, elementSet, StyleBrush.Toggled, "C1Ribbon365\\Content\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.ToggledText, "C1Ribbon365\\Content\\Pressed\\TextColor");
            Read(cb, elementSet, StyleColor.ToggledBorder, "C1Ribbon365\\Content\\Toggled\\BorderColor");
            Read(cb, elementSet, StyleColor.HotToggledBorder, "C1Ribbon365\\Content\\HotToggled\\BorderColor");
            Read(cb, elementSet, StyleColor.PressedToggledBorder, "C1Ribbon365\\Content\\PressedToggled\\BorderColor");
            // The content area height has two possible keys. When Content\ContentAreaHeight is
            // present, only that key is read, even if Content\ContentArea\Height also exists.
            // Otherwise the nested key is tried. If neither is present, the else-branch Read finds
            // nothing and the slot keeps its Refresh value.
            if (cb.HasValue("C1Ribbon365\\Content\\ContentAreaHeight"))
            {
                Read(cb, elementSet, StyleConst.ContentAreaHeight, "C1Ribbon365\\Content\\ContentAreaHeight", true);
            }
            else
            {
                Read(cb, elementSet, StyleConst.ContentAreaHeight, "C1Ribbon365\\Content\\ContentArea\\Height", true);
            }
            // ContentAreaCorners passes false. The margins that follow pass true. Shadow and
            // Border are flags, not integers.
            Read(cb, elementSet, StyleConst.ContentAreaCorners, "C1Ribbon365\\Content\\ContentArea\\Corners", false);
            Read(cb, elementSet, StyleConst.ContentAreaMarginsLeftRight, "C1Ribbon365\\Content\\ContentArea\\Margins\\LeftRight", true);
            Read(cb, elementSet, StyleConst.ContentAreaMarginsTopBottom, "C1Ribbon365\\Content\\ContentArea\\Margins\\TopBottom", true);
            Read(cb, elementSet, StyleFlag.ContentAreaShadow, "C1Ribbon365\\Content\\ContentArea\\Shadow");
            Read(cb, elementSet, StyleFlag.ContentAreaBorder, "C1Ribbon365\\Content\\ContentArea\\Border");
            // These are the small and large item heights. ElementBorder is an integer constant
            // read from Content\Border, not a flag.
            Read(cb, elementSet, StyleConst.SmallItemHeight, "C1Ribbon365\\Content\\SmallItemHeight", true);
            Read(cb, elementSet, StyleConst.LargeItemHeight, "C1Ribbon365\\Content\\LargeItemHeight", true);
            Read(cb, elementSet, StyleConst.ElementBorder, "C1Ribbon365\\Content\\Border", true);
            // These are the checkbox box brush and border for the default and disabled states, and
            // the hot border color. The box size is an integer.
            Setbrush(cb, elementSet, StyleBrush.CheckBox, "C1Ribbon365\\Elements\\CheckBox\\Box\\Default\\Background");
            Read(cb, elementSet, StyleColor.CheckBoxBorder, "C1Ribbon365\\Elements\\CheckBox\\Box\\Default\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.CheckBoxDisabled, "C1Ribbon365\\Elements\\CheckBox\\Box\\Disabled\\Background");
            Read(cb, elementSet, StyleColor.CheckBoxDisabledBorder, "C1Ribbon365\\Elements\\CheckBox\\Box\\Disabled\\BorderColor");
            Read(cb, elementSet, StyleColor.CheckBoxHotBorder, "C1Ribbon365\\Elements\\CheckBox\\Box\\Hot\\BorderColor");
            Read(cb, elementSet, StyleConst.CheckBoxSize, "C1Ribbon365\\Elements\\CheckBox\\Box\\Size", true);
            // The check mark color must be read before the next line copies it into the radio mark
            // brush.
            Read(cb, elementSet, StyleColor.CheckMark, "C1Ribbon365\\Elements\\CheckBox\\Mark\\Default\\GlyphColor");
            // The radio mark brush is set from whatever ColorSet holds for CheckMark at this
            // point. That is the key's color when the key was present, or otherwise the value left
            // by Refresh. If this line moved above the Read, the radio mark would get the color
            // from before the override. The same rule holds for each of the three pairs below.
            elementSet.BrushSet.SetColor(StyleBrush.RadioMark, elementSet.ColorSet[StyleColor.CheckMark]);
            Read(cb, elementSet, StyleColor.CheckMarkDisabled, "C1Ribbon365\\Elements\\CheckBox\\Mark\\Disabled\\GlyphColor");
            // The disabled radio mark copies the disabled check mark color that was just read.
            elementSet.BrushSet.SetColor(StyleBrush.RadioMarkDisabled, elementSet.ColorSet[StyleColor.CheckMarkDisabled]);
            Read(cb, elementSet, StyleColor.CheckMarkHot, "C1Ribbon365\\Elements\\CheckBox\\Mark\\Hot\\GlyphColor");
            // The hot radio mark copies the hot check mark color that was just read.
            elementSet.BrushSet.SetColor(StyleBrush.RadioMarkHot, elementSet.ColorSet[StyleColor.CheckMarkHot]);
            // The checkbox hot and pressed background brushes are keyed under the Mark folder, not
            // under Box, even though they fill the box.
            Setbrush(cb, elementSet, StyleBrush.CheckBoxHot, "C1Ribbon365\\Elements\\CheckBox\\Mark\\Hot\\Background");
            Read(cb, elementSet, StyleColor.CheckMarkPressed, "C1Ribbon365\\Elements\\CheckBox\\Mark\\HotPressed\\GlyphColor");
            // The pressed radio mark copies the color read from the HotPressed glyph key on the
            // line above.
            elementSet.BrushSet.SetColor(StyleBrush.RadioMarkPressed, elementSet.ColorSet[StyleColor.CheckMarkPressed]);
            Setbrush(cb, elementSet, StyleBrush.CheckBoxPressed, "C1Ribbon365\\Elements\\CheckBox\\Mark\\HotPressed\\Background");
            // The check mark image is shared by its StyleGlyph id. The menu check mark further
            // down has its own id and key.
            SetGlyph(cb, elementSet, StyleGlyph.CheckMark, "C1Ribbon365\\Elements\\CheckBox\\Mark\\Glyph");
            // The edit box backgrounds for the default and disabled states go through SetColor, so
            // only solid brush settings yield a value. The text, border and arrow colors are plain
            // colors.
            SetColor(cb, elementSet, StyleColor.BoxBackground, "C1Ribbon365\\Elements\\EditBox\\Default\\Background");
            Read(cb, elementSet, StyleColor.BoxText, "C1Ribbon365\\Elements\\EditBox\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.BoxBorder, "C1Ribbon365\\Elements\\EditBox\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.BoxDropDownArrow, "C1Ribbon365\\Elements\\EditBox\\Default\\ArrowColor");
            SetColor(cb, elementSet, StyleColor.BoxDisabledBackground, "C1Ribbon365\\Elements\\EditBox\\Disabled\\Background");
            Read(cb, elementSet, StyleColor.BoxDisabledText, "C1Ribbon365\\Elements\\EditBox\\Disabled\\TextColor");
            Read(cb, elementSet, StyleColor.BoxDisabledBorder, "C1Ribbon365\\Elements\\EditBox\\Disabled\\BorderColor");
            Read(cb, elementSet, StyleColor.BoxDropDownArrowDisabled, "C1Ribbon365\\Elements\\EditBox\\Disabled\\ArrowColor");
            // Only the border changes for the hot and focused states. The BoldBorder flag under
            // the Focused folder is a boolean stored in FlagSet.
            Read(cb, elementSet, StyleColor.BoxHotBorder, "C1Ribbon365\\Elements\\EditBox\\Hot\\BorderColor");
            Read(cb, elementSet, StyleColor.BoxFocusedBorder, "C1Ribbon365\\Elements\\EditBox\\Focused\\BorderColor");
            Read(cb, elementSet, StyleFlag.BoxBoldBorder, "C1Ribbon365\\Elements\\EditBox\\Focused\\BoldBorder");
            // Progress bars have separate brushes and borders for the ribbon and the status bar,
            // each with default and disabled states. A single padding value follows.
            Setbrush(cb, elementSet, StyleBrush.RibbonProgress, "C1Ribbon365\\Elements\\ProgressBar\\Ribbon\\Default\\Background");
            Read(cb, elementSet, StyleColor.RibbonProgressBorder, "C1Ribbon365\\Elements\\ProgressBar\\Ribbon\\Default\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.RibbonDisabledProgress, "C1Ribbon365\\Elements\\ProgressBar\\Ribbon\\Disabled\\Background");
            Read(cb, elementSet, StyleColor.RibbonProgressDisabledBorder, "C1Ribbon365\\Elements\\ProgressBar\\Ribbon\\Disabled\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.StatusProgress, "C1Ribbon365\\Elements\\ProgressBar\\StatusBar\\Default\\Background");
            Read(cb, elementSet, StyleColor.StatusProgressBorder, "C1Ribbon365\\Elements\\ProgressBar\\StatusBar\\Default\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.StatusDisabledProgress, "C1Ribbon365\\Elements\\ProgressBar\\StatusBar\\Disabled\\Background");
            Read(cb, elementSet, StyleColor.StatusProgressDisabledBorder, "C1Ribbon365\\Elements\\ProgressBar\\StatusBar\\Disabled\\BorderColor");
            Read(cb, elementSet, StyleConst.ProgressBarPadding, "C1Ribbon365\\Elements\\ProgressBar\\Padding", true);
            // Track bars likewise split into ribbon and status bar variants. Each variant has
            // slider and glyph colors per state, and only the Default and Disabled states have a
            // slider color.
            Read(cb, elementSet, StyleColor.RibbonTrackBar, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\Default\\SliderColor");
            Read(cb, elementSet, StyleColor.RibbonTrackBarGlyph, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.RibbonTrackBarDisabled, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\Disabled\\SliderColor");
            Read(cb, elementSet, StyleColor.RibbonTrackBarDisabledGlyph, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\Disabled\\GlyphColor");
            Read(cb, elementSet, StyleColor.RibbonTrackBarHotGlyph, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.RibbonTrackBarPressedGlyph, "C1Ribbon365\\Elements\\TrackBar\\Ribbon\\HotPressed\\GlyphColor");
            Read(cb, elementSet, StyleColor.StatusTrackBar, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\Default\\SliderColor");
            Read(cb, elementSet, StyleColor.StatusTrackBarGlyph, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.StatusTrackBarDisabled, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\Disabled\\SliderColor");
            Read(cb, elementSet, StyleColor.StatusTrackBarDisabledGlyph, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\Disabled\\GlyphColor");
            Read(cb, elementSet, StyleColor.StatusTrackBarHotGlyph, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.StatusTrackBarPressedGlyph, "C1Ribbon365\\Elements\\TrackBar\\StatusBar\\HotPressed\\GlyphColor");
            // These are the minus and plus button images, followed by the thumb and tick sizes as
            // integers.
            SetGlyph(cb, elementSet, StyleGlyph.MinusButton, "C1Ribbon365\\Elements\\TrackBar\\MinusGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.PlusButton, "C1Ribbon365\\Elements\\TrackBar\\PlusGlyph");
            Read(cb, elementSet, StyleConst.TrackBarThumbWidth, "C1Ribbon365\\Elements\\TrackBar\\ThumbWidth", true);
            Read(cb, elementSet, StyleConst.TrackBarThumbHeight, "C1Ribbon365\\Elements\\TrackBar\\ThumbHeight", true);
            Read(cb, elementSet, StyleConst.TrackBarTickWidth, "C1Ribbon365\\Elements\\TrackBar\\TickWidth", true);
            Read(cb, elementSet, StyleConst.TrackBarTickHeight, "C1Ribbon365\\Elements\\TrackBar\\TickHeight", true);
            // These are the element separator color and width, followed by small arrow-up and
            // arrow-down images.
            Read(cb, elementSet, StyleColor.ItemSeparator, "C1Ribbon365\\Elements\\Miscellaneous\\SeparatorColor");
            Read(cb, elementSet, StyleConst.ItemSeparatorWidth, "C1Ribbon365\\Elements\\Miscellaneous\\SeparatorWidth", true);
            SetGlyph(cb, elementSet, StyleGlyph.SmallArrowUp, "C1Ribbon365\\Elements\\Miscellaneous\\ArrowUpGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.SmallArrowDown, "C1Ribbon365\\Elements\\Miscellaneous\\ArrowDownGlyph");
            // The general element font and its padding flag are set here. The small and large
            // corner values that follow are integers read with true.
            SetFont(cb, elementSet, StyleFont.Text, "C1Ribbon365\\Elements\\Font");
            Read(cb, elementSet, StyleFlag.TextFontPadding, "C1Ribbon365\\Elements\\FontPadding");
            Read(cb, elementSet, StyleConst.SmallElementCorners, "C1Ribbon365\\Elements\\SmallElementCorners", true);
            Read(cb, elementSet, StyleConst.LargeElementCorners, "C1Ribbon365\\Elements\\LargeElementCorners", true);
            // The drop-down background goes through SetColor. Corners here is a StyleFlag, while
            // the content area and scroll bar corners are StyleConst integers.
            SetColor(cb, elementSet, StyleColor.DropDownBackground, "C1Ribbon365\\DropDowns\\Background");
            Read(cb, elementSet, StyleColor.DropDownBorder, "C1Ribbon365\\DropDowns\\BorderColor");
            Read(cb, elementSet, StyleFlag.DropDownCorners, "C1Ribbon365\\DropDowns\\Corners");
            // The menu header has a background brush, text color, font and font-padding flag.
            Setbrush(cb, elementSet, StyleBrush.MenuHeader, "C1Ribbon365\\DropDowns\\MenuHeader\\Background");
            Read(cb, elementSet, StyleColor.MenuHeaderText, "C1Ribbon365\\DropDowns\\MenuHeader\\TextColor");
            SetFont(cb, elementSet, StyleFont.MenuHeader, "C1Ribbon365\\DropDowns\\MenuHeader\\Font");
            Read(cb, elementSet, StyleFlag.MenuHeaderFontPadding, "C1Ribbon365\\DropDowns\\MenuHeader\\FontPadding");
            // Menu items have a default text color, a bold text color and an image recolor, then a
            // disabled text color. The hot and pressed states each have a brush and a text color.
            Read(cb, elementSet, StyleColor.DropDownText, "C1Ribbon365\\DropDowns\\MenuItems\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.MenuBoldText, "C1Ribbon365\\DropDowns\\MenuItems\\Default\\BoldTextColor");
            Read(cb, elementSet, StyleColor.DropDownImageRecolor, "C1Ribbon365\\DropDowns\\MenuItems\\Default\\ImageRecolor");
            Read(cb, elementSet, StyleColor.DropDownDisabledText, "C1Ribbon365\\DropDowns\\MenuItems\\Disabled\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.DropDownHotItem, "C1Ribbon365\\DropDowns\\MenuItems\\Hot\\Background");
            Read(cb, elementSet, StyleColor.DropDownHotText, "C1Ribbon365\\DropDowns\\MenuItems\\Hot\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.DropDownPressedItem, "C1Ribbon365\\DropDowns\\MenuItems\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.DropDownPressedText, "C1Ribbon365\\DropDowns\\MenuItems\\Pressed\\TextColor");
            // The bold menu font and its padding flag are separate from the menu header font.
            SetFont(cb, elementSet, StyleFont.MenuBold, "C1Ribbon365\\DropDowns\\MenuItems\\BoldFont");
            Read(cb, elementSet, StyleFlag.MenuBoldFontPadding, "C1Ribbon365\\DropDowns\\MenuItems\\BoldFontPadding");
            // The menu check box has a background brush, border color, glyph color and its own
            // check mark image.
            Setbrush(cb, elementSet, StyleBrush.MenuCheckBox, "C1Ribbon365\\DropDowns\\MenuCheck\\Background");
            Read(cb, elementSet, StyleColor.MenuCheckBoxBorder, "C1Ribbon365\\DropDowns\\MenuCheck\\BorderColor");
            Read(cb, elementSet, StyleColor.MenuCheckMark, "C1Ribbon365\\DropDowns\\MenuCheck\\GlyphColor");
            SetGlyph(cb, elementSet, StyleGlyph.MenuCheckMark, "C1Ribbon365\\DropDowns\\MenuCheck\\CheckMarkGlyph");
            // The drop-down submenu arrow has one color per state plus an image. These are
            // distinct from the app-menu submenu arrow colors read earlier.
            Read(cb, elementSet, StyleColor.SubmenuArrow, "C1Ribbon365\\DropDowns\\SubmenuArrow\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.DisabledSubmenuArrow, "C1Ribbon365\\DropDowns\\SubmenuArrow\\Disabled\\GlyphColor");
            Read(cb, elementSet, StyleColor.HotSubmenuArrow, "C1Ribbon365\\DropDowns\\SubmenuArrow\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.PressedSubmenuArrow, "C1Ribbon365\\DropDowns\\SubmenuArrow\\Pressed\\GlyphColor");
            SetGlyph(cb, elementSet, StyleGlyph.SubmenuArrow, "C1Ribbon365\\DropDowns\\SubmenuArrow\\Glyph");
            // The ButtonBox folders supply button borders and also the StackScrollArrow and
            // StackScrollHotArrow glyph colors. The stack scroll button height is an integer.
            Read(cb, elementSet, StyleColor.ButtonBoxBorder, "C1Ribbon365\\DropDowns\\ButtonBox\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.StackScrollArrow, "C1Ribbon365\\DropDowns\\ButtonBox\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.ButtonBoxDisabledBorder, "C1Ribbon365\\DropDowns\\ButtonBox\\Disabled\\BorderColor");
            Read(cb, elementSet, StyleColor.ButtonBoxHotBorder, "C1Ribbon365\\DropDowns\\ButtonBox\\Hot\\BorderColor");
            Read(cb, elementSet, StyleColor.StackScrollHotArrow, "C1Ribbon365\\DropDowns\\ButtonBox\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.ButtonBoxPressedBorder, "C1Ribbon365\\DropDowns\\ButtonBox\\HotPressed\\BorderColor");
            Read(cb, elementSet, StyleConst.StackScrollButtonHeight, "C1Ribbon365\\DropDowns\\ButtonBox\\StackScrollHeight", true);
            // The gallery item has a default brush and text color, plus an image recolor.
            Setbrush(cb, elementSet, StyleBrush.GalleryItem, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Default\\Background");
            Read(cb, elementSet, StyleColor.GalleryItemText, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.GalleryItemImageRecolor, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Default\\ImageRecolor");
            Setbrush(cb, elementSet, StyleBrush.GalleryItemHot, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Hot\\Background");
            // GalleryItemToggled reads the Hot background key, the same key as GalleryItemHot on
            // the line above, so toggled and hot gallery items are built from the same settings.
            Setbrush(cb, elementSet, StyleBrush.GalleryItemToggled, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Hot\\Background");
            Read(cb, elementSet, StyleColor.GalleryItemHotText, "C1Ribbon365\\DropDowns\\Gallery\\Item\\Hot\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.GalleryItemPressed, "C1Ribbon365\\DropDowns\\Gallery\\Item\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.GalleryItemPressedText, "C1Ribbon365\\DropDowns\\Gallery\\Item\\HotPressed\\TextColor");
            // These are the gallery gripper color, the drop-down and gripper images, and the
            // expanded height, padding and button width as integers.
            Read(cb, elementSet, StyleColor.GalleryResizeGripper, "C1Ribbon365\\DropDowns\\Gallery\\ResizeGripperColor");
            SetGlyph(cb, elementSet, StyleGlyph.GalleryDropDownArrow, "C1Ribbon365\\DropDowns\\Gallery\\DropDownArrowGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.GalleryBottomGripper, "C1Ribbon365\\DropDowns\\Gallery\\BottomGripperGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.GalleryTopGripper, "C1Ribbon365\\DropDowns\\Gallery\\TopGripperGlyph");
            Read(cb, elementSet, StyleConst.ExpandedGalleryHeight, "C1Ribbon365\\DropDowns\\Gallery\\ExpandedGalleryHeight", true);
            Read(cb, elementSet, StyleConst.ExpandedGalleryPadding, "C1Ribbon365\\DropDowns\\Gallery\\ExpandedGalleryPadding", true);
            Read(cb, elementSet, StyleConst.GalleryButtonWidth, "C1Ribbon365\\DropDowns\\Gallery\\GalleryButtonWidth", true);
            // The calendar header has a brush, text color and arrow glyph colors per state, plus
            // images for moving by month and by year.
            Setbrush(cb, elementSet, StyleBrush.CalendarHeader, "C1Ribbon365\\DropDowns\\Calendar\\Header\\Default\\Background");
            Read(cb, elementSet, StyleColor.CalendarHeaderText, "C1Ribbon365\\DropDowns\\Calendar\\Header\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.CalendarArrowGlyph, "C1Ribbon365\\DropDowns\\Calendar\\Header\\Default\\GlyphColor");
            Read(cb, elementSet, StyleColor.CalendarArrowGlyphHot, "C1Ribbon365\\DropDowns\\Calendar\\Header\\Hot\\GlyphColor");
            Read(cb, elementSet, StyleColor.CalendarArrowGlyphPressed, "C1Ribbon365\\DropDowns\\Calendar\\Header\\HotPressed\\GlyphColor");
            SetGlyph(cb, elementSet, StyleGlyph.PrevMonthArrow, "C1Ribbon365\\DropDowns\\Calendar\\Header\\PrevMonthGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.NextMonthArrow, "C1Ribbon365\\DropDowns\\Calendar\\Header\\NextMonthGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.PrevYearArrow, "C1Ribbon365\\DropDowns\\Calendar\\Header\\PrevYearGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.NextYearArrow, "C1Ribbon365\\DropDowns\\Calendar\\Header\\NextYearGlyph");
            // For calendar days, Hot gives HotDay, HotPressed gives PressedDay and Pressed gives
            // ToggledDay. Default and Inactive give only text colors.
            Read(cb, elementSet, StyleColor.CalendarText, "C1Ribbon365\\DropDowns\\Calendar\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.CalendarTextInactive, "C1Ribbon365\\DropDowns\\Calendar\\Inactive\\TextColor");
            Setbrush(cb, elementSet, StyleBrush.CalendarHotDay, "C1Ribbon365\\DropDowns\\Calendar\\Hot\\Background");
            Setbrush(cb, elementSet, StyleBrush.CalendarPressedDay, "C1Ribbon365\\DropDowns\\Calendar\\HotPressed\\Background");
            Setbrush(cb, elementSet, StyleBrush.CalendarToggledDay, "C1Ribbon365\\DropDowns\\Calendar\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.CalendarHotToggledBorder, "C1Ribbon365\\DropDowns\\Calendar\\HotToggled\\BorderColor");
            // These are today's border color and the image for the calendar drop-down button.
            Read(cb, elementSet, StyleColor.DayTodayBorder, "C1Ribbon365\\DropDowns\\Calendar\\TodayBorderColor");
            SetGlyph(cb, elementSet, StyleGlyph.CalendarDropDown, "C1Ribbon365\\DropDowns\\Calendar\\DropDownGlyph");
            // Palette color swatches use border colors only: default, hot with an inner border,
            // and pressed.
            Read(cb, elementSet, StyleColor.ColorBorder, "C1Ribbon365\\DropDowns\\PaletteColor\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.ColorHotBorder, "C1Ribbon365\\DropDowns\\PaletteColor\\Hot\\BorderColor");
            Read(cb, elementSet, StyleColor.ColorInnerHotBorder, "C1Ribbon365\\DropDowns\\PaletteColor\\Hot\\InnerBorderColor");
            Read(cb, elementSet, StyleColor.ColorPressedBorder, "C1Ribbon365\\DropDowns\\PaletteColor\\Pressed\\BorderColor");
            // The split button hot background goes through SetColor, so only a solid brush setting
            // is used.
            SetColor(cb, elementSet, StyleColor.SplitButtonHotBackground, "C1Ribbon365\\DropDowns\\SplitButton\\Hot\\Background");
            // DropDownItemSeparator is read from the MenuItems folder at this point in the list.
            // It writes a slot no other entry touches, so its position does not matter.
            Read(cb, elementSet, StyleColor.DropDownItemSeparator, "C1Ribbon365\\DropDowns\\MenuItems\\SeparatorColor");
            // Both menu separator left paddings pass false as the bool argument.
            Read(cb, elementSet, StyleConst.MenuSeparatorLeftPadding, "C1Ribbon365\\DropDowns\\Miscellaneous\\ItemSeparatorLeftPadding", false);
            Read(cb, elementSet, StyleConst.LargeMenuSeparatorLeftPadding, "C1Ribbon365\\DropDowns\\Miscellaneous\\LargeItemSeparatorLeftPadding", false);
            // These are the popup resize gripper color and image, the grip panel height, and the
            // font used for font samples.
            Read(cb, elementSet, StyleColor.MenuResizeGripper, "C1Ribbon365\\DropDowns\\Miscellaneous\\ResizeGripperColor");
            SetGlyph(cb, elementSet, StyleGlyph.PopupResizeGripper, "C1Ribbon365\\DropDowns\\Miscellaneous\\ResizeGripperGlyph");
            Read(cb, elementSet, StyleConst.GripPanelHeight, "C1Ribbon365\\DropDowns\\Miscellaneous\\GripPanelHeight", true);
            SetFont(cb, elementSet, StyleFont.FontSample, "C1Ribbon365\\DropDowns\\Miscellaneous\\FontSampleFont");
            // The scroll bar track is a brush. Corners passes false and Margins passes true.
            Setbrush(cb, elementSet, StyleBrush.ScrollBarTrack, "C1Ribbon365\\ScrollBars\\TrackBackground");
            Read(cb, elementSet, StyleConst.ScrollBarCorners, "C1Ribbon365\\ScrollBars\\Corners", false);
            Read(cb, elementSet, StyleConst.ScrollBarMargins, "C1Ribbon365\\ScrollBars\\Margins", true);
            // Scroll bar buttons have a brush, border and arrow color for each of the default, hot
            // and pressed states. The pressed state is read from the HotPressed folder.
            Setbrush(cb, elementSet, StyleBrush.ScrollBarButton, "C1Ribbon365\\ScrollBars\\Buttons\\Default\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarButtonBorder, "C1Ribbon365\\ScrollBars\\Buttons\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.ScrollBarArrow, "C1Ribbon365\\ScrollBars\\Buttons\\Default\\ArrowColor");
            Setbrush(cb, elementSet, StyleBrush.ScrollBarButtonHot, "C1Ribbon365\\ScrollBars\\Buttons\\Hot\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarButtonHotBorder, "C1Ribbon365\\ScrollBars\\Buttons\\Hot\\BorderColor");
            Read(cb, elementSet, StyleColor.ScrollBarArrowHot, "C1Ribbon365\\ScrollBars\\Buttons\\Hot\\ArrowColor");
            Setbrush(cb, elementSet, StyleBrush.ScrollBarButtonPressed, "C1Ribbon365\\ScrollBars\\Buttons\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarButtonPressedBorder, "C1Ribbon365\\ScrollBars\\Buttons\\HotPressed\\BorderColor");
            Read(cb, elementSet, StyleColor.ScrollBarArrowPressed, "C1Ribbon365\\ScrollBars\\Buttons\\HotPressed\\ArrowColor");
            // Four arrow images, one per direction, come from the scroll bar Buttons folder.
            SetGlyph(cb, elementSet, StyleGlyph.ArrowUp, "C1Ribbon365\\ScrollBars\\Buttons\\ArrowUpGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.ArrowDown, "C1Ribbon365\\ScrollBars\\Buttons\\ArrowDownGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.ArrowLeft, "C1Ribbon365\\ScrollBars\\Buttons\\ArrowLeftGlyph");
            SetGlyph(cb, elementSet, StyleGlyph.ArrowRight, "C1Ribbon365\\ScrollBars\\Buttons\\ArrowRightGlyph");
            // The scroll bar thumb has a brush and border color for each of the default, hot and
            // pressed states.
            Setbrush(cb, elementSet, StyleBrush.ScrollBarThumb, "C1Ribbon365\\ScrollBars\\Thumb\\Default\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarThumbBorder, "C1Ribbon365\\ScrollBars\\Thumb\\Default\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.ScrollBarThumbHot, "C1Ribbon365\\ScrollBars\\Thumb\\Hot\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarThumbHotBorder, "C1Ribbon365\\ScrollBars\\Thumb\\Hot\\BorderColor");
            Setbrush(cb, elementSet, StyleBrush.ScrollBarThumbPressed, "C1Ribbon365\\ScrollBars\\Thumb\\HotPressed\\Background");
            Read(cb, elementSet, StyleColor.ScrollBarThumbPressedBorder, "C1Ribbon365\\ScrollBars\\Thumb\\HotPressed\\BorderColor");
            // The status bar has a background brush and border, plus text, arrow and image recolor
            // colors for the default state.
            Setbrush(cb, elementSet, StyleBrush.StatusBar, "C1Ribbon365\\StatusBar\\Default\\Background");
            Read(cb, elementSet, StyleColor.StatusBarBorder, "C1Ribbon365\\StatusBar\\Default\\BorderColor");
            Read(cb, elementSet, StyleColor.StatusBarText, "C1Ribbon365\\StatusBar\\Default\\TextColor");
            Read(cb, elementSet, StyleColor.StatusDropDownArrow, "C1Ribbon365\\StatusBar\\Default\\ArrowColor");
            Read(cb, elementSet, StyleColor.StatusBarImageRecolor, "C1Ribbon365\\StatusBar\\Default\\ImageRecolor");
            // The status bar disabled text and arrow colors are followed by hot and pressed item
            // brushes, each with text and arrow colors.
            Read(cb, elementSet, StyleColor.StatusBarDisabledText, "C1Ribbon365\\StatusBar\\Disabled\\TextColor");
            Read(cb, elementSet, StyleColor.StatusDropDownArrowDisabled, "C1Ribbon365\\StatusBar\\Disabled\\ArrowColor");
            Setbrush(cb, elementSet, StyleBrush.StatusBarHotItem, "C1Ribbon365\\StatusBar\\Hot\\Background");
            Read(cb, elementSet, StyleColor.StatusBarHotText, "C1Ribbon365\\StatusBar\\Hot\\TextColor");
            Read(cb, elementSet, StyleColor.StatusDropDownArrowHot, "C1Ribbon365\\StatusBar\\Hot\\ArrowColor");
            Setbrush(cb, elementSet, StyleBrush.StatusBarPressedItem, "C1Ribbon365\\StatusBar\\Pressed\\Background");
            Read(cb, elementSet, StyleColor.StatusBarPressedText, "C1Ribbon365\\StatusBar\\Pressed\\TextColor");
            Read(cb, elementSet, StyleColor.StatusDropDownArrowPressed, "C1Ribbon365\\StatusBar\\Pressed\\ArrowColor");
            // These are the status bar separator color and the separator, padding, sizing-grip and
            // height metrics, all integers read with true.
            Read(cb, elementSet, StyleColor.StatusBarSeparator, "C1Ribbon365\\StatusBar\\SeparatorColor");
            Read(cb, elementSet, StyleConst.StatusBarAreaSeparatorWidth, "C1Ribbon365\\StatusBar\\AreaSeparatorWidth", true);
            Read(cb, elementSet, StyleConst.StatusBarSeparatorWidth, "C1Ribbon365\\StatusBar\\SeparatorWidth", true);
            Read(cb, elementSet, StyleConst.StatusBarSeparatorHorizontalPadding, "C1Ribbon365\\StatusBar\\SeparatorHorizontalPadding", true);
            Read(cb, elementSet, StyleConst.StatusBarSeparatorVerticalPadding, "C1Ribbon365\\StatusBar\\SeparatorVerticalPadding", true);
            Read(cb, elementSet, StyleConst.SizingGripAreaWidth, "C1Ribbon365\\StatusBar\\SizingGripAreaWidth", true);
            Read(cb, elementSet, StyleConst.StatusBarHeight, "C1Ribbon365\\StatusBar\\StatusBarHeight", true);
            // The tooltip font, background and colors are keyed under the TooltipStyle folder. The
            // background goes through SetColor.
            SetFont(cb, elementSet, StyleFont.Tooltip, "C1Ribbon365\\Tooltips\\TooltipStyle\\Font");
            SetColor(cb, elementSet, StyleColor.TooltipBackground, "C1Ribbon365\\Tooltips\\TooltipStyle\\Background");
            Read(cb, elementSet, StyleColor.TooltipText, "C1Ribbon365\\Tooltips\\TooltipStyle\\ForeColor");
            Read(cb, elementSet, StyleColor.TooltipBorder, "C1Ribbon365\\Tooltips\\TooltipStyle\\BorderColor");
            // TooltipGradient is written without a HasValue check, so this slot is set on every
            // call. The enum is cast to int because ConstSet holds integers, as the GetInt writes
            // elsewhere show.
            elementSet.ConstSet[StyleConst.TooltipGradient] = (int)cb.GetEnum("C1Ribbon365\\Tooltips\\BackgroundGradient", ToolTipGradient.None);
            // The four tooltip flags, for shadow, border, rounded corners and fading, each come
            // from their own key.
            Read(cb, elementSet, StyleFlag.TooltipShadow, "C1Ribbon365\\Tooltips\\Shadow");
            Read(cb, elementSet, StyleFlag.TooltipBorder, "C1Ribbon365\\Tooltips\\Border");
            Read(cb, elementSet, StyleFlag.TooltipRoundedCorners, "C1Ribbon365\\Tooltips\\RoundedCorners");
            Read(cb, elementSet, StyleFlag.TooltipUseFading, "C1Ribbon365\\Tooltips\\UseFading");
        }
        finally
        {
            // EndUpdate runs after the last setter or after any exception, and closes the
            // BeginUpdate opened above.
            elementSet.EndUpdate();
        }
    }

    /// <summary>
    /// Sets a font entry only when the key is present. A missing key leaves the existing font entry
    /// as it was.
    /// </summary>
    private static void SetFont(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleFont styleFont, string key)
    {
        if (cb.HasValue(key))
        {
            // Only the SpecificFont property of the existing FontSet entry is assigned.
            elementSet.FontSet[styleFont].SpecificFont = cb.GetFont(key);
        }
    }

    /// <summary>
    /// The StyleColor overload of Read copies GetColor's result straight into ColorSet when the key
    /// exists, with no brush parsing and no opacity change.
    /// </summary>
    private static void Read(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleColor colorID, string key)
    {
        if (cb.HasValue(key))
        {
            elementSet.ColorSet[colorID] = cb.GetColor(key);
        }
    }

    /// <summary>
    /// Reads the key as brush settings and keeps only a solid brush's color. This is used for
    /// background keys that store brush data even though the target slot holds a single color.
    /// </summary>
    private static void SetColor(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleColor colorID, string key)
    {
        if (cb.HasValue(key))
        {
            // The as-cast turns any result that is not a ThemeSolidBrush2, including null, into
            // null. The key is then ignored and the slot keeps its earlier value.
            var bs = GradientBrushCache.ReadSettings(cb, key) as ThemeSolidBrush2;
            if (bs != null)
            {
                // The color is passed through MakeOpaque before it is stored in ColorSet.
                elementSet.ColorSet[colorID] = DisplayHelpers.MakeOpaque(bs.Color);
            }
        }
    }

    /// <summary>
    /// Chooses between two keys. The primary key wins whenever HasValue reports it present. For
    /// example, with InactiveBackground absent and Background present, the brush comes from
    /// Background. With neither present, nothing is written.
    /// </summary>
    private static void Setbrush(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleBrush brushID, string key, string altKey)
    {
        if (cb.HasValue(key))
        {
            Setbrush(cb, elementSet, brushID, key);
            // The return makes sure the alternate key is never applied on top of the primary one.
            // It also means that if the primary key yields no brush, the alternate key is not
            // tried.
            return;
        }

        // The alternate key is handed to the single-key overload, which does its own HasValue
        // check.
        Setbrush(cb, elementSet, brushID, altKey);
    }

    /// <summary>
    /// Reads brush settings for the key and installs the result as a custom brush for the given id.
    /// A missing key or a null brush leaves the slot unchanged.
    /// </summary>
    private static void Setbrush(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleBrush brushID, string key)
    {
        if (cb.HasValue(key))
        {
            // GradientBrushCache.ReadSettings builds the brush from the key's settings. A null
            // result skips the write below.
            ThemeBrush brush = GradientBrushCache.ReadSettings(cb, key);
            if (brush != null)
            {
                // SetCustomBrush stores the brush under brushID. The two-key overload and every
                // brush entry in ApplyStyles end up here.
                elementSet.BrushSet.SetCustomBrush(brushID, brush);
            }
        }
    }

    /// <summary>
    /// The StyleConst overload stores GetInt's result in ConstSet when the key exists. Each call
    /// site in ApplyStyles supplies the bool argument.
    /// </summary>
    private static void Read(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleConst constID, string key, bool checkNegative)
    {
        if (cb.HasValue(key))
        {
            if (checkNegative)
            {
                elementSet.ConstSet[constID] = cb.GetInt(key);
            }else
            {
                elementSet.ConstSet[constID] = cb.GetInt(key);
            }
        }
    }

    /// <summary>
    /// The StyleFlag overload stores GetBool's result in FlagSet when the key exists. It has no
    /// bool parameter, which keeps its signature apart from the StyleConst overload.
    /// </summary>
    private static void Read(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleFlag flagID, string key)
    {
        if (cb.HasValue(key))
        {
            elementSet.FlagSet[flagID] = cb.GetBool(key);
        }
    }

    /// <summary>
    /// Reads an image for the key and passes it to GlyphSet.Update under glyphID, with false as the
    /// third argument. An absent key leaves the glyph unchanged.
    /// </summary>
    private static void SetGlyph(ThemeAccessor cb, RibbonThemeStyle elementSet, StyleGlyph glyphID, string key)
    {
        if (cb.HasValue(key))
        {
            elementSet.GlyphSet.Update(glyphID, cb.GetImage(key), false);
        }
    }
}
