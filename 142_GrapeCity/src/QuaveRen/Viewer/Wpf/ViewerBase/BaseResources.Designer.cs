namespace GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase {
    /// <summary>
    ///   一部のローカライズされた文字列等を検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BaseResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BaseResources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase.BaseResources", typeof(BaseResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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

        internal static string CustomPaperName {
            get {
                return ResourceManager.GetString("CustomPaperName", resourceCulture);
            }
        }
        
        internal static string ExportType_Csv {
            get {
                return ResourceManager.GetString("ExportType_Csv", resourceCulture);
            }
        }
        
        internal static string ExportType_Excel {
            get {
                return ResourceManager.GetString("ExportType_Excel", resourceCulture);
            }
        }
        
        internal static string ExportType_Html {
            get {
                return ResourceManager.GetString("ExportType_Html", resourceCulture);
            }
        }
        
        internal static string ExportType_Pdf {
            get {
                return ResourceManager.GetString("ExportType_Pdf", resourceCulture);
            }
        }
        
        internal static string ExportType_RichText {
            get {
                return ResourceManager.GetString("ExportType_RichText", resourceCulture);
            }
        }
        
        internal static string ExportType_Text {
            get {
                return ResourceManager.GetString("ExportType_Text", resourceCulture);
            }
        }
        
        internal static string ExportType_Word {
            get {
                return ResourceManager.GetString("ExportType_Word", resourceCulture);
            }
        }
        
        internal static string ExportType_Xml {
            get {
                return ResourceManager.GetString("ExportType_Xml", resourceCulture);
            }
        }
        
        internal static string MarginError_Bottom {
            get {
                return ResourceManager.GetString("MarginError_Bottom", resourceCulture);
            }
        }
        
        internal static string MarginError_Left {
            get {
                return ResourceManager.GetString("MarginError_Left", resourceCulture);
            }
        }
        
        internal static string MarginError_LeftAndRight {
            get {
                return ResourceManager.GetString("MarginError_LeftAndRight", resourceCulture);
            }
        }
        
        internal static string MarginError_Right {
            get {
                return ResourceManager.GetString("MarginError_Right", resourceCulture);
            }
        }
        
        internal static string MarginError_Top {
            get {
                return ResourceManager.GetString("MarginError_Top", resourceCulture);
            }
        }
        
        internal static string MarginError_TopAndBottom {
            get {
                return ResourceManager.GetString("MarginError_TopAndBottom", resourceCulture);
            }
        }
        
        internal static string MeasureUnit_Cantimeter {
            get {
                return ResourceManager.GetString("MeasureUnit_Cantimeter", resourceCulture);
            }
        }
        
        internal static string MeasureUnit_Inch {
            get {
                return ResourceManager.GetString("MeasureUnit_Inch", resourceCulture);
            }
        }
        
        internal static string MultivalueParameter_SelectAll {
            get {
                return ResourceManager.GetString("MultivalueParameter_SelectAll", resourceCulture);
            }
        }
        
        internal static string PageOrder_Horizontal {
            get {
                return ResourceManager.GetString("PageOrder_Horizontal", resourceCulture);
            }
        }
        
        internal static string PageOrder_HorizontalReversed {
            get {
                return ResourceManager.GetString("PageOrder_HorizontalReversed", resourceCulture);
            }
        }
        
        internal static string PageOrder_Vertical {
            get {
                return ResourceManager.GetString("PageOrder_Vertical", resourceCulture);
            }
        }
        
        internal static string PageOrder_VerticalReversed {
            get {
                return ResourceManager.GetString("PageOrder_VerticalReversed", resourceCulture);
            }
        }
        
        internal static string PageScaling_Booklet {
            get {
                return ResourceManager.GetString("PageScaling_Booklet", resourceCulture);
            }
        }
        
        internal static string PageScaling_FitToPrintableArea {
            get {
                return ResourceManager.GetString("PageScaling_FitToPrintableArea", resourceCulture);
            }
        }
        
        internal static string PageScaling_MultiplePages {
            get {
                return ResourceManager.GetString("PageScaling_MultiplePages", resourceCulture);
            }
        }
        
        internal static string PageScaling_None {
            get {
                return ResourceManager.GetString("PageScaling_None", resourceCulture);
            }
        }
        
        internal static string PageScaling_ShrinkToPrintableArea {
            get {
                return ResourceManager.GetString("PageScaling_ShrinkToPrintableArea", resourceCulture);
            }
        }
        
        internal static string PagesPerSheet_ValidValues {
            get {
                return ResourceManager.GetString("PagesPerSheet_ValidValues", resourceCulture);
            }
        }
        
        internal static string SearchResult_BeforeBegin {
            get {
                return ResourceManager.GetString("SearchResult_BeforeBegin", resourceCulture);
            }
        }
        
        internal static string SearchResult_PastEnd {
            get {
                return ResourceManager.GetString("SearchResult_PastEnd", resourceCulture);
            }
        }
        
        internal static string ValidationError_InvalidParameterValue {
            get {
                return ResourceManager.GetString("ValidationError_InvalidParameterValue", resourceCulture);
            }
        }
        
        internal static string ValidationError_InvalidDataType {
            get {
                return ResourceManager.GetString("ValidationError_InvalidDataType", resourceCulture);
            }
        }
        
        internal static string ValidationError_ValueRequired {
            get {
                return ResourceManager.GetString("ValidationError_ValueRequired", resourceCulture);
            }
        }
    }
}
