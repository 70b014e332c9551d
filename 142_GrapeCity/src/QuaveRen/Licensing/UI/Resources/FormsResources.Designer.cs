namespace GrapeCity.QuaveRen.Licensing.UI.Resources {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio というツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集し、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトを再ビルドします。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FormsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FormsResources() {
        }
        
        /// <summary>
        ///   このクラスが使用するキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Licensing.UI.Resources.FormsResources", typeof(FormsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべてのリソース検索に対する現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutBoxAdress {
            get {
                return ResourceManager.GetString("AboutBoxAdress", resourceCulture);
            }
        }
        
        public static string AboutBoxAssemblyVersion {
            get {
                return ResourceManager.GetString("AboutBoxAssemblyVersion", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream AboutBoxBackground {
            get {
                return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
            }
        }
        
        public static string AboutBoxButtonOK {
            get {
                return ResourceManager.GetString("AboutBoxButtonOK", resourceCulture);
            }
        }
        
        public static string AboutBoxCopyRight {
            get {
                return ResourceManager.GetString("AboutBoxCopyRight", resourceCulture);
            }
        }
        
        public static string AboutBoxCopyRightGC {
            get {
                return ResourceManager.GetString("AboutBoxCopyRightGC", resourceCulture);
            }
        }
        
        public static string AboutBoxFileVersion {
            get {
                return ResourceManager.GetString("AboutBoxFileVersion", resourceCulture);
            }
        }
        
        public static string AboutBoxGrapeCityInc {
            get {
                return ResourceManager.GetString("AboutBoxGrapeCityInc", resourceCulture);
            }
        }
        
        public static string AboutBoxLink {
            get {
                return ResourceManager.GetString("AboutBoxLink", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream AboutBoxLogo {
            get {
                return ResourceManager.GetStream("AboutBoxLogo", resourceCulture);
            }
        }
        
        public static string AboutBoxPowerSeries {
            get {
                return ResourceManager.GetString("AboutBoxPowerSeries", resourceCulture);
            }
        }
        
        public static string AboutBoxProductInformation {
            get {
                return ResourceManager.GetString("AboutBoxProductInformation", resourceCulture);
            }
        }
        
        public static string AboutBoxTextHeader {
            get {
                return ResourceManager.GetString("AboutBoxTextHeader", resourceCulture);
            }
        }
        
        public static string AboutBoxTitle {
            get {
                return ResourceManager.GetString("AboutBoxTitle", resourceCulture);
            }
        }
        
        public static string AboutButtonText {
            get {
                return ResourceManager.GetString("AboutButtonText", resourceCulture);
            }
        }
        
        public static string DesignerBodyTextForStandardEdition {
            get {
                return ResourceManager.GetString("DesignerBodyTextForStandardEdition", resourceCulture);
            }
        }
        
        public static string DesignerHeaderTextForStandardEdition {
            get {
                return ResourceManager.GetString("DesignerHeaderTextForStandardEdition", resourceCulture);
            }
        }
        
        public static string DesignInvalidBody {
            get {
                return ResourceManager.GetString("DesignInvalidBody", resourceCulture);
            }
        }
        
        public static string DesignInvalidHeader {
            get {
                return ResourceManager.GetString("DesignInvalidHeader", resourceCulture);
            }
        }
        
        public static string DesignLinkActivation {
            get {
                return ResourceManager.GetString("DesignLinkActivation", resourceCulture);
            }
        }
        
        public static string DesignLinkFAQ {
            get {
                return ResourceManager.GetString("DesignLinkFAQ", resourceCulture);
            }
        }
        
        public static string DesignLinkRunActivateTool {
            get {
                return ResourceManager.GetString("DesignLinkRunActivateTool", resourceCulture);
            }
        }
        
        public static string DesignLinkShop {
            get {
                return ResourceManager.GetString("DesignLinkShop", resourceCulture);
            }
        }
        
        public static string DesignNotExistBody {
            get {
                return ResourceManager.GetString("DesignNotExistBody", resourceCulture);
            }
        }
        
        public static string DesignNotExistHeader {
            get {
                return ResourceManager.GetString("DesignNotExistHeader", resourceCulture);
            }
        }
        
        public static string DesignTrialExpiredBody {
            get {
                return ResourceManager.GetString("DesignTrialExpiredBody", resourceCulture);
            }
        }
        
        public static string DesignTrialExpiredHeader {
            get {
                return ResourceManager.GetString("DesignTrialExpiredHeader", resourceCulture);
            }
        }
        
        public static string DesignTrialNeverExpiredBody {
            get {
                return ResourceManager.GetString("DesignTrialNeverExpiredBody", resourceCulture);
            }
        }
        
        public static string DesignTrialNeverExpiredHeader {
            get {
                return ResourceManager.GetString("DesignTrialNeverExpiredHeader", resourceCulture);
            }
        }
        
        public static string DesignTrialNotExpiredBodyActivation {
            get {
                return ResourceManager.GetString("DesignTrialNotExpiredBodyActivation", resourceCulture);
            }
        }
        
        public static string DesignTrialNotExpiredBodyFAQ {
            get {
                return ResourceManager.GetString("DesignTrialNotExpiredBodyFAQ", resourceCulture);
            }
        }
        
        public static string DesignTrialNotExpiredBodyShop {
            get {
                return ResourceManager.GetString("DesignTrialNotExpiredBodyShop", resourceCulture);
            }
        }
        
        public static string DesignTrialNotExpiredHeader {
            get {
                return ResourceManager.GetString("DesignTrialNotExpiredHeader", resourceCulture);
            }
        }
        
        public static string DialogText {
            get {
                return ResourceManager.GetString("DialogText", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream error {
            get {
                return ResourceManager.GetStream("error", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream GrapeCity {
            get {
                return ResourceManager.GetStream("GrapeCity", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream info {
            get {
                return ResourceManager.GetStream("info", resourceCulture);
            }
        }
        
        public static string OKButtonText {
            get {
                return ResourceManager.GetString("OKButtonText", resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string RunBodyDetailAssembly {
            get {
                return ResourceManager.GetString("RunBodyDetailAssembly", resourceCulture);
            }
        }
        
        public static string RunBodyDetailAssemblyVersion {
            get {
                return ResourceManager.GetString("RunBodyDetailAssemblyVersion", resourceCulture);
            }
        }
        
        public static string RunBodyDetailBuildDate {
            get {
                return ResourceManager.GetString("RunBodyDetailBuildDate", resourceCulture);
            }
        }
        
        public static string RunBodyDetailBuildMachine {
            get {
                return ResourceManager.GetString("RunBodyDetailBuildMachine", resourceCulture);
            }
        }
        
        public static string RunBodyDetailHeader {
            get {
                return ResourceManager.GetString("RunBodyDetailHeader", resourceCulture);
            }
        }
        
        public static string RunBodyDetailLicenseLocation {
            get {
                return ResourceManager.GetString("RunBodyDetailLicenseLocation", resourceCulture);
            }
        }
        
        public static string RunBodyDetailProductKey {
            get {
                return ResourceManager.GetString("RunBodyDetailProductKey", resourceCulture);
            }
        }
        
        public static string RunInvalidBody {
            get {
                return ResourceManager.GetString("RunInvalidBody", resourceCulture);
            }
        }
        
        public static string RunInvalidHeader {
            get {
                return ResourceManager.GetString("RunInvalidHeader", resourceCulture);
            }
        }
        
        public static string RunNoLicenseBody {
            get {
                return ResourceManager.GetString("RunNoLicenseBody", resourceCulture);
            }
        }
        
        public static string RunNoLicenseHeader {
            get {
                return ResourceManager.GetString("RunNoLicenseHeader", resourceCulture);
            }
        }
        
        public static string RunNotExistBody {
            get {
                return ResourceManager.GetString("RunNotExistBody", resourceCulture);
            }
        }
        
        public static string RunNotExistHeader {
            get {
                return ResourceManager.GetString("RunNotExistHeader", resourceCulture);
            }
        }
        
        public static string RunTrialExpiredBody {
            get {
                return ResourceManager.GetString("RunTrialExpiredBody", resourceCulture);
            }
        }
        
        public static string RunTrialExpiredHeader {
            get {
                return ResourceManager.GetString("RunTrialExpiredHeader", resourceCulture);
            }
        }
        
        public static string RunTrialNeverExpiredBody {
            get {
                return ResourceManager.GetString("RunTrialNeverExpiredBody", resourceCulture);
            }
        }
        
        public static string RunTrialNeverExpiredHeader {
            get {
                return ResourceManager.GetString("RunTrialNeverExpiredHeader", resourceCulture);
            }
        }
        
        public static string RunTrialNotExpiredBody {
            get {
                return ResourceManager.GetString("RunTrialNotExpiredBody", resourceCulture);
            }
        }
        
        public static string RunTrialNotExpiredHeader {
            get {
                return ResourceManager.GetString("RunTrialNotExpiredHeader", resourceCulture);
            }
        }
        
        public static string TrialVersion {
            get {
                return ResourceManager.GetString("TrialVersion", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream warning {
            get {
                return ResourceManager.GetStream("warning", resourceCulture);
            }
        }
        
        public static string WebViewerBodyTextForStandardEdition {
            get {
                return ResourceManager.GetString("WebViewerBodyTextForStandardEdition", resourceCulture);
            }
        }
        
        public static string WebViewerHeaderTextForStandardEdition {
            get {
                return ResourceManager.GetString("WebViewerHeaderTextForStandardEdition", resourceCulture);
            }
        }
    }
}
