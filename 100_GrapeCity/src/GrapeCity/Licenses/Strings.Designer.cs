namespace GrapeCity.Licenses {
    using System;
    
    
    /// <summary>
    ///   一個強型別的資源類別，用以尋找當地語系的字串等等。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過工具 ResGen 或 Visual Studio 這類工具所產生。
    // 若要新增或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (利用 /str 選項)，或是重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.Licenses.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象為
        ///   使用這個強式型別資源類別的所有資源查閱。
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
        ///   尋詢類似 Assembly Version:%s 的當地語系化字串。
        /// </summary>
        internal static string About_AssemblyVersionPrompt {
            get {
                return ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
            }
        }
        
        internal static string About_CompanyAddress {
            get {
                return ResourceManager.GetString("About_CompanyAddress", resourceCulture);
            }
        }
        
        internal static string About_CopyRight {
            get {
                return ResourceManager.GetString("About_CopyRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 About %s 的當地語系化字串。
        /// </summary>
        internal static string About_DialogTitle {
            get {
                return ResourceManager.GetString("About_DialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 File version:%s 的當地語系化字串。
        /// </summary>
        internal static string About_FileVersionPrompt {
            get {
                return ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
            }
        }
        
        internal static string About_LawInformation {
            get {
                return ResourceManager.GetString("About_LawInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 Licensed to %s 的當地語系化字串。
        /// </summary>
        internal static string About_LicenseToPrompt {
            get {
                return ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
            }
        }
        
        internal static string About_ManufacturerName {
            get {
                return ResourceManager.GetString("About_ManufacturerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 OK 的當地語系化字串。
        /// </summary>
        internal static string About_OKButtonCaption {
            get {
                return ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 Product Key:%s 的當地語系化字串。
        /// </summary>
        internal static string About_ProductKeyPrompt {
            get {
                return ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 Powerpack 的當地語系化字串。
        /// </summary>
        internal static string About_ProductName {
            get {
                return ResourceManager.GetString("About_ProductName", resourceCulture);
            }
        }
        
        internal static string About_ProductSeries {
            get {
                return ResourceManager.GetString("About_ProductSeries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 Version:%s 的當地語系化字串。
        /// </summary>
        internal static string About_VersionPrompt {
            get {
                return ResourceManager.GetString("About_VersionPrompt", resourceCulture);
            }
        }
        
        internal static string About_WebURL {
            get {
                return ResourceManager.GetString("About_WebURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 {點陣圖 (會變動)} 類型的 Stream 的當地語系化資源。
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream AboutBoxBackground {
            get {
                return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋詢類似 {點陣圖 (會變動)} 類型的 Stream 的當地語系化資源。
        /// </summary>
        internal static System.IO.UnmanagedMemoryStream OneGrapeIcon {
            get {
                return ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
            }
        }
    }
}
