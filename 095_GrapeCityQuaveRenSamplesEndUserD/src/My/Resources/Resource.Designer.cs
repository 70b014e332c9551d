namespace GrapeCity.QuaveRen.Samples.EndUserDesigner.My.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Samples.EndUserDesigner.Resource", typeof(Resource).Assembly);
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
        
        internal static System.Drawing.Icon arLogo_32 {
            get {
                object obj = ResourceManager.GetObject("arLogo_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdNewReport {
            get {
                object obj = ResourceManager.GetObject("CmdNewReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdOpen {
            get {
                object obj = ResourceManager.GetObject("CmdOpen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdOpenFromServer {
            get {
                object obj = ResourceManager.GetObject("CmdOpenFromServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdSave {
            get {
                object obj = ResourceManager.GetObject("CmdSave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdSaveAs {
            get {
                object obj = ResourceManager.GetObject("CmdSaveAs", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CmdSaveToServer {
            get {
                object obj = ResourceManager.GetObject("CmdSaveToServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DisableShortcutsText {
            get {
                return ResourceManager.GetString("DisableShortcutsText", resourceCulture);
            }
        }
        
        internal static string Excel2007FileName {
            get {
                return ResourceManager.GetString("Excel2007FileName", resourceCulture);
            }
        }
        
        internal static string Excel2007Filter {
            get {
                return ResourceManager.GetString("Excel2007Filter", resourceCulture);
            }
        }
        
        internal static string ExcelFileName {
            get {
                return ResourceManager.GetString("ExcelFileName", resourceCulture);
            }
        }
        
        internal static string ExcelFilter {
            get {
                return ResourceManager.GetString("ExcelFilter", resourceCulture);
            }
        }
        
        internal static string ExitText {
            get {
                return ResourceManager.GetString("ExitText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject("export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ExportCompleteString {
            get {
                return ResourceManager.GetString("ExportCompleteString", resourceCulture);
            }
        }
        
        internal static string ExportText {
            get {
                return ResourceManager.GetString("ExportText", resourceCulture);
            }
        }
        
        internal static string HTMLFileName {
            get {
                return ResourceManager.GetString("HTMLFileName", resourceCulture);
            }
        }
        
        internal static string HTMLFilter {
            get {
                return ResourceManager.GetString("HTMLFilter", resourceCulture);
            }
        }
        
        internal static string ImageFileName {
            get {
                return ResourceManager.GetString("ImageFileName", resourceCulture);
            }
        }
        
        internal static string ImageFilter {
            get {
                return ResourceManager.GetString("ImageFilter", resourceCulture);
            }
        }
        
        internal static string InvalidFileText {
            get {
                return ResourceManager.GetString("InvalidFileText", resourceCulture);
            }
        }
        
        internal static string LoadFromServer {
            get {
                return ResourceManager.GetString("LoadFromServer", resourceCulture);
            }
        }
        
        internal static string NewText {
            get {
                return ResourceManager.GetString("NewText", resourceCulture);
            }
        }
        
        internal static string OpenFileFilter {
            get {
                return ResourceManager.GetString("OpenFileFilter", resourceCulture);
            }
        }
        
        internal static string OpenText {
            get {
                return ResourceManager.GetString("OpenText", resourceCulture);
            }
        }
        
        internal static string PageExcelRE {
            get {
                return ResourceManager.GetString("PageExcelRE", resourceCulture);
            }
        }
        
        internal static string PageExcelString {
            get {
                return ResourceManager.GetString("PageExcelString", resourceCulture);
            }
        }
        
        internal static string PageHTMLString {
            get {
                return ResourceManager.GetString("PageHTMLString", resourceCulture);
            }
        }
        
        internal static string PageImageString {
            get {
                return ResourceManager.GetString("PageImageString", resourceCulture);
            }
        }
        
        internal static string PagePDFString {
            get {
                return ResourceManager.GetString("PagePDFString", resourceCulture);
            }
        }
        
        internal static string PageRDFString {
            get {
                return ResourceManager.GetString("PageRDFString", resourceCulture);
            }
        }
        
        internal static string PageReportFilter {
            get {
                return ResourceManager.GetString("PageReportFilter", resourceCulture);
            }
        }
        
        internal static string PageTransformationDeviceString {
            get {
                return ResourceManager.GetString("PageTransformationDeviceString", resourceCulture);
            }
        }
        
        internal static string PageWordString {
            get {
                return ResourceManager.GetString("PageWordString", resourceCulture);
            }
        }
        
        internal static string PageXMLString {
            get {
                return ResourceManager.GetString("PageXMLString", resourceCulture);
            }
        }
        
        internal static string PDFFileName {
            get {
                return ResourceManager.GetString("PDFFileName", resourceCulture);
            }
        }
        
        internal static string PDFFilter {
            get {
                return ResourceManager.GetString("PDFFilter", resourceCulture);
            }
        }
        
        internal static string RDFFileName {
            get {
                return ResourceManager.GetString("RDFFileName", resourceCulture);
            }
        }
        
        internal static string RdfFilter {
            get {
                return ResourceManager.GetString("RdfFilter", resourceCulture);
            }
        }
        
        internal static string RDLReportFilter {
            get {
                return ResourceManager.GetString("RDLReportFilter", resourceCulture);
            }
        }
        
        internal static string RDLReportFilterMaster {
            get {
                return ResourceManager.GetString("RDLReportFilterMaster", resourceCulture);
            }
        }
        
        internal static string RdlxFilter {
            get {
                return ResourceManager.GetString("RdlxFilter", resourceCulture);
            }
        }
        
        internal static string ReportDirtyMessage {
            get {
                return ResourceManager.GetString("ReportDirtyMessage", resourceCulture);
            }
        }
        
        internal static string RtfFileName {
            get {
                return ResourceManager.GetString("RtfFileName", resourceCulture);
            }
        }
        
        internal static string RtfFilter {
            get {
                return ResourceManager.GetString("RtfFilter", resourceCulture);
            }
        }
        
        internal static string SaveAsText {
            get {
                return ResourceManager.GetString("SaveAsText", resourceCulture);
            }
        }
        
        internal static string SaveText {
            get {
                return ResourceManager.GetString("SaveText", resourceCulture);
            }
        }
        
        internal static string SaveToServer {
            get {
                return ResourceManager.GetString("SaveToServer", resourceCulture);
            }
        }
        
        internal static string SectionExcelString {
            get {
                return ResourceManager.GetString("SectionExcelString", resourceCulture);
            }
        }
        
        internal static string SectionHTMLString {
            get {
                return ResourceManager.GetString("SectionHTMLString", resourceCulture);
            }
        }
        
        internal static string SectionPDFString {
            get {
                return ResourceManager.GetString("SectionPDFString", resourceCulture);
            }
        }
        
        internal static string SectionPlainTextString {
            get {
                return ResourceManager.GetString("SectionPlainTextString", resourceCulture);
            }
        }
        
        internal static string SectionReportFilter {
            get {
                return ResourceManager.GetString("SectionReportFilter", resourceCulture);
            }
        }
        
        internal static string SectionRTFString {
            get {
                return ResourceManager.GetString("SectionRTFString", resourceCulture);
            }
        }
        
        internal static string SectionTIFFString {
            get {
                return ResourceManager.GetString("SectionTIFFString", resourceCulture);
            }
        }
        
        internal static string TextFileName {
            get {
                return ResourceManager.GetString("TextFileName", resourceCulture);
            }
        }
        
        internal static string TextFilter {
            get {
                return ResourceManager.GetString("TextFilter", resourceCulture);
            }
        }
        
        internal static string TiffFileName {
            get {
                return ResourceManager.GetString("TiffFileName", resourceCulture);
            }
        }
        
        internal static string TiffFilter {
            get {
                return ResourceManager.GetString("TiffFilter", resourceCulture);
            }
        }
        
        internal static string ToolBoxData {
            get {
                return ResourceManager.GetString("ToolBoxData", resourceCulture);
            }
        }
        
        internal static string Word2007FileName {
            get {
                return ResourceManager.GetString("Word2007FileName", resourceCulture);
            }
        }
        
        internal static string Word2007Filter {
            get {
                return ResourceManager.GetString("Word2007Filter", resourceCulture);
            }
        }
        
        internal static string WordFileName {
            get {
                return ResourceManager.GetString("WordFileName", resourceCulture);
            }
        }
        
        internal static string WordFilter {
            get {
                return ResourceManager.GetString("WordFilter", resourceCulture);
            }
        }
        
        internal static string XMLFileName {
            get {
                return ResourceManager.GetString("XMLFileName", resourceCulture);
            }
        }
        
        internal static string XmlFilter {
            get {
                return ResourceManager.GetString("XmlFilter", resourceCulture);
            }
        }
        
        internal static string DirtySign {
            get {
                return ResourceManager.GetString("DirtySign", resourceCulture);
            }
        }
        
        internal static string DefaultReportNameRpx {
            get {
                return ResourceManager.GetString("DefaultReportNameRpx", resourceCulture);
            }
        }
        
        internal static string DefaultReportNameRdlx {
            get {
                return ResourceManager.GetString("DefaultReportNameRdlx", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
