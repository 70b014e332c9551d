/*
 * Supplies the English text shown by the ribbon controls, such as editor titles, messages,
 * window-button captions and color and palette names, through static properties grouped in nested
 * static classes. Table-backed classes build a dotted key such as "Colors.Aqua", take the English
 * default from a Hashtable filled by their static constructor, and call
 * StringsManager.GetCustomString with typeof(Strings) and the current UI culture. MiscStrings and
 * Palettes instead pass StringsManager.GetString their own accessor's MethodBase and an inline
 * default. Results are not cached, so each read goes back to StringsManager. Several values are
 * {0}-style templates whose placeholders a translation must keep.
 */
using System.Resources;
using C1.Win.Localization;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// Outer holder for the nested string classes; typeof(Strings) is the type every table-backed
	/// GetString helper passes to StringsManager.GetCustomString, so the dotted keys are looked up
	/// against this outer class rather than the nested one that builds them.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Process-wide slot for a ResourceManager; being static, one assignment is seen by every
		/// thread and every nested class, and it stays null until something assigns it.
		/// </summary>
		private static System.Resources.ResourceManager global_resource_manager;
        /// <summary>
        /// Plain get/set over global_resource_manager with no checks; assigning null is accepted
        /// and simply clears the slot.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get { return Strings.global_resource_manager; }
            set { Strings.global_resource_manager = value; }
        }

        /// <summary>
        /// Read anew on every call rather than stored, so the value follows
        /// CultureInfo.CurrentUICulture of the calling thread; two threads with different UI
        /// cultures can get different translations from the same property at the same time.
        /// </summary>
        public static System.Globalization.CultureInfo UICulture
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentUICulture;
            }
        }

        /// <summary>
        /// Captions for calendar navigation and the today label. Keys sent to StringsManager take
        /// the form "Calendar.NextMonth"; the part after the dot must match both a _table key and
        /// the string the property hands to GetString.
        /// </summary>
        public static class Calendar
        {
            /// <summary>
            /// A static constructor runs once, before the first access to any static member of
            /// Calendar, so _table is filled by the time a property calls GetString. Hashtable.Add
            /// throws on a repeated key, and an exception here would surface as a
            /// TypeInitializationException on every later use of Calendar.
            /// </summary>
            static Calendar()
            {
                _table = new Hashtable();
                _table.Add("NextMonth", "Next Month");
                _table.Add("NextYear", "Next Year");
                _table.Add("PreviousMonth", "Previous Month");
                _table.Add("PreviousYear", "Previous Year");
                // The {0} slot receives the text that follows the label when the template is
                // formatted; formatting with "Monday" would give "Today: Monday". A translation
                // has to keep {0} or the inserted value is dropped.
                _table.Add("Today", "Today: {0}");
            }
            /// <summary>
            /// Maps a short key such as "NextYear" to its English default; written only by the
            /// static constructor and only read afterwards.
            /// </summary>
            static Hashtable _table;
            /// <summary>
            /// The Hashtable indexer returns null for an absent key, so a property whose key has no
            /// table entry would pass null as the default and leave the outcome wholly to
            /// StringsManager.
            /// </summary>
            private static string GetString(string key)
            {
                // Example: GetString("PreviousYear") calls GetCustomString(typeof(Strings),
                // "Calendar.PreviousYear", "Previous Year", UICulture).
                return StringsManager.GetCustomString(typeof(Strings), "Calendar." + key, (string)_table[key], Strings.UICulture);
            }
            /// <summary>
            /// EndUserLocalizeOptions marks every table-backed property in the nested classes; here
            /// it has no arguments, while the five ColorPickerStrings templates supply StringsType,
            /// Key and Description, and the MiscStrings and Palettes properties carry no such
            /// attribute.
            /// </summary>
            [EndUserLocalizeOptions]
            public static string NextMonth
                {
                get
                {
                    return GetString("NextMonth");
                }
                }
            [EndUserLocalizeOptions]
            public static string NextYear
                {
                get
                {
                    return GetString("NextYear");
                }
                }
            [EndUserLocalizeOptions]
            public static string PreviousMonth
                {
                get
                {
                    return GetString("PreviousMonth");
                }
                }
            [EndUserLocalizeOptions]
            public static string PreviousYear
                {
                get
                {
                    return GetString("PreviousYear");
                }
                }
            [EndUserLocalizeOptions]
            public static string Today
                {
                get
                {
                    return GetString("Today");
                }
                }
        }
        /// <summary>
        /// Design-time editor titles, item-type display names and message texts. No key string
        /// appears: each getter passes System.Reflection.MethodBase.GetCurrentMethod() together
        /// with an English default written inline, so there is no table to keep in step.
        /// </summary>
        public static class MiscStrings
        {
            /// <summary>
            /// GetCurrentMethod called inside a getter returns that get accessor itself (here
            /// get_BackstageViewLeftCE declared on Strings.MiscStrings), so what StringsManager
            /// receives depends on the property name and its enclosing class; renaming a property
            /// or moving it to another nested class changes the lookup input even though the
            /// default text stays the same.
            /// </summary>
            public static string BackstageViewLeftCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "BackstageView LeftPaneItems Collection Editor");
                }
            }
            public static string BackstageViewLeftBottomCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "BackstageView LeftBottomPaneItems Collection Editor");
                }
            }
            /// <summary>
            /// The three application-menu titles differ only in the pane name; since the accessor
            /// rather than the text is what identifies each one, every title needs its own
            /// property.
            /// </summary>
            public static string AppMenuBottomCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu BottomPaneItems Collection Editor");
                }
            }
            public static string AppMenuLeftCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu LeftPaneItems Collection Editor");
                }
            }
            public static string AppMenuRightCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu RightPaneItems Collection Editor");
                }
            }
            public static string ComboBoxItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonComboBox Items Collection Editor");
                }
            }
            public static string ComboBoxMenuCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonComboBox Menu Items Collection Editor");
                }
            }
            public static string ConfigToolBarItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonConfigToolBar Items Collection Editor");
                }
            }
            public static string FontComboBoxMenuCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonFontComboBox Menu Items Collection Editor");
                }
            }
            public static string GalleryItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGallery Items Collection Editor");
                }
            }
            public static string GalleryMenuCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGallery Menu Items Collection Editor");
                }
            }
            public static string GroupItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGroup Items Collection Editor");
                }
            }
            public static string ListItemItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonListItem Items Collection Editor");
                }
            }
            public static string MenuItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonMenu Items Collection Editor");
                }
            }
            public static string SplitButtonItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonSplitButton Items Collection Editor");
                }
            }
            public static string ToggleGroupItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonToggleGroup Items Collection Editor");
                }
            }
            public static string ToolBarItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonToolBar Items Collection Editor");
                }
            }
            public static string TopToolBarItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonTopToolBar Items Collection Editor");
                }
            }
            public static string BottomToolBarItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonBottomToolBar Items Collection Editor");
                }
            }
            /// <summary>
            /// Three-slot template: {0} the rejected value, {1} the property it was offered to, {2}
            /// the bound. Formatting with "-1", "Width" and 0 yields "'-1' is not valid for
            /// 'Width'. It must be greater than or equal to 0."
            /// </summary>
            public static string MustBeGreaterOrEqual
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be greater than or equal to {2}.");
                }
            }
            /// <summary>
            /// Same placeholder order as MustBeGreaterOrEqual with the comparison reversed, so both
            /// can be formatted with identical argument lists.
            /// </summary>
            public static string MustBeLessOrEqual
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be less than or equal to {2}.");
                }
            }
            public static string PaDefault
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "(default)");
                }
            }
            /// <summary>
            /// Dashes, word and parentheses form one literal; a translation replaces the whole
            /// string, decoration included.
            /// </summary>
            public static string Separator
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "--- (separator) ---");
                }
            }
            public static string Button
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Button");
                }
            }
            /// <summary>
            /// The two status-bar editor titles follow the same control, pane and "Collection
            /// Editor" pattern as the ribbon titles above them.
            /// </summary>
            public static string SbLeftPaneItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "C1StatusBar LeftPaneItems Collection Editor");
                }
            }
            public static string SbRightPaneItemsCE
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "C1StatusBar RightPaneItems Collection Editor");
                }
            }
            /// <summary>
            /// One slot inside single quotes; formatting with "Item3" gives "Cannot find
            /// RibbonGalleryItem 'Item3'." RibbonItemNotFound below has the same shape.
            /// </summary>
            public static string GalleryItemNotFound
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot find RibbonGalleryItem '{0}'.");
                }
            }
            public static string RibbonItemNotFound
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot find RibbonItem '{0}'.");
                }
            }
            public static string CheckBox
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Check Box");
                }
            }
            public static string RadioButton
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Radio Button");
                }
            }
            public static string ComboBox
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Combo Box");
                }
            }
            public static string DatePicker
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Date Picker");
                }
            }
            public static string Gallery
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Gallery");
                }
            }
            /// <summary>
            /// The property is named GalleryFilterAll while its default is just "All"; the accessor
            /// name, not the text, is what tells this entry apart.
            /// </summary>
            public static string GalleryFilterAll
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "All");
                }
            }
            public static string GalleryItem
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Gallery Item");
                }
            }
            public static string Group
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Group");
                }
            }
            /// <summary>
            /// The three "does not derive" messages have no placeholder; the required base type
            /// name is fixed inside the quotes.
            /// </summary>
            public static string GroupNotDeriveFromRibbonGroup
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Group does not derive from 'RibbonGroup'.");
                }
            }
            public static string ButtonNotDeriveFromRibbonButton
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Ribbon button does not derive from 'RibbonButton'.");
                }
            }
            public static string Label
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Label");
                }
            }
            public static string Menu
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Menu");
                }
            }
            public static string NumericBox
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Numeric Box");
                }
            }
            public static string SplitButton
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Split Button");
                }
            }
            public static string Tab
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab");
                }
            }
            public static string TabNotDeriveFromRibbonTab
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab does not derive from 'RibbonTab'.");
                }
            }
            public static string TabGroup
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab Group");
                }
            }
            public static string TextBox
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Text Box");
                }
            }
            /// <summary>
            /// The already-assigned messages for ApplicationMenu, ConfigToolBar, TopToolBar,
            /// BottomToolBar and QAT are separate properties with fixed text and no placeholder.
            /// </summary>
            public static string ApplicationMenuAlreadyAssigned
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The ApplicationMenu has already been assigned.");
                }
            }
            public static string ConfigToolBarAlreadyAssigned
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The ConfigToolBar has already been assigned.");
                }
            }
            public static string TopToolBarAlreadyAssigned
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The TopToolBar has already been assigned.");
                }
            }
            public static string BottomToolBarAlreadyAssigned
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The BottomToolBar has already been assigned.");
                }
            }
            public static string QatAlreadyAssigned
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The QAT has already been assigned.");
                }
            }
            /// <summary>
            /// {0} receives the property name; formatting with "Width" gives "The value assigned to
            /// the Width property must be positive."
            /// </summary>
            public static string ValueMustBePositive
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value assigned to the {0} property must be positive.");
                }
            }
            /// <summary>
            /// Unlike the bound messages above, this one names RibbonComboBox.SelectedIndex
            /// literally and takes no argument.
            /// </summary>
            public static string IndexOutOfRange
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value of the RibbonComboBox.SelectedIndex property is out of range.");
                }
            }
            /// <summary>
            /// {0} sits before the closing period; formatting with "Ctrl+Alt" gives "These keys
            /// cannot be used as a shortcut: Ctrl+Alt."
            /// </summary>
            public static string KeysNotShortcut
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "These keys cannot be used as a shortcut: {0}.");
                }
            }
            public static string CollectionCantContainType
            {
                get
                {
                    // The \n escape puts the type name on its own line: formatting with
                    // "System.String" gives the first sentence, a line break, then
                    // "System.String."
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "This collection can't contain items of the type:\n{0}.");
                }
            }
            public static string TimePicker
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Time Picker");
                }
            }
            public static string ToggleButton
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Toggle Button");
                }
            }
            public static string UnknownItemType
            {
                get
                {
                    // Formatting with "button" yields "Unknown Ribbon item type: 'button'
                    // (case-sensitive...)"; the parenthesised note is part of the default text,
                    // not a placeholder.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Unknown Ribbon item type: '{0}' (case-sensitive...)");
                }
            }
        }
        /// <summary>
        /// Quick Access Toolbar and ribbon-menu captions looked up under
        /// "RibbonCustomization.&lt;name&gt;". The ampersands follow the Windows Forms mnemonic
        /// convention: the character after &amp; is underlined and serves as the access key, so
        /// "&amp;Add to Quick Access Toolbar" shows "Add to Quick Access Toolbar" with A as the
        /// key.
        /// </summary>
        public static class RibbonCustomization
        {
            /// <summary>
            /// Nine entries, one for each property below; the static constructor fills them before
            /// any property reads the table.
            /// </summary>
            static RibbonCustomization()
            {
                _table = new Hashtable();
                _table.Add("AddToQat", "&Add to Quick Access Toolbar");
                // CustomizeQat and MoreControls have no ampersand, so they define no access key.
                _table.Add("CustomizeQat", "Customize Quick Access Toolbar");
                // The mnemonic can sit mid-word: in "Mi&nimize the Ribbon" the access key is n,
                // not M.
                _table.Add("MinimizeRibbon", "Mi&nimize the Ribbon");
                _table.Add("MoreControls", "More Controls");
                _table.Add("RemoveFromQat", "&Remove from Quick Access Toolbar");
                _table.Add("ShowAboveRibbon", "&Show Above the Ribbon");
                _table.Add("ShowBelowRibbon", "&Show Below the Ribbon");
                _table.Add("ShowQatAboveRibbon", "&Show Quick Access Toolbar Above the Ribbon");
                _table.Add("ShowQatBelowRibbon", "&Show Quick Access Toolbar Below the Ribbon");
            }
            static Hashtable _table;
            /// <summary>
            /// Same shape as Calendar.GetString with another prefix; GetString("MoreControls") asks
            /// for "RibbonCustomization.MoreControls" with "More Controls" as the fallback.
            /// </summary>
            private static string GetString(string key)
            {
                return StringsManager.GetCustomString(typeof(Strings), "RibbonCustomization." + key, (string)_table[key], Strings.UICulture);
            }
            /// <summary>
            /// Each one-line property passes a key identical to its own name, which keeps the
            /// prefixed lookup key aligned with the property.
            /// </summary>
            [EndUserLocalizeOptions]
            public static string AddToQat { get { return GetString("AddToQat"); } }
            [EndUserLocalizeOptions]
            public static string CustomizeQat { get { return GetString("CustomizeQat"); } }
            [EndUserLocalizeOptions]
            public static string MinimizeRibbon { get { return GetString("MinimizeRibbon"); } }
            [EndUserLocalizeOptions]
            public static string MoreControls { get { return GetString("MoreControls"); } }
            [EndUserLocalizeOptions]
            public static string RemoveFromQat { get { return GetString("RemoveFromQat"); } }
            [EndUserLocalizeOptions]
            public static string ShowAboveRibbon { get { return GetString("ShowAboveRibbon"); } }
            [EndUserLocalizeOptions]
            public static string ShowBelowRibbon { get { return GetString("ShowBelowRibbon"); } }
            [EndUserLocalizeOptions]
            public static string ShowQatAboveRibbon { get { return GetString("ShowQatAboveRibbon"); } }
            [EndUserLocalizeOptions]
            public static string ShowQatBelowRibbon { get { return GetString("ShowQatBelowRibbon"); } }
        }

        /// <summary>
        /// Captions for window control buttons, looked up under "WindowButtons.&lt;name&gt;". Pairs
        /// such as Close and CloseWindow or Minimize and MinimizeWindow are distinct keys with
        /// distinct defaults, so each can be translated on its own.
        /// </summary>
        public static class WindowButtons
        {
            /// <summary>
            /// For single-word entries like "Close" or "Help" key and default coincide; the table
            /// still has to hold them because the fallback text comes only from here.
            /// </summary>
            static WindowButtons()
            {
                _table = new Hashtable();
                _table.Add("Close", "Close");
                _table.Add("CloseWindow", "Close Window");
                _table.Add("Help", "Help");
                _table.Add("Maximize", "Maximize");
                _table.Add("Minimize", "Minimize");
                _table.Add("MinimizeWindow", "Minimize Window");
                // RestoreDown, RestoreUp and RestoreWindow are three separate entries; none is
                // derived from another.
                _table.Add("RestoreDown", "Restore Down");
                _table.Add("RestoreUp", "Restore Up");
                _table.Add("RestoreWindow", "Restore Window");
            }
            static Hashtable _table;
            private static string GetString(string key)
            {
                // GetString("RestoreDown") resolves to GetCustomString(typeof(Strings),
                // "WindowButtons.RestoreDown", "Restore Down", UICulture).
                return StringsManager.GetCustomString(typeof(Strings), "WindowButtons." + key, (string)_table[key], Strings.UICulture);
            }
            [EndUserLocalizeOptions]
            public static string Close { get { return GetString("Close"); } }
            [EndUserLocalizeOptions]
            public static string CloseWindow { get { return GetString("CloseWindow"); } }
            [EndUserLocalizeOptions]
            public static string Help { get { return GetString("Help"); } }
            [EndUserLocalizeOptions]
            public static string Maximize { get { return GetString("Maximize"); } }
            [EndUserLocalizeOptions]
            public static string Minimize { get { return GetString("Minimize"); } }
            [EndUserLocalizeOptions]
            public static string MinimizeWindow { get { return GetString("MinimizeWindow"); } }
            [EndUserLocalizeOptions]
            public static string RestoreDown { get { return GetString("RestoreDown"); } }
            [EndUserLocalizeOptions]
            public static string RestoreUp { get { return GetString("RestoreUp"); } }
            [EndUserLocalizeOptions]
            public static string RestoreWindow { get { return GetString("RestoreWindow"); } }
        }

        /// <summary>
        /// Labels and phrase templates for a color picker, looked up under
        /// "ColorPickerStrings.&lt;name&gt;". Plain labels such as StandardColors stand alone; the
        /// five templates build phrases whose parts match other tables, e.g. "Olive Green, Accent
        /// 3" joins the defaults of Colors.OliveGreen and OfficeColorDescriptions.Accent3.
        /// </summary>
        public static class ColorPickerStrings
        {
            static ColorPickerStrings()
            {
                _table = new Hashtable();
                _table.Add("Automatic", "Automatic");
                // Automatic and AutomaticWithHotkey differ only by the & marker;
                // MoreColorsWithHotkey also adds a trailing ellipsis compared with MoreColors.
                _table.Add("AutomaticWithHotkey", "&Automatic");
                // {0} is a color name and {1} its description: formatting with "Olive Green" and
                // "Accent 3" gives "Olive Green, Accent 3".
                _table.Add("ColorWithDescription", "{0}, {1}");
                // The % after {1} is literal text: formatting with "Green" and 25 gives "Green,
                // Darker 25%". The number is inserted as given, so the template itself sets no
                // percentage.
                _table.Add("DarkerColor", "{0}, Darker {1}%");
                // Three slots: formatting with "Teal", "Background 2" and 50 gives "Teal,
                // Background 2, Darker 50%"; a translation may reorder the slots but must keep
                // {0}, {1} and {2}.
                _table.Add("DarkerColorWithDescription", "{0}, {1}, Darker {2}%");
                // The lighter templates match the darker ones except for the adjective:
                // "Blue-Gray" and 80 give "Blue-Gray, Lighter 80%".
                _table.Add("LighterColor", "{0}, Lighter {1}%");
                _table.Add("LighterColorWithDescription", "{0}, {1}, Lighter {2}%");
                _table.Add("MoreColors", "More Colors");
                _table.Add("MoreColorsWithHotkey", "&More Colors...");
                _table.Add("StandardColors", "Standard Colors");
                _table.Add("ThemeColors", "Theme Colors");
            }

            static Hashtable _table;
            private static string GetString(string key)
            {
                // Example: GetString("DarkerColor") asks for "ColorPickerStrings.DarkerColor" with
                // "{0}, Darker {1}%" as the fallback.
                return StringsManager.GetCustomString(typeof(Strings), "ColorPickerStrings." + key, (string)_table[key], Strings.UICulture);
            }
            [EndUserLocalizeOptions]
            public static string Automatic { get { return GetString("Automatic"); } }
            [EndUserLocalizeOptions]
            public static string AutomaticWithHotkey { get { return GetString("AutomaticWithHotkey"); } }
            /// <summary>
            /// Here the attribute gives StringsType = typeof(Strings), a Key equal to the table key
            /// without the "ColorPickerStrings." prefix, and a Description with a sample of the
            /// finished phrase; only the five template properties carry these arguments.
            /// </summary>
            [EndUserLocalizeOptions(StringsType = typeof(Strings),
                Key= "ColorWithDescription",
                Description = "template for phrases such as \"Olive Green, Accent 3\"")]
            public static string ColorWithDescription { get { return GetString("ColorWithDescription"); } }
            [EndUserLocalizeOptions(StringsType = typeof(Strings),
                Key="DarkerColor",
                Description = "template for phrases such as \"Green, Darker 25%\"")]
            public static string DarkerColor { get { return GetString("DarkerColor"); } }
            [EndUserLocalizeOptions(StringsType = typeof(Strings),
                Key = "DarkerColorWithDescription",
                Description = "template for phrases such as \"Teal, Background 2, Darker 50%\"")]
            public static string DarkerColorWithDescription { get { return GetString("DarkerColorWithDescription"); } }
            [EndUserLocalizeOptions(StringsType = typeof(Strings),
                Key = "LighterColor",
                Description = "template for phrases such as \"Blue-Gray, Lighter 80%\"")]
            public static string LighterColor { get { return GetString("LighterColor"); } }
            /// <summary>
            /// The sample "Periwinkle, Accent 5, Lighter 60%" is this template filled with the
            /// Colors.Periwinkle and OfficeColorDescriptions.Accent5 defaults and 60.
            /// </summary>
            [EndUserLocalizeOptions(StringsType = typeof(Strings),
                Key = "LighterColorWithDescription",
                Description = "template for phrases such as \"Periwinkle, Accent 5, Lighter 60%\"")]
            public static string LighterColorWithDescription { get { return GetString("LighterColorWithDescription"); } }
            [EndUserLocalizeOptions]
            public static string MoreColors { get { return GetString("MoreColors"); } }
            [EndUserLocalizeOptions]
            public static string MoreColorsWithHotkey { get { return GetString("MoreColorsWithHotkey"); } }
            [EndUserLocalizeOptions]
            public static string StandardColors { get { return GetString("StandardColors"); } }
            [EndUserLocalizeOptions]
            public static string ThemeColors { get { return GetString("ThemeColors"); } }
        }

        /// <summary>
        /// Display names of palette colors, looked up under "Colors.&lt;name&gt;"; forty table
        /// entries, each matched by one property of the same name.
        /// </summary>
        public static class Colors
        {

            /// <summary>
            /// Keys are identifiers without spaces or punctuation while defaults are display text:
            /// "BlueGray" maps to "Blue-Gray" and "Gray25" to "Gray-25%". The % in these defaults
            /// is plain text, not a format placeholder.
            /// </summary>
            static Colors()
            {
                _table = new Hashtable();
                _table.Add("Aqua", "Aqua");
                _table.Add("Black", "Black");
                _table.Add("Blue", "Blue");
                _table.Add("BlueGray", "Blue-Gray");
                _table.Add("BrightGreen", "Bright Green");
                _table.Add("Brown", "Brown");
                _table.Add("DarkBlue", "Dark Blue");
                _table.Add("DarkGreen", "Dark Green");
                _table.Add("DarkPurple", "Dark Purple");
                _table.Add("DarkRed", "Dark Red");
                _table.Add("DarkTeal", "Dark Teal");
                _table.Add("DarkYellow", "Dark Yellow");
                _table.Add("Gold", "Gold");
                _table.Add("Gray25", "Gray-25%");
                _table.Add("Gray50", "Gray-50%");
                _table.Add("Gray80", "Gray-80%");
                _table.Add("Green", "Green");
                _table.Add("IceBlue", "Ice Blue");
                _table.Add("Indigo", "Indigo");
                _table.Add("Lavender", "Lavender");
                _table.Add("LightBlue", "Light Blue");
                _table.Add("LightGreen", "Light Green");
                _table.Add("LightTurquoise", "Light Turquoise");
                _table.Add("LightYellow", "Light Yellow");
                _table.Add("Lime", "Lime");
                _table.Add("OliveGreen", "Olive Green");
                _table.Add("Orange", "Orange");
                _table.Add("Periwinkle", "Periwinkle");
                _table.Add("Pink", "Pink");
                _table.Add("Plum", "Plum");
                _table.Add("Purple", "Purple");
                _table.Add("Red", "Red");
                _table.Add("Rose", "Rose");
                _table.Add("SkyBlue", "Sky Blue");
                _table.Add("Tan", "Tan");
                _table.Add("Teal", "Teal");
                _table.Add("Turquoise", "Turquoise");
                _table.Add("Violet", "Violet");
                _table.Add("White", "White");
                _table.Add("Yellow", "Yellow");
            }
            static Hashtable _table;
            private static string GetString(string key)
            {
                // GetString("LightTurquoise") requests "Colors.LightTurquoise" with "Light
                // Turquoise" as the fallback.
                return StringsManager.GetCustomString(typeof(Strings), "Colors." + key, (string)_table[key], Strings.UICulture);
            }
            [EndUserLocalizeOptions]
            public static string Aqua { get { return GetString("Aqua"); } }
            [EndUserLocalizeOptions]
            public static string Black { get { return GetString("Black"); } }
            [EndUserLocalizeOptions]
            public static string Blue { get { return GetString("Blue"); } }
            [EndUserLocalizeOptions]
            public static string BlueGray { get { return GetString("BlueGray"); } }
            [EndUserLocalizeOptions]
            public static string BrightGreen { get { return GetString("BrightGreen"); } }
            [EndUserLocalizeOptions]
            public static string Brown { get { return GetString("Brown"); } }
            [EndUserLocalizeOptions]
            public static string DarkBlue { get { return GetString("DarkBlue"); } }
            [EndUserLocalizeOptions]
            public static string DarkGreen { get { return GetString("DarkGreen"); } }
            [EndUserLocalizeOptions]
            public static string DarkPurple { get { return GetString("DarkPurple"); } }
            [EndUserLocalizeOptions]
            public static string DarkRed { get { return GetString("DarkRed"); } }
            [EndUserLocalizeOptions]
            public static string DarkTeal { get { return GetString("DarkTeal"); } }
            [EndUserLocalizeOptions]
            public static string DarkYellow { get { return GetString("DarkYellow"); } }
            [EndUserLocalizeOptions]
            public static string Gold { get { return GetString("Gold"); } }
            /// <summary>
            /// Gray25, Gray50 and Gray80 each read their own entry; the number is part of the key,
            /// not a parameter.
            /// </summary>
            [EndUserLocalizeOptions]
            public static string Gray25 { get { return GetString("Gray25"); } }
            [EndUserLocalizeOptions]
            public static string Gray50 { get { return GetString("Gray50"); } }
            [EndUserLocalizeOptions]
            public static string Gray80 { get { return GetString("Gray80"); } }
            [EndUserLocalizeOptions]
            public static string Green { get { return GetString("Green"); } }
            [EndUserLocalizeOptions]
            public static string IceBlue { get { return GetString("IceBlue"); } }
            [EndUserLocalizeOptions]
            public static string Indigo { get { return GetString("Indigo"); } }
            [EndUserLocalizeOptions]
            public static string Lavender { get { return GetString("Lavender"); } }
            [EndUserLocalizeOptions]
            public static string LightBlue { get { return GetString("LightBlue"); } }
            [EndUserLocalizeOptions]
            public static string LightGreen { get { return GetString("LightGreen"); } }
            [EndUserLocalizeOptions]
            public static string LightTurquoise { get { return GetString("LightTurquoise"); } }
            [EndUserLocalizeOptions]
            public static string LightYellow { get { return GetString("LightYellow"); } }
            [EndUserLocalizeOptions]
            public static string Lime { get { return GetString("Lime"); } }
            [EndUserLocalizeOptions]
            public static string OliveGreen { get { return GetString("OliveGreen"); } }
            [EndUserLocalizeOptions]
            public static string Orange { get { return GetString("Orange"); } }
            [EndUserLocalizeOptions]
            public static string Periwinkle { get { return GetString("Periwinkle"); } }
            [EndUserLocalizeOptions]
            public static string Pink { get { return GetString("Pink"); } }
            [EndUserLocalizeOptions]
            public static string Plum { get { return GetString("Plum"); } }
            [EndUserLocalizeOptions]
            public static string Purple { get { return GetString("Purple"); } }
            [EndUserLocalizeOptions]
            public static string Red { get { return GetString("Red"); } }
            [EndUserLocalizeOptions]
            public static string Rose { get { return GetString("Rose"); } }
            [EndUserLocalizeOptions]
            public static string SkyBlue { get { return GetString("SkyBlue"); } }
            [EndUserLocalizeOptions]
            public static string Tan { get { return GetString("Tan"); } }
            [EndUserLocalizeOptions]
            public static string Teal { get { return GetString("Teal"); } }
            [EndUserLocalizeOptions]
            public static string Turquoise { get { return GetString("Turquoise"); } }
            [EndUserLocalizeOptions]
            public static string Violet { get { return GetString("Violet"); } }
            [EndUserLocalizeOptions]
            public static string White { get { return GetString("White"); } }
            [EndUserLocalizeOptions]
            public static string Yellow { get { return GetString("Yellow"); } }
        }

        /// <summary>
        /// Palette names. As in MiscStrings there is no table and no key string: each getter passes
        /// its own MethodBase and an inline default equal to the property name, calling
        /// StringsManager through its fully qualified C1.Win.Localization name.
        /// </summary>
        public static class Palettes
        {
            /// <summary>
            /// Renaming a property here changes the accessor passed to the lookup but not the
            /// literal default, so the two must be edited together to keep the fallback matching
            /// the name.
            /// </summary>
            public static string Office { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Office"); } }
            public static string GrayScale { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "GrayScale"); } }
            public static string Apex { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Apex"); } }
            public static string Aspect { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Aspect"); } }
            public static string Civic { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Civic"); } }
            public static string Concourse { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Concourse"); } }
            public static string Equity { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Equity"); } }
            public static string Flow { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Flow"); } }
            public static string Foundry { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Foundry"); } }
            public static string Median { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Median"); } }
            public static string Metro { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Metro"); } }
            public static string Module { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Module"); } }
            public static string Opulent { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Opulent"); } }
            public static string Oriel { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Oriel"); } }
            public static string Origin { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Origin"); } }
            public static string Paper { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Paper"); } }
            public static string Solstice { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Solstice"); } }
            public static string Technic { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Technic"); } }
            public static string Trek { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Trek"); } }
            public static string Urban { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Urban"); } }
            public static string Verve { get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Verve"); } }
        }

        /// <summary>
        /// Names of theme color slots looked up under "OfficeColorDescriptions.&lt;name&gt;"; their
        /// defaults are the same words that appear in the ColorPickerStrings attribute samples,
        /// such as "Background 2" in "Teal, Background 2, Darker 50%".
        /// </summary>
        public static class OfficeColorDescriptions
        {
            /// <summary>
            /// Ten entries: six accents, two backgrounds and two text slots; each key drops the
            /// space its default keeps, e.g. "Accent1" maps to "Accent 1".
            /// </summary>
            static OfficeColorDescriptions()
            {
                _table = new Hashtable();
                _table.Add("Accent1", "Accent 1");
                _table.Add("Accent2", "Accent 2");
                _table.Add("Accent3", "Accent 3");
                _table.Add("Accent4", "Accent 4");
                _table.Add("Accent5", "Accent 5");
                _table.Add("Accent6", "Accent 6");
                _table.Add("Background1", "Background 1");
                _table.Add("Background2", "Background 2");
                _table.Add("Text1", "Text 1");
                _table.Add("Text2", "Text 2");
            }
            static Hashtable _table;
            private static string GetString(string key)
            {
                // GetString("Text2") asks for "OfficeColorDescriptions.Text2" with "Text 2" as the
                // fallback.
                return StringsManager.GetCustomString(typeof(Strings), "OfficeColorDescriptions." + key, (string)_table[key], Strings.UICulture);
            }
            /// <summary>
            /// As in the other table-backed classes, property name, string passed to GetString and
            /// table key must be identical; a mismatch still compiles but hands a null default to
            /// StringsManager.
            /// </summary>
            [EndUserLocalizeOptions]
            public static string Accent1 { get { return GetString("Accent1"); } }
            [EndUserLocalizeOptions]
            public static string Accent2 { get { return GetString("Accent2"); } }
            [EndUserLocalizeOptions]
            public static string Accent3 { get { return GetString("Accent3"); } }
            [EndUserLocalizeOptions]
            public static string Accent4 { get { return GetString("Accent4"); } }
            [EndUserLocalizeOptions]
            public static string Accent5 { get { return GetString("Accent5"); } }
            [EndUserLocalizeOptions]
            public static string Accent6 { get { return GetString("Accent6"); } }
            [EndUserLocalizeOptions]
            public static string Background1 { get { return GetString("Background1"); } }
            [EndUserLocalizeOptions]
            public static string Background2 { get { return GetString("Background2"); } }
            [EndUserLocalizeOptions]
            public static string Text1 { get { return GetString("Text1"); } }
            [EndUserLocalizeOptions]
            public static string Text2 { get { return GetString("Text2"); } }
        }
    }
}
