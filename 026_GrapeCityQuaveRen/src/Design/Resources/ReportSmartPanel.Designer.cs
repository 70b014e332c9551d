namespace GrapeCity.QuaveRen.Design.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ReportSmartPanel
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportSmartPanel()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.ReportSmartPanel", typeof(ReportSmartPanel).Assembly);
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

        internal static global::System.Drawing.Bitmap Appearance_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Appearance_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_32
        {
            get
            {
                object obj = ResourceManager.GetObject("Appearance_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Assemblies
        {
            get
            {
                return ResourceManager.GetString("Assemblies", resourceCulture);
            }
        }
        
        internal static string AssemblyColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("AssemblyColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string Attributes
        {
            get
            {
                return ResourceManager.GetString("Attributes", resourceCulture);
            }
        }
        
        internal static string Author
        {
            get
            {
                return ResourceManager.GetString("Author", resourceCulture);
            }
        }
        
        internal static string AutoRefresh
        {
            get
            {
                return ResourceManager.GetString("AutoRefresh", resourceCulture);
            }
        }
        
        internal static string BottomMargin
        {
            get
            {
                return ResourceManager.GetString("BottomMargin", resourceCulture);
            }
        }
        
        internal static string BottomPadding
        {
            get
            {
                return ResourceManager.GetString("BottomPadding", resourceCulture);
            }
        }
        
        internal static string CentimetersUnit
        {
            get
            {
                return ResourceManager.GetString("CentimetersUnit", resourceCulture);
            }
        }
        
        internal static string Classes
        {
            get
            {
                return ResourceManager.GetString("Classes", resourceCulture);
            }
        }
        
        internal static string ClassNameColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("ClassNameColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string Columns
        {
            get
            {
                return ResourceManager.GetString("Columns", resourceCulture);
            }
        }
        
        internal static string ConsumeWhiteSpace
        {
            get
            {
                return ResourceManager.GetString("ConsumeWhiteSpace", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Data_Output_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Data_Output_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Data_Output_32
        {
            get
            {
                object obj = ResourceManager.GetObject("Data_Output_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DataSchema
        {
            get
            {
                return ResourceManager.GetString("DataSchema", resourceCulture);
            }
        }
        
        internal static string DataTransform
        {
            get
            {
                return ResourceManager.GetString("DataTransform", resourceCulture);
            }
        }
        
        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string DrawGrid
        {
            get
            {
                return ResourceManager.GetString("DrawGrid", resourceCulture);
            }
        }
        
        internal static string Elements
        {
            get
            {
                return ResourceManager.GetString("Elements", resourceCulture);
            }
        }
        
        internal static string EmbbeddedImageNameColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("EmbbeddedImageNameColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string EmbeddedImageImageDataColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("EmbeddedImageImageDataColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string EmbeddedImageMIMETypeColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("EmbeddedImageMIMETypeColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string EmbeddedImages
        {
            get
            {
                return ResourceManager.GetString("EmbeddedImages", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap General_16
        {
            get
            {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap General_32
        {
            get
            {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Grid
        {
            get
            {
                return ResourceManager.GetString("Grid", resourceCulture);
            }
        }
        
        internal static string GridSpacing
        {
            get
            {
                return ResourceManager.GetString("GridSpacing", resourceCulture);
            }
        }
        
        internal static string InchesUnit
        {
            get
            {
                return ResourceManager.GetString("InchesUnit", resourceCulture);
            }
        }
        
        internal static string InstanceNameColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("InstanceNameColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string LabelColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("LabelColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string LeftMargin
        {
            get
            {
                return ResourceManager.GetString("LeftMargin", resourceCulture);
            }
        }
        
        internal static string LeftPadding
        {
            get
            {
                return ResourceManager.GetString("LeftPadding", resourceCulture);
            }
        }
        
        internal static string NumberOfColumns
        {
            get
            {
                return ResourceManager.GetString("NumberOfColumns", resourceCulture);
            }
        }
        
        internal static string PageFooter
        {
            get
            {
                return ResourceManager.GetString("PageFooter", resourceCulture);
            }
        }
        
        internal static string PageHeader
        {
            get
            {
                return ResourceManager.GetString("PageHeader", resourceCulture);
            }
        }
        
        internal static string PageHeight
        {
            get
            {
                return ResourceManager.GetString("PageHeight", resourceCulture);
            }
        }
        
        internal static string PageLayout
        {
            get
            {
                return ResourceManager.GetString("PageLayout", resourceCulture);
            }
        }
        
        internal static string PageWidth
        {
            get
            {
                return ResourceManager.GetString("PageWidth", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Parameters_32
        {
            get
            {
                object obj = ResourceManager.GetObject("Parameters_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PreviewPages
        {
            get
            {
                return ResourceManager.GetString("PreviewPages", resourceCulture);
            }
        }
        
        internal static string PrintOnFirstPage
        {
            get
            {
                return ResourceManager.GetString("PrintOnFirstPage", resourceCulture);
            }
        }
        
        internal static string PrintOnLastPage
        {
            get
            {
                return ResourceManager.GetString("PrintOnLastPage", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap References_16
        {
            get
            {
                object obj = ResourceManager.GetObject("References_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap References_32
        {
            get
            {
                object obj = ResourceManager.GetObject("References_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RenderTextboxesAs
        {
            get
            {
                return ResourceManager.GetString("RenderTextboxesAs", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelAppearancePageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelAppearanceSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelAppearanceSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelAppearanceTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelDataOutputPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelDataOutputSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelDataOutputSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelDataOutputTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelGeneralPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelGeneralSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelGeneralSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelGeneralTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelHomePageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelHomePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersDefaultValuesPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersDefaultValuesPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersGeneralPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelParametersValidValuesPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelParametersValidValuesPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelReferencesPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelReferencesPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelReferencesSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelReferencesSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelReferencesTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelReferencesTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelResourcesPageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelResourcesPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelResourcesSubtitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelResourcesSubtitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelResourcesTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelResourcesTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelThemePageTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelThemePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportSmartPanelThemeTitle
        {
            get
            {
                return ResourceManager.GetString("ReportSmartPanelThemeTitle", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Resources_32
        {
            get
            {
                object obj = ResourceManager.GetObject("Resources_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RightMargin
        {
            get
            {
                return ResourceManager.GetString("RightMargin", resourceCulture);
            }
        }
        
        internal static string RightPadding
        {
            get
            {
                return ResourceManager.GetString("RightPadding", resourceCulture);
            }
        }
        
        internal static string RulerUnits
        {
            get
            {
                return ResourceManager.GetString("RulerUnits", resourceCulture);
            }
        }
        
        internal static string Seconds
        {
            get
            {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        internal static string SnapToGrid
        {
            get
            {
                return ResourceManager.GetString("SnapToGrid", resourceCulture);
            }
        }
        
        internal static string SnapToLines
        {
            get
            {
                return ResourceManager.GetString("SnapToLines", resourceCulture);
            }
        }
        
        internal static string Spacing
        {
            get
            {
                return ResourceManager.GetString("Spacing", resourceCulture);
            }
        }
        
        internal static string StartPageNumber
        {
            get
            {
                return ResourceManager.GetString("StartPageNumber", resourceCulture);
            }
        }
        
        internal static string StyleSheetSource
        {
            get
            {
                return ResourceManager.GetString("StyleSheetSource", resourceCulture);
            }
        }
        
        internal static string StyleSheetValue
        {
            get
            {
                return ResourceManager.GetString("StyleSheetValue", resourceCulture);
            }
        }
        
        internal static string TopMargin
        {
            get
            {
                return ResourceManager.GetString("TopMargin", resourceCulture);
            }
        }
        
        internal static string TopPadding
        {
            get
            {
                return ResourceManager.GetString("TopPadding", resourceCulture);
            }
        }
        
        internal static string UnableToReadTheme
        {
            get
            {
                return ResourceManager.GetString("UnableToReadTheme", resourceCulture);
            }
        }
        
        internal static string ValueColumnHeaderText
        {
            get
            {
                return ResourceManager.GetString("ValueColumnHeaderText", resourceCulture);
            }
        }
    }
}
