namespace GrapeCity.QuaveRen.Document.Section {
    /// <summary>
    ///   Класс ресурсов со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Created on first use and then reused. Two threads racing here can each create one, and
        /// the last assignment wins.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null means each lookup uses the calling thread's CurrentUICulture. That is why the
        /// dialog thread copies that culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded .resx resource name, or every getter
                    // below fails at run time.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Document.Section.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгим типом.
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
        ///   Ищет локализованную строку, похожую на Please wait while Document Generator stops printing...
        /// </summary>
        internal static string CancelingPrompt {
            get {
                // GetString returns null for a key that is missing from the resources, so callers
                // get null instead of an exception.
                return ResourceManager.GetString("CancelingPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot convert {0} to {1}.
        /// </summary>
        internal static string CannotConvertToDDPadding {
            get {
                // Holds two format placeholders, {0} and {1}; it must be formatted with two
                // arguments.
                return ResourceManager.GetString("CannotConvertToDDPadding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Determines the alpha blending value for an annotation.
        /// </summary>
        internal static string Desc_Annotation_Alpha {
            get {
                return ResourceManager.GetString("Desc_Annotation_Alpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation arrow.
        /// </summary>
        internal static string Desc_AnnotationArrow {
            get {
                return ResourceManager.GetString("Desc_AnnotationArrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation balloon.
        /// </summary>
        internal static string Desc_AnnotationBalloon {
            get {
                return ResourceManager.GetString("Desc_AnnotationBalloon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation circle.
        /// </summary>
        internal static string Desc_AnnotationCircle {
            get {
                return ResourceManager.GetString("Desc_AnnotationCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation image.
        /// </summary>
        internal static string Desc_AnnotationImage {
            get {
                return ResourceManager.GetString("Desc_AnnotationImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation line.
        /// </summary>
        internal static string Desc_AnnotationLine {
            get {
                return ResourceManager.GetString("Desc_AnnotationLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation rectangle.
        /// </summary>
        internal static string Desc_AnnotationRectangle {
            get {
                return ResourceManager.GetString("Desc_AnnotationRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Annotation text.
        /// </summary>
        internal static string Desc_AnnotationText {
            get {
                return ResourceManager.GetString("Desc_AnnotationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Indicates that the state of the document is set to Error because of a download error.
        /// </summary>
        internal static string Desc_Document_DownloadError {
            get {
                return ResourceManager.GetString("Desc_Document_DownloadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Indicates that the document is still in process of being generated.
        /// </summary>
        internal static string Desc_Document_InProgress {
            get {
                return ResourceManager.GetString("Desc_Document_InProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Indicates that the state of the document is set to Completed after execution of the Load() method.
        /// </summary>
        internal static string Desc_Document_LoadCompleted {
            get {
                return ResourceManager.GetString("Desc_Document_LoadCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Downloads a report from a specified URI.
        /// </summary>
        internal static string Desc_Document_LoadUrl {
            get {
                return ResourceManager.GetString("Desc_Document_LoadUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Determines the name of the report document. If a name is not set explicitly, the name of the /&gt; passed to Generates as its singleton shared memberdocument-level variableis used.
        /// </summary>
        internal static string Desc_Document_Name {
            get {
                return ResourceManager.GetString("Desc_Document_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gets the collection of pages in the report document.
        /// </summary>
        internal static string Desc_Document_Pages {
            get {
                return ResourceManager.GetString("Desc_Document_Pages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sets the password for the previously published report document.
        /// </summary>
        internal static string Desc_Document_Password {
            get {
                return ResourceManager.GetString("Desc_Document_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sets the printer-specific properties for the report document.
        /// </summary>
        internal static string Desc_Document_Printer {
            get {
                return ResourceManager.GetString("Desc_Document_Printer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Indicates that the state of the document is set to Error because an exception occurred while printing.
        /// </summary>
        internal static string Desc_Document_PrintingThreadErrorEvent {
            get {
                return ResourceManager.GetString("Desc_Document_PrintingThreadErrorEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Occurs when the collection of published pages changes during document generation.
        /// </summary>
        internal static string Desc_PagesCollection_Changed {
            get {
                return ResourceManager.GetString("Desc_PagesCollection_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Printing.
        /// </summary>
        internal static string DocumentMessageBoxCaption {
            get {
                // Used as the caption of every message box shown by the print controller.
                return ResourceManager.GetString("DocumentMessageBoxCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на ERROR: Unable to obtain invalid printer setting error information ... .
        /// </summary>
        internal static string ErrorInvalidPrinterSettings {
            get {
                // Shown by OnStartPrint when PrinterSettings.IsValid is false, just before the job
                // is cancelled.
                return ResourceManager.GetString("ErrorInvalidPrinterSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User Password and Master Password fields do not contain the same value.
        /// </summary>
        internal static string ErrorPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("ErrorPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на BottomRight.
        /// </summary>
        internal static string EvalBannerPosition {
            get {
                return ResourceManager.GetString("EvalBannerPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An evaluation period for QuaveRen has expired.
        /// </summary>
        internal static string EvaluationNotice {
            get {
                return ResourceManager.GetString("EvaluationNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Arial.
        /// </summary>
        internal static string EvaluationNoticeFontName {
            get {
                return ResourceManager.GetString("EvaluationNoticeFontName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An evaluation period for QuaveRen has expired.
        /// </summary>
        internal static string EvaluationNoticePro {
            get {
                return ResourceManager.GetString("EvaluationNoticePro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insufficient memory to continue the execution of the program..
        /// </summary>
        internal static string Exception_ResMgr_MemoryFull {
            get {
                return ResourceManager.GetString("Exception_ResMgr_MemoryFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File format does not support reading report definition..
        /// </summary>
        internal static string InvalidFileFormat {
            get {
                return ResourceManager.GetString("InvalidFileFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Page {0} of {1}.
        /// </summary>
        internal static string PagesPrompt {
            get {
                // Holds {0} and {1}, the current page and the page total; it must be formatted
                // with both.
                return ResourceManager.GetString("PagesPrompt", resourceCulture);
            }
        }
    }
}
