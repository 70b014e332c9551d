namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ToCSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ToCSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.ToCSmartPanel", typeof(ToCSmartPanel).Assembly);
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
        
        internal static System.Drawing.Bitmap Appearance_16 {
            get {
                object obj = ResourceManager.GetObject("Appearance_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DataOutput_16 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Font_16 {
            get {
                object obj = ResourceManager.GetObject("Font_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_16 {
            get {
                object obj = ResourceManager.GetObject("Format_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FormatBottomLabel {
            get {
                return ResourceManager.GetString("FormatBottomLabel", resourceCulture);
            }
        }
        
        internal static string FormatDisplayFillCharacters {
            get {
                return ResourceManager.GetString("FormatDisplayFillCharacters", resourceCulture);
            }
        }
        
        internal static string FormatDisplayPageNumber {
            get {
                return ResourceManager.GetString("FormatDisplayPageNumber", resourceCulture);
            }
        }
        
        internal static string FormatLeadingCharacterLabel {
            get {
                return ResourceManager.GetString("FormatLeadingCharacterLabel", resourceCulture);
            }
        }
        
        internal static string FormatLeftLabel {
            get {
                return ResourceManager.GetString("FormatLeftLabel", resourceCulture);
            }
        }
        
        internal static string FormatPrintPrefixPathLabel {
            get {
                return ResourceManager.GetString("FormatPrintPrefixPathLabel", resourceCulture);
            }
        }
        
        internal static string FormatRightLabel {
            get {
                return ResourceManager.GetString("FormatRightLabel", resourceCulture);
            }
        }
        
        internal static string FormatTextIndent {
            get {
                return ResourceManager.GetString("FormatTextIndent", resourceCulture);
            }
        }
        
        internal static string FormatTopLabel {
            get {
                return ResourceManager.GetString("FormatTopLabel", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LevelGeneralNameText {
            get {
                return ResourceManager.GetString("LevelGeneralNameText", resourceCulture);
            }
        }
        
        internal static string LevelPrefix {
            get {
                return ResourceManager.GetString("LevelPrefix", resourceCulture);
            }
        }
        
        internal static string LevelSmartPanelTitle {
            get {
                return ResourceManager.GetString("LevelSmartPanelTitle", resourceCulture);
            }
        }
        
        internal static string PaddingLabel {
            get {
                return ResourceManager.GetString("PaddingLabel", resourceCulture);
            }
        }
        
        internal static string StepAppearance {
            get {
                return ResourceManager.GetString("StepAppearance", resourceCulture);
            }
        }
        
        internal static string StepDataOutput {
            get {
                return ResourceManager.GetString("StepDataOutput", resourceCulture);
            }
        }
        
        internal static string StepFont {
            get {
                return ResourceManager.GetString("StepFont", resourceCulture);
            }
        }
        
        internal static string StepFormat {
            get {
                return ResourceManager.GetString("StepFormat", resourceCulture);
            }
        }
        
        internal static string StepGeneral {
            get {
                return ResourceManager.GetString("StepGeneral", resourceCulture);
            }
        }
        
        internal static string StepVisibility {
            get {
                return ResourceManager.GetString("StepVisibility", resourceCulture);
            }
        }
        
        internal static string TocLicenseBanner {
            get {
                return ResourceManager.GetString("TocLicenseBanner", resourceCulture);
            }
        }
        
        internal static string ToCSmartPanelTitle {
            get {
                return ResourceManager.GetString("ToCSmartPanelTitle", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
