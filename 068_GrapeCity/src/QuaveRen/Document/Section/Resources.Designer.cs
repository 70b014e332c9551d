namespace GrapeCity.QuaveRen.Document.Section {
    using System.ComponentModel;
    using System.Reflection;
    
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Document.Section.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CancelingPrompt {
            get {
                return ResourceManager.GetString("CancelingPrompt", resourceCulture);
            }
        }
        
        internal static string CannotConvertToDDPadding {
            get {
                return ResourceManager.GetString("CannotConvertToDDPadding", resourceCulture);
            }
        }

        internal static string Desc_Annotation_Alpha {
            get {
                return ResourceManager.GetString("Desc_Annotation_Alpha", resourceCulture);
            }
        }

        internal static string Desc_AnnotationArrow {
            get {
                return ResourceManager.GetString("Desc_AnnotationArrow", resourceCulture);
            }
        }
        
        internal static string Desc_AnnotationBalloon {
            get {
                return ResourceManager.GetString("Desc_AnnotationBalloon", resourceCulture);
            }
        }

        internal static string Desc_AnnotationCircle {
            get {
                return ResourceManager.GetString("Desc_AnnotationCircle", resourceCulture);
            }
        }

        internal static string Desc_AnnotationImage {
            get {
                return ResourceManager.GetString("Desc_AnnotationImage", resourceCulture);
            }
        }

        internal static string Desc_AnnotationLine {
            get {
                return ResourceManager.GetString("Desc_AnnotationLine", resourceCulture);
            }
        }

        internal static string Desc_AnnotationRectangle {
            get {
                return ResourceManager.GetString("Desc_AnnotationRectangle", resourceCulture);
            }
        }

        internal static string Desc_AnnotationText {
            get {
                return ResourceManager.GetString("Desc_AnnotationText", resourceCulture);
            }
        }

        internal static string Desc_Document_DownloadError {
            get {
                return ResourceManager.GetString("Desc_Document_DownloadError", resourceCulture);
            }
        }
        
        internal static string Desc_Document_InProgress {
            get {
                return ResourceManager.GetString("Desc_Document_InProgress", resourceCulture);
            }
        }
        
        internal static string Desc_Document_LoadCompleted {
            get {
                return ResourceManager.GetString("Desc_Document_LoadCompleted", resourceCulture);
            }
        }
        
        internal static string Desc_Document_LoadUrl {
            get {
                return ResourceManager.GetString("Desc_Document_LoadUrl", resourceCulture);
            }
        }
        
        internal static string Desc_Document_Name {
            get {
                return ResourceManager.GetString("Desc_Document_Name", resourceCulture);
            }
        }
        
        internal static string Desc_Document_Pages {
            get {
                return ResourceManager.GetString("Desc_Document_Pages", resourceCulture);
            }
        }
        
        internal static string Desc_Document_Password {
            get {
                return ResourceManager.GetString("Desc_Document_Password", resourceCulture);
            }
        }
        
        internal static string Desc_Document_Printer {
            get {
                return ResourceManager.GetString("Desc_Document_Printer", resourceCulture);
            }
        }
        
        internal static string Desc_Document_PrintingThreadErrorEvent {
            get {
                return ResourceManager.GetString("Desc_Document_PrintingThreadErrorEvent", resourceCulture);
            }
        }

        internal static string Desc_PagesCollection_Changed {
            get {
                return ResourceManager.GetString("Desc_PagesCollection_Changed", resourceCulture);
            }
        }
        
        internal static string DocumentMessageBoxCaption {
            get {
                return ResourceManager.GetString("DocumentMessageBoxCaption", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidPrinterSettings {
            get {
                return ResourceManager.GetString("ErrorInvalidPrinterSettings", resourceCulture);
            }
        }
        
        internal static string ErrorPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("ErrorPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string EvalBannerPosition {
            get {
                return ResourceManager.GetString("EvalBannerPosition", resourceCulture);
            }
        }
        
        internal static string EvaluationNotice {
            get {
                return ResourceManager.GetString("EvaluationNotice", resourceCulture);
            }
        }
        
        internal static string EvaluationNoticeFontName {
            get {
                return ResourceManager.GetString("EvaluationNoticeFontName", resourceCulture);
            }
        }
        
        internal static string EvaluationNoticePro {
            get {
                return ResourceManager.GetString("EvaluationNoticePro", resourceCulture);
            }
        }

        internal static string Exception_ResMgr_MemoryFull {
            get {
                return ResourceManager.GetString("Exception_ResMgr_MemoryFull", resourceCulture);
            }
        }

        internal static string InvalidFileFormat {
            get {
                return ResourceManager.GetString("InvalidFileFormat", resourceCulture);
            }
        }
        
        internal static string PagesPrompt {
            get {
                return ResourceManager.GetString("PagesPrompt", resourceCulture);
            }
        }
    }
}
