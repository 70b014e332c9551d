namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextBoxSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextBoxSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.TextBoxSmartPanel", typeof(TextBoxSmartPanel).Assembly);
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
        
        internal static System.Drawing.Bitmap Appearance_32 {
            get {
                object obj = ResourceManager.GetObject("Appearance_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CharacterSpacing {
            get {
                return ResourceManager.GetString("CharacterSpacing", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelAlignmentPageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelAlignmentPageTitle", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelFontPageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelFontPageTitle", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string CheckBoxSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("CheckBoxSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DataOutput_16 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DataOutput_32 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DataRegion {
            get {
                return ResourceManager.GetString("DataRegion", resourceCulture);
            }
        }
        
        internal static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Font_16 {
            get {
                object obj = ResourceManager.GetObject("Font_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Font_32 {
            get {
                object obj = ResourceManager.GetObject("Font_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_16 {
            get {
                object obj = ResourceManager.GetObject("Format_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_32 {
            get {
                object obj = ResourceManager.GetObject("Format_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string HorizontalAlignment {
            get {
                return ResourceManager.GetString("HorizontalAlignment", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Interactive_Sort_16 {
            get {
                object obj = ResourceManager.GetObject("Interactive_Sort_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Interactive_Sort_32 {
            get {
                object obj = ResourceManager.GetObject("Interactive_Sort_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Justification {
            get {
                return ResourceManager.GetString("Justification", resourceCulture);
            }
        }
        
        internal static string MinCondenseRate {
            get {
                return ResourceManager.GetString("MinCondenseRate", resourceCulture);
            }
        }
        
        internal static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Navigation_16 {
            get {
                object obj = ResourceManager.GetObject("Navigation_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Navigation_32 {
            get {
                object obj = ResourceManager.GetObject("Navigation_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PaddingEditorTitle {
            get {
                return ResourceManager.GetString("PaddingEditorTitle", resourceCulture);
            }
        }
        
        internal static string RenderAs {
            get {
                return ResourceManager.GetString("RenderAs", resourceCulture);
            }
        }
        
        internal static string TextboxAngle {
            get {
                return ResourceManager.GetString("TextboxAngle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAlignmentPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAlignmentPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAlignmentTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAlignmentTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAppearanceSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAppearanceSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelDataOutputSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelDataOutputSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFontPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFontPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFontSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFontSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFontTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFontTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFormatPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFormatSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFormatSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFormatTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFormatTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelGeneralSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelGeneralSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelHomePageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelHomePageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelInteractiveSortPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelInteractiveSortPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelInteractiveSortSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelInteractiveSortSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelInteractiveSortTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelInteractiveSortTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelNavigationPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelNavigationSubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelNavigationSubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelNavigationTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelVisibilitySubTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelVisibilitySubTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelVisibilityTitle", resourceCulture);
            }
        }
        
        internal static string TextDirectionAndWritingModeTitle {
            get {
                return ResourceManager.GetString("TextDirectionAndWritingModeTitle", resourceCulture);
            }
        }
        
        internal static string VerticalAlignment {
            get {
                return ResourceManager.GetString("VerticalAlignment", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Visibility_32 {
            get {
                object obj = ResourceManager.GetObject("Visibility_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
