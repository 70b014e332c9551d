namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Класс создан при помощи класса StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AdvancedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AdvancedResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.AdvancedResources", typeof(AdvancedResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AddFooter {
            get {
                return ResourceManager.GetString("AddFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AddFooterString {
            get {
                return ResourceManager.GetString("AddFooterString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AddHeader {
            get {
                return ResourceManager.GetString("AddHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AddHeaderString {
            get {
                return ResourceManager.GetString("AddHeaderString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignBottom {
            get {
                return ResourceManager.GetString("AlignBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignCenter {
            get {
                return ResourceManager.GetString("AlignCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignJustify {
            get {
                return ResourceManager.GetString("AlignJustify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignLeft {
            get {
                return ResourceManager.GetString("AlignLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignMiddle {
            get {
                return ResourceManager.GetString("AlignMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignRight {
            get {
                return ResourceManager.GetString("AlignRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string AlignTop {
            get {
                return ResourceManager.GetString("AlignTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Alphabetical {
            get {
                return ResourceManager.GetString("Alphabetical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string BackColor {
            get {
                return ResourceManager.GetString("BackColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string BandedList {
            get {
                return ResourceManager.GetString("BandedList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Barcode {
            get {
                return ResourceManager.GetString("Barcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Bold {
            get {
                return ResourceManager.GetString("Bold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Bullet {
            get {
                return ResourceManager.GetString("Bullet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap burger_color {
            get {
                object obj = ResourceManager.GetObject("burger_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cancel {
            get {
                object obj = ResourceManager.GetObject("cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cancel_low_tr {
            get {
                object obj = ResourceManager.GetObject("cancel_low_tr", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Categorized {
            get {
                return ResourceManager.GetString("Categorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Chart {
            get {
                return ResourceManager.GetString("Chart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string CheckBox {
            get {
                return ResourceManager.GetString("CheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap close_thin_fill {
            get {
                object obj = ResourceManager.GetObject("close_thin_fill", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Container {
            get {
                return ResourceManager.GetString("Container", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ContentPlaceHolder {
            get {
                return ResourceManager.GetString("ContentPlaceHolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Continious {
            get {
                return ResourceManager.GetString("Continious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap continuous_24px {
            get {
                object obj = ResourceManager.GetObject("continuous_24px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string CrossSectionBox {
            get {
                return ResourceManager.GetString("CrossSectionBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string CrossSectionLine {
            get {
                return ResourceManager.GetString("CrossSectionLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string CurrentPage {
            get {
                return ResourceManager.GetString("CurrentPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string CurrentZoom {
            get {
                return ResourceManager.GetString("CurrentZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DefaultReportNameRdl {
            get {
                return ResourceManager.GetString("DefaultReportNameRdl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DefaultReportNameRdlx {
            get {
                return ResourceManager.GetString("DefaultReportNameRdlx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DefaultReportNameRdlxMaster {
            get {
                return ResourceManager.GetString("DefaultReportNameRdlxMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DefaultReportNameRpx {
            get {
                return ResourceManager.GetString("DefaultReportNameRpx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DesignerFormTitle {
            get {
                return ResourceManager.GetString("DesignerFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string DirtySign {
            get {
                return ResourceManager.GetString("DirtySign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string EudUnsavedChangesMessage {
            get {
                return ResourceManager.GetString("EudUnsavedChangesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string EudUnsavedChangesTitle {
            get {
                return ResourceManager.GetString("EudUnsavedChangesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap file_export_grey {
            get {
                object obj = ResourceManager.GetObject("file_export_grey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FirstPage {
            get {
                return ResourceManager.GetString("FirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FontFamily {
            get {
                return ResourceManager.GetString("FontFamily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap footer_add {
            get {
                object obj = ResourceManager.GetObject("footer_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap footer_remove {
            get {
                object obj = ResourceManager.GetObject("footer_remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ForeColor {
            get {
                return ResourceManager.GetString("ForeColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignBottom {
            get {
                return ResourceManager.GetString("FormatAlignBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignCenter {
            get {
                return ResourceManager.GetString("FormatAlignCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignLeft {
            get {
                return ResourceManager.GetString("FormatAlignLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignMiddle {
            get {
                return ResourceManager.GetString("FormatAlignMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignRight {
            get {
                return ResourceManager.GetString("FormatAlignRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatAlignTop {
            get {
                return ResourceManager.GetString("FormatAlignTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSizeBoth {
            get {
                return ResourceManager.GetString("FormatSizeBoth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSizeSameHeight {
            get {
                return ResourceManager.GetString("FormatSizeSameHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSizeSameWidth {
            get {
                return ResourceManager.GetString("FormatSizeSameWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceDecreaseHorizontal {
            get {
                return ResourceManager.GetString("FormatSpaceDecreaseHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceDecreaseVertical {
            get {
                return ResourceManager.GetString("FormatSpaceDecreaseVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceEquallyHorizontal {
            get {
                return ResourceManager.GetString("FormatSpaceEquallyHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceEquallyVertical {
            get {
                return ResourceManager.GetString("FormatSpaceEquallyVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceIncreaseHorizontal {
            get {
                return ResourceManager.GetString("FormatSpaceIncreaseHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceIncreaseVertical {
            get {
                return ResourceManager.GetString("FormatSpaceIncreaseVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceRemoveHorizontal {
            get {
                return ResourceManager.GetString("FormatSpaceRemoveHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormatSpaceRemoveVertical {
            get {
                return ResourceManager.GetString("FormatSpaceRemoveVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string FormattedText {
            get {
                return ResourceManager.GetString("FormattedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap grid_small {
            get {
                object obj = ResourceManager.GetObject("grid_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string GridMode {
            get {
                return ResourceManager.GetString("GridMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string GridSettings {
            get {
                return ResourceManager.GetString("GridSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string GroupEditor {
            get {
                return ResourceManager.GetString("GroupEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap header_add {
            get {
                object obj = ResourceManager.GetObject("header_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap header_remove {
            get {
                object obj = ResourceManager.GetObject("header_remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_explorer {
            get {
                object obj = ResourceManager.GetObject("icon_explorer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_group_editor {
            get {
                object obj = ResourceManager.GetObject("icon_group_editor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string InvalidLengthArgument {
            get {
                return ResourceManager.GetString("InvalidLengthArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Italic {
            get {
                return ResourceManager.GetString("Italic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string LastPage {
            get {
                return ResourceManager.GetString("LastPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap layers_icon {
            get {
                object obj = ResourceManager.GetObject("layers_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap layers_icon_inactive {
            get {
                object obj = ResourceManager.GetObject("layers_icon_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string LayersEditor {
            get {
                return ResourceManager.GetString("LayersEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string LayersList {
            get {
                return ResourceManager.GetString("LayersList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Library {
            get {
                return ResourceManager.GetString("Library", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap library_icon {
            get {
                object obj = ResourceManager.GetObject("library_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap library_icon_inactive {
            get {
                object obj = ResourceManager.GetObject("library_icon_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap magnet_small {
            get {
                object obj = ResourceManager.GetObject("magnet_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Matrix {
            get {
                return ResourceManager.GetString("Matrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Maximize {
            get {
                return ResourceManager.GetString("Maximize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_thin_fill {
            get {
                object obj = ResourceManager.GetObject("menu_thin_fill", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Minimize {
            get {
                return ResourceManager.GetString("Minimize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string MultiPage {
            get {
                return ResourceManager.GetString("MultiPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap multipage_24px {
            get {
                object obj = ResourceManager.GetObject("multipage_24px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string NextPage {
            get {
                return ResourceManager.GetString("NextPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string OpenAsLibrary {
            get {
                return ResourceManager.GetString("OpenAsLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string OpenFilter {
            get {
                return ResourceManager.GetString("OpenFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Oph {
            get {
                return ResourceManager.GetString("Oph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string OutOfRange {
            get {
                return ResourceManager.GetString("OutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string PageBreak {
            get {
                return ResourceManager.GetString("PageBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PageReport {
            get {
                object obj = ResourceManager.GetObject("PageReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Picture {
            get {
                return ResourceManager.GetString("Picture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string PrevPage {
            get {
                return ResourceManager.GetString("PrevPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap properties_icon {
            get {
                object obj = ResourceManager.GetObject("properties_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap properties_icon_inactive {
            get {
                object obj = ResourceManager.GetObject("properties_icon_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string PropertyGrid {
            get {
                return ResourceManager.GetString("PropertyGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RdlExtension {
            get {
                return ResourceManager.GetString("RdlExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap RdlReport {
            get {
                object obj = ResourceManager.GetObject("RdlReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RdlxExtension {
            get {
                return ResourceManager.GetString("RdlxExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RdlxMasterExtension {
            get {
                return ResourceManager.GetString("RdlxMasterExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Redo {
            get {
                return ResourceManager.GetString("Redo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RemoveFooterString {
            get {
                return ResourceManager.GetString("RemoveFooterString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RemoveHeaderString {
            get {
                return ResourceManager.GetString("RemoveHeaderString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ReportExplorer {
            get {
                return ResourceManager.GetString("ReportExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ReportInfo {
            get {
                return ResourceManager.GetString("ReportInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ReportIsNotValid {
            get {
                return ResourceManager.GetString("ReportIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Resize {
            get {
                return ResourceManager.GetString("Resize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Restore {
            get {
                return ResourceManager.GetString("Restore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RichTextBox {
            get {
                return ResourceManager.GetString("RichTextBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string RpxExtension {
            get {
                return ResourceManager.GetString("RpxExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SaveRdlFilter {
            get {
                return ResourceManager.GetString("SaveRdlFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SaveRdlxFilter {
            get {
                return ResourceManager.GetString("SaveRdlxFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SaveRdlxMasterFilter {
            get {
                return ResourceManager.GetString("SaveRdlxMasterFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SaveRpxFilter {
            get {
                return ResourceManager.GetString("SaveRpxFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SaveToolTip {
            get {
                return ResourceManager.GetString("SaveToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ScriptEditor {
            get {
                return ResourceManager.GetString("ScriptEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SectionReport {
            get {
                object obj = ResourceManager.GetObject("SectionReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Shape {
            get {
                return ResourceManager.GetString("Shape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SidePanel {
            get {
                return ResourceManager.GetString("SidePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string SinglePage {
            get {
                return ResourceManager.GetString("SinglePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap singlepage_24px {
            get {
                object obj = ResourceManager.GetObject("singlepage_24px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Sparkline {
            get {
                return ResourceManager.GetString("Sparkline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string StyleNames {
            get {
                return ResourceManager.GetString("StyleNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Subreport {
            get {
                return ResourceManager.GetString("Subreport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Tablix {
            get {
                return ResourceManager.GetString("Tablix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string TextBox {
            get {
                return ResourceManager.GetString("TextBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string TitleFormat {
            get {
                return ResourceManager.GetString("TitleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Toc {
            get {
                return ResourceManager.GetString("Toc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap toc_24px {
            get {
                object obj = ResourceManager.GetObject("toc_24px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Toolbox {
            get {
                return ResourceManager.GetString("Toolbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Underline {
            get {
                return ResourceManager.GetString("Underline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string WarningCaption {
            get {
                return ResourceManager.GetString("WarningCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string WarningReportIsNotOpen {
            get {
                return ResourceManager.GetString("WarningReportIsNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ZoomIn {
            get {
                return ResourceManager.GetString("ZoomIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет переведенную строку.
        /// </summary>
        internal static string ZoomOut {
            get {
                return ResourceManager.GetString("ZoomOut", resourceCulture);
            }
        }
    }
}
