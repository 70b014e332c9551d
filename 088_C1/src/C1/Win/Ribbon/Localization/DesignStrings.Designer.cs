namespace C1.Win.Ribbon.Localization
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Diagnostics.CodeAnalysis;


    /// <summary>
    ///     A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class DesignStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                return resourceMan;
            }
            set {
                resourceMan = value;
            }
        }

        public static global::System.Globalization.CultureInfo UICulture {
            get {
                if (resourceCulture == null) {
                    resourceCulture = global::System.Globalization.CultureInfo.CurrentUICulture;
                }
                return resourceCulture;
            }
        }

        /// <summary>
        /// Contains the String-type resource properties
        /// </summary>
        public static class MiscStrings {
            public static string AddButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Button");
                }
            }

            public static string AddCheckBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add CheckBox");
                }
            }

            public static string AddRadioButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add RadioButton");
                }
            }

            public static string AddColorPicker {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ColorPicker");
                }
            }

            public static string AddComboBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ComboBox");
                }
            }

            public static string AddContextualTabGroup {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Contextual Tab Group");
                }
            }

            public static string AddControlHost {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ControlHost");
                }
            }

            public static string AddDatePicker {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add DatePicker");
                }
            }

            public static string AddFontComboBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Font ComboBox");
                }
            }

            public static string AddGallery {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Gallery");
                }
            }

            public static string AddGroup {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Group");
                }
            }

            public static string AddLabel {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Label");
                }
            }

            public static string AddLauncherButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Launcher Button");
                }
            }

            public static string AddMenu {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Menu");
                }
            }

            public static string AddNumericBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add NumericBox");
                }
            }

            public static string AddProgressBar {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ProgressBar");
                }
            }

            public static string AddSeparator {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Separator");
                }
            }

            public static string AddSplitButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add SplitButton");
                }
            }

            public static string AddTab {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Tab");
                }
            }

            public static string AddTextBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TextBox");
                }
            }

            public static string AddTimePicker {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TimePicker");
                }
            }

            public static string AddToHotItemList {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add to Hot Item List");
                }
            }

            public static string AddToQuickAccessToolbar {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add to Quick Access Toolbar");
                }
            }

            public static string AddToggleButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ToggleButton");
                }
            }

            public static string AddToolBar {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ToolBar");
                }
            }

            public static string AddTrackBar {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TrackBar");
                }
            }

            public static string AmpAlphabetic {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Alphabetic");
                }
            }

            public static string AmpBodyText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Body Text");
                }
            }

            public static string AmpCategorized {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Categorized");
                }
            }

            public static string AmpDescription {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Description");
                }
            }

            public static string AmpReset {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Reset");
                }
            }

            public static string AboutC1Ribbon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1Ribbon");
                }
            }

            public static string AboutC1StatusBar {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1StatusBar");
                }
            }

            public static string About {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About {0}");
                }
            }

            public static string Actions {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Actions");
                }
            }

            public static string AddingControlHost {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Adding RibbonControlHost");
                }
            }

            public static string BadRibbonXml {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bad Ribbon XML.");
                }
            }

            public static string BadSbXml {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bad StatusBar XML.");
                }
            }

            public static string C1RibbonDesigner {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1Ribbon Designer");
                }
            }

            public static string C1StatusBarDesigner {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar Designer");
                }
            }

            public static string SbLeftPaneItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar LeftPaneItems");
                }
            }

            public static string SbRightPaneItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar RightPaneItems");
                }
            }

            public static string Cancel {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cancel");
                }
            }

            public static string ChangeImage {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Change Image");
                }
            }

            public static string CueBannerColon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cue:");
                }
            }

            public static string EditGroupCaption {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit group caption");
                }
            }

            public static string EditItemLabel {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit item label");
                }
            }

            public static string EditItemText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit item text");
                }
            }

            public static string EditTabCaption {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit tab caption");
                }
            }

            public static string EditContextTabCaption {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit the caption of contextual tab group");
                }
            }

            public static string ModifyStateOfCheckBox {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to modify state of the check box");
                }
            }

            public static string SwitchTabPage {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to switch tab page");
                }
            }

            public static string CloseMainMenu {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Close the main menu");
                }
            }

            public static string ColorScheme {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Color Scheme:");
                }
            }

            public static string ContextualColor {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Contextual Color");
                }
            }

            public static string Copy {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Copy");
                }
            }

            public static string CopyFailed {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Copy failed:\n");
                }
            }

            public static string UnableToChange {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Could not change property value:\n");
                }
            }

            public static string Cut {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cut");
                }
            }

            public static string CutFailed {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cut failed:\n");
                }
            }

            public static string Delete {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Delete");
                }
            }

            public static string DeleteFailed {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Delete failed:\n");
                }
            }

            public static string DescriptionColon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Description:");
                }
            }

            public static string EditImageCollection {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Image Collection");
                }
            }

            public static string Editable {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Editable");
                }
            }

            public static string EnableSmartDesigner {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Enable Smart Designer");
                }
            }

            public static string ExistingItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Existing Items");
                }
            }

            public static string HideShowItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Hide/Show Ribbon Items");
                }
            }

            public static string HideTabHeaderRow {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Hide Tab Header Row");
                }
            }

            public static string HorizontalAlignment {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Horizontal Alignment");
                }
            }

            public static string ImageFileMask {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Image Files(*.gif, *.jpg, *.jpeg, *.bmp, *.wmf, *.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png|All Files(*.*)|*.*");
                }
            }

            public static string Import {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Import...");
                }
            }

            public static string NewIcon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "New {0} Icon");
                }
            }

            public static string InvalidImageFile {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Invalid image file.");
                }
            }

            public static string LabelColon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Label:");
                }
            }

            public static string LoadRibbonTemplate {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load Ribbon Template");
                }
            }

            public static string LoadSbTemplate {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load StatusBar Template");
                }
            }

            public static string MaxTextLength {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Max Text Length");
                }
            }

            public static string Miscellaneous {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Miscellaneous");
                }
            }

            public static string MiscSettings {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Miscellaneous Settings");
                }
            }

            public static string ModifyToolTip {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Modify {0}.ToolTip");
                }
            }

            public static string MoveDown {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move Down");
                }
            }

            public static string MoveUp {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move Up");
                }
            }

            public static string None {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "None");
                }
            }

            public static string Ok {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "OK");
                }
            }

            public static string Paste {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Paste");
                }
            }

            public static string PasteFailed {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Paste failed:\n");
                }
            }

            public static string Properties {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Properties");
                }
            }

            public static string QatItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Items");
                }
            }

            public static string QatItemsCE {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Items Collection Editor");
                }
            }

            public static string QatLocation {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Location:");
                }
            }

            public static string QatMenuItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT MenuItems");
                }
            }

            public static string QatMenuCE {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT MenuItems Collection Editor");
                }
            }

            public static string QatMenuCustomButtonsCE {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT CustomMenuButtons Collection Editor");
                }
            }

            public static string BackstageViewEditLeftPaneItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit LeftPaneItems");
                }
            }

            public static string BackstageViewAttached {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Attached to");
                }
            }

            public static string BackstageViewEditLeftBottomPaneItems {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit LeftBottomPaneItems");
                }
            }

            public static string RemoveFromHot {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove from Hot Item List");
                }
            }

            public static string RemoveFromQat {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove from Quick Access Toolbar");
                }
            }

            public static string RemoveLauncherButton {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove Launcher Button");
                }
            }

            public static string ResetProperties {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Reset properties to default");
                }
            }

            public static string SaveRibbonTemplate {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save Ribbon Template");
                }
            }

            public static string SaveSbTemplate {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save StatusBar Template");
                }
            }

            public static string SelectImage {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Select Image:");
                }
            }

            public static string ShowBelowRibbon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Show Below The Ribbon");
                }
            }

            public static string TextAreaWidth {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text Area Width");
                }
            }

            public static string TextSettings {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text Settings");
                }
            }

            public static string TextColon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text:");
                }
            }

            public static string ClassNameCantBeEmpty {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name can\'t be empty.");
                }
            }

            public static string ClassNameMustIncludeNamespace {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name must include the namespace.");
                }
            }

            public static string ClassNameOfControlHost {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name of a RibbonControlHost to be added:");
                }
            }

            public static string TypeResolutionNotAvailable {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The ITypeResolutionService is not available.");
                }
            }

            public static string TypeDoesntDeriveFromControlHost {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type does not derive from RibbonControlHost.");
                }
            }

            public static string NoCtorWithoutParameters {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type hasn\'t got a public constructor without parameters.");
                }
            }

            public static string TypeNotFound {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type not found:\n{0}");
                }
            }
            public static string IconSetContainsThisSize {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "An icon of this size already exists in the collection.");
                }
            }

            public static string ToolTipEditor {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ToolTip Editor");
                }
            }

            public static string ToolTipColon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ToolTip:");
                }
            }

            public static string UnableToModifyToolTip {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Unable to modify the ToolTip property while the debugger is running.");
                }
            }

            public static string CurrentIcon {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Current Icon");
                }
            }

            public static string Recommended {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Recommended");
                }
            }

            public static string Custom {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Custom");
                }
            }

            public static string Optional {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Optional");
                }
            }

            public static string IconsPreset {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Icons preset");
                }
            }

            public static string PresetSize {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Preset size:");
                }
            }

            public static string Bitmap {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bitmap");
                }
            }

            public static string Font {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Font");
                }
            }

            public static string Path {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Path");
                }
            }

            public static string Size16 {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "16x16 px");
                }
            }

            public static string Size20 {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "20x20 px");
                }
            }

            public static string Size32 {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "32x32 px");
                }
            }

            public static string IconSize {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0} x {1} px");
                }
            }

            public static string XmlFileMask {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "XML files|*.xml|All files|*.*");
                }
            }
        }

        /// <summary>
        /// Contains the String-type resource properties
        /// </summary>
        public static class Floaties {

            public static string HeightText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Height:");
                }
            }

            public static string WidthText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Width:");
                }
            }

            public static string ValueText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Value:");
                }
            }

            public static string MaximumText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Maximum:");
                }
            }

            public static string MinimumText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Minimum:");
                }
            }

            public static string EnabledText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Enabled");
                }
            }

            public static string ToggleGroupNameText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ToggleGroupName:");
                }
            }

            public static string CanDepressText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "CanDepress");
                }
            }

            public static string PressedText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Pressed");
                }
            }

            public static string ButtonPressIntervalText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ButtonPressInterval:");
                }
            }

            public static string ButtonPressDelayText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ButtonPressDelay:");
                }
            }

            public static string TickFrequencyText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "TickFrequency:");
                }
            }

            public static string StepFrequencyText {
                get {
                    return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "StepFrequency:");
                }
            }
        }
    }
}
