namespace GrapeCity.QuaveRen.AR.CSS
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CSSResources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CSSResources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.AR.CSS.CSSResources", typeof(CSSResources).Assembly);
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
        internal static string Default_FontFamily
        {
            get
            {
                return ResourceManager.GetString("Default_FontFamily", resourceCulture);
            }
        }
        internal static string Default_FontSize
        {
            get
            {
                return ResourceManager.GetString("Default_FontSize", resourceCulture);
            }
        }
        internal static string Heading1Style_FontFamily
        {
            get
            {
                return ResourceManager.GetString("Heading1Style_FontFamily", resourceCulture);
            }
        }
        internal static string Heading1Style_FontSize
        {
            get
            {
                return ResourceManager.GetString("Heading1Style_FontSize", resourceCulture);
            }
        }
        internal static string Heading1Style_FontStyle
        {
            get
            {
                return ResourceManager.GetString("Heading1Style_FontStyle", resourceCulture);
            }
        }
        internal static string Heading1Style_FontWeight
        {
            get
            {
                return ResourceManager.GetString("Heading1Style_FontWeight", resourceCulture);
            }
        }
        internal static string Heading1Style_Name
        {
            get
            {
                return ResourceManager.GetString("Heading1Style_Name", resourceCulture);
            }
        }
        internal static string Heading2Style_FontFamily
        {
            get
            {
                return ResourceManager.GetString("Heading2Style_FontFamily", resourceCulture);
            }
        }
        internal static string Heading2Style_FontSize
        {
            get
            {
                return ResourceManager.GetString("Heading2Style_FontSize", resourceCulture);
            }
        }
        internal static string Heading2Style_FontStyle
        {
            get
            {
                return ResourceManager.GetString("Heading2Style_FontStyle", resourceCulture);
            }
        }
        internal static string Heading2Style_FontWeight
        {
            get
            {
                return ResourceManager.GetString("Heading2Style_FontWeight", resourceCulture);
            }
        }
        internal static string Heading2Style_Name
        {
            get
            {
                return ResourceManager.GetString("Heading2Style_Name", resourceCulture);
            }
        }
        internal static string Heading3Style_FontFamily
        {
            get
            {
                return ResourceManager.GetString("Heading3Style_FontFamily", resourceCulture);
            }
        }
        internal static string Heading3Style_FontSize
        {
            get
            {
                return ResourceManager.GetString("Heading3Style_FontSize", resourceCulture);
            }
        }
        internal static string Heading3Style_FontStyle
        {
            get
            {
                return ResourceManager.GetString("Heading3Style_FontStyle", resourceCulture);
            }
        }
        internal static string Heading3Style_FontWeight
        {
            get
            {
                return ResourceManager.GetString("Heading3Style_FontWeight", resourceCulture);
            }
        }
        internal static string Heading3Style_Name
        {
            get
            {
                return ResourceManager.GetString("Heading3Style_Name", resourceCulture);
            }
        }
        internal static string NormalStyle_BackColor
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_BackColor", resourceCulture);
            }
        }
        internal static string NormalStyle_FontDecoration
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_FontDecoration", resourceCulture);
            }
        }
        internal static string NormalStyle_FontFamily
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_FontFamily", resourceCulture);
            }
        }
        internal static string NormalStyle_FontSize
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_FontSize", resourceCulture);
            }
        }
        internal static string NormalStyle_FontStyle
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_FontStyle", resourceCulture);
            }
        }
        internal static string NormalStyle_FontWeight
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_FontWeight", resourceCulture);
            }
        }
        internal static string NormalStyle_ForeColor
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_ForeColor", resourceCulture);
            }
        }
        internal static string NormalStyle_GdiCharSet
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_GdiCharSet", resourceCulture);
            }
        }
        internal static string NormalStyle_Name
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_Name", resourceCulture);
            }
        }
        internal static string NormalStyle_TextAlignment
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_TextAlignment", resourceCulture);
            }
        }
        internal static string NormalStyle_VerticalAlignment
        {
            get
            {
                return ResourceManager.GetString("NormalStyle_VerticalAlignment", resourceCulture);
            }
        }
    }
}
