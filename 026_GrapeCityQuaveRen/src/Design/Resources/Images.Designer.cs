namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// The designer's command and report explorer node images. The table itself is not in the sources: it is read
    /// by this name like the other designer tables.
    /// </summary>
    internal class Images {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Images() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.Images", typeof(Images).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap CmdActualSize {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdActualSize", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignBottom {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignBottom", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignHorizontalCenters {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignHorizontalCenters", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignLeft {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignLeft", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignRight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignRight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignToGrid {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignToGrid", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignTop {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignTop", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdAlignVerticalCenters {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdAlignVerticalCenters", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBackColor {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBackColor", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBold {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBold", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBottomBorder {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBottomBorder", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBoundFields {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBoundFields", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBringToFront {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBringToFront", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdBullets {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdBullets", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdCodeTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdCodeTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdControl {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdControl", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdCopy {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdCopy", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdCsvTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdCsvTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdCut {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdCut", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdDataSetDataSource {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdDataSetDataSource", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdDataViewDataSource {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdDataViewDataSource", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdDelete {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdDelete", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdDesignerTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdDesignerTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdEmbededImages {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdEmbededImages", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdField {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdField", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdFields {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdFields", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdForeColor {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdForeColor", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdHorizSpaceConcatenate {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdHorizSpaceConcatenate", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdHorizSpaceDecrease {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdHorizSpaceDecrease", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdHorizSpaceIncrease {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdHorizSpaceIncrease", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdHorizSpaceMakeEqual {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdHorizSpaceMakeEqual", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdIndent {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdIndent", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdItalic {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdItalic", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdLeftBorder {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdLeftBorder", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdMouseModePan {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdMouseModePan", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdMouseModeSelect {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdMouseModeSelect", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdNewReport {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdNewReport", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdNoBorders {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdNoBorders", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdOdbcTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdOdbcTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdOleDbTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdOleDbTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdOpen {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdOpen", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdOutBorders {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdOutBorders", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdOutdent {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdOutdent", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdPageFooter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdPageFooter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdPageHeader {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdPageHeader", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdParameter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdParameter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdParameters {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdParameters", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdPaste {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdPaste", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdPreviewTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdPreviewTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdProperties {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdProperties", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdQuaveRenDataSource {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdQuaveRenDataSource", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdRedo {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdRedo", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdReport {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdReport", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdReportParams {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdReportParams", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdReportProperties {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdReportProperties", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdRightBorder {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdRightBorder", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSave {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSave", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSection {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSection", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSelectAll {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSelectAll", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSendToBack {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSendToBack", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSetMasterReport {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSetMasterReport", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSizeToControl {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSizeToControl", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSizeToControlHeight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSizeToControlHeight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSizeToControlWidth {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSizeToControlWidth", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSizeToGrid {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSizeToGrid", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdSqlTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdSqlTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdStyleSheetEditor {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdStyleSheetEditor", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdTextAlignCenter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdTextAlignCenter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdTextAlignJustify {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdTextAlignJustify", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdTextAlignLeft {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdTextAlignLeft", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdTextAlignRight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdTextAlignRight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdTopBorder {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdTopBorder", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdUnboundTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdUnboundTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdUnderline {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdUnderline", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdUndo {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdUndo", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdVertSpaceConcatenate {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdVertSpaceConcatenate", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdVertSpaceDecrease {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdVertSpaceDecrease", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdVertSpaceIncrease {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdVertSpaceIncrease", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdVertSpaceMakeEqual {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdVertSpaceMakeEqual", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdXmlArrow {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdXmlArrow", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdXmlAttribute {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdXmlAttribute", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdXmlDocument {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdXmlDocument", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdXmlNode {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdXmlNode", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdXmlTab {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdXmlTab", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdZoomIn {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdZoomIn", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CmdZoomOut {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CmdZoomOut", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Info {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Info", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap NodeDataSource {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NodeDataSource", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap NodeDocumentOutline {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NodeDocumentOutline", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap NodeReportPage {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("NodeReportPage", resourceCulture);
            }
        }
    }
}
