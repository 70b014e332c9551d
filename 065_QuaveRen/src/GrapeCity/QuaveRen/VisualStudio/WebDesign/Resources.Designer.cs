namespace GrapeCity.QuaveRen.VisualStudio.WebDesign
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.VisualStudio.WebDesign.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string CouldNotAddWebConfig
        {
            get
            {
                return ResourceManager.GetString("CouldNotAddWebConfig", resourceCulture);
            }
        }
        
        internal static string CouldNotFindWebConfig
        {
            get
            {
                return ResourceManager.GetString("CouldNotFindWebConfig", resourceCulture);
            }
        }
        
        internal static string InvalidProjectExceptionMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidProjectExceptionMessage", resourceCulture);
            }
        }
        
        internal static string WebViewerDesigner_HintAcrobatViewer
        {
            get
            {
                return ResourceManager.GetString("WebViewerDesigner_HintAcrobatViewer", resourceCulture);
            }
        }
        
        internal static string WebViewerDesigner_HintFlashViewer
        {
            get
            {
                return ResourceManager.GetString("WebViewerDesigner_HintFlashViewer", resourceCulture);
            }
        }
        
        internal static string WebViewerDesigner_HintHtmlViewer
        {
            get
            {
                return ResourceManager.GetString("WebViewerDesigner_HintHtmlViewer", resourceCulture);
            }
        }
        
        internal static string WebViewerDesigner_InvalidControl
        {
            get
            {
                return ResourceManager.GetString("WebViewerDesigner_InvalidControl", resourceCulture);
            }
        }
        
        internal static string WebViewerDesigner_SpeicifyReport
        {
            get
            {
                return ResourceManager.GetString("WebViewerDesigner_SpeicifyReport", resourceCulture);
            }
        }
    }
}
