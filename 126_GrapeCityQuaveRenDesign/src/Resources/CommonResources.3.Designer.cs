namespace GrapeCity.QuaveRen.Design.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class CommonResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Report has been updated. Save the changes?.
        /// </summary>
        internal static string EudUnsavedChangesMessage {
            get {
                return ResourceManager.GetString("EudUnsavedChangesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string EudUnsavedChangesTitle {
            get {
                return ResourceManager.GetString("EudUnsavedChangesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EvalBackground {
            get {
                object obj = ResourceManager.GetObject("EvalBackground", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string EventName {
            get {
                return ResourceManager.GetString("EventName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excel file path not specified.
        /// </summary>
        internal static string ExcelDataSourceNotFound {
            get {
                return ResourceManager.GetString("ExcelDataSourceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred during executing Action method. Error message: .
        /// </summary>
        internal static string ExecuteActionMethodError {
            get {
                return ResourceManager.GetString("ExecuteActionMethodError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExecuteAction.
        /// </summary>
        internal static string ExecuteActionParameterName {
            get {
                return ResourceManager.GetString("ExecuteActionParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exploded.
        /// </summary>
        internal static string Exploded {
            get {
                return ResourceManager.GetString("Exploded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        internal static string ExplorerTreeViewAdd {
            get {
                return ResourceManager.GetString("ExplorerTreeViewAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        internal static string ExplorerTreeViewDelete {
            get {
                return ResourceManager.GetString("ExplorerTreeViewDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show.
        /// </summary>
        internal static string ExplorerTreeViewShow {
            get {
                return ResourceManager.GetString("ExplorerTreeViewShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap expressionEditor {
            get {
                object obj = ResourceManager.GetObject("expressionEditor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string ExpressionEditorFormCancelButtonText {
            get {
                return ResourceManager.GetString("ExpressionEditorFormCancelButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        internal static string ExpressionEditorFormHelpButtonText {
            get {
                return ResourceManager.GetString("ExpressionEditorFormHelpButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accept.
        /// </summary>
        internal static string ExpressionEditorFormOKButtonText {
            get {
                return ResourceManager.GetString("ExpressionEditorFormOKButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression Editor.
        /// </summary>
        internal static string ExpressionEditorFormTitle {
            get {
                return ResourceManager.GetString("ExpressionEditorFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to fields.
        /// </summary>
        internal static string ExpressionFields {
            get {
                return ResourceManager.GetString("ExpressionFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression of non-boolean type.
        /// </summary>
        internal static string ExpressionOfNonBooleanType {
            get {
                return ResourceManager.GetString("ExpressionOfNonBooleanType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to create the actual command for the DataProvider..
        /// </summary>
        internal static string FailedToCreateCommandForDataProvider {
            get {
                return ResourceManager.GetString("FailedToCreateCommandForDataProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create the dataset..
        /// </summary>
        internal static string FailedToCreateDataSet {
            get {
                return ResourceManager.GetString("FailedToCreateDataSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to load type.
        /// </summary>
        internal static string FailedToLoadType {
            get {
                return ResourceManager.GetString("FailedToLoadType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to locate the report or a base report.
        /// </summary>
        internal static string FailedToLocateElement {
            get {
                return ResourceManager.GetString("FailedToLocateElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to save changes to the report file..
        /// </summary>
        internal static string FailedToSave {
            get {
                return ResourceManager.GetString("FailedToSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        internal static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap field {
            get {
                object obj = ResourceManager.GetObject("field", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to fields.
        /// </summary>
        internal static string Fields {
            get {
                return ResourceManager.GetString("Fields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FieldSelector {
            get {
                object obj = ResourceManager.GetObject("FieldSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string FieldValueHeader {
            get {
                return ResourceManager.GetString("FieldValueHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ...
        /// </summary>
        internal static string FileTypeEditor_Browse {
            get {
                return ResourceManager.GetString("FileTypeEditor_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ...
        /// </summary>
        internal static string FileTypeEditor_Expression {
            get {
                return ResourceManager.GetString("FileTypeEditor_Expression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string FilterExpressionHeader {
            get {
                return ResourceManager.GetString("FilterExpressionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operator.
        /// </summary>
        internal static string FilterOperatorHeader {
            get {
                return ResourceManager.GetString("FilterOperatorHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FixedPageCommandBar {
            get {
                object obj = ResourceManager.GetObject("FixedPageCommandBar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FixedPageCommandBarFlat {
            get {
                object obj = ResourceManager.GetObject("FixedPageCommandBarFlat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The argument does not contain a valid float point number..
        /// </summary>
        internal static string FloatTypeConverterArgumentError {
            get {
                return ResourceManager.GetString("FloatTypeConverterArgumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Folder {
            get {
                object obj = ResourceManager.GetObject("Folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap footer {
            get {
                object obj = ResourceManager.GetObject("footer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Footer.
        /// </summary>
        internal static string FooterTitle {
            get {
                return ResourceManager.GetString("FooterTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FormattedTextDesignerToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("FormattedTextDesignerToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Related information: &lt;a href=&quot;{0}&quot;&gt;{1}&lt;/a&gt;.
        /// </summary>
        internal static string FormattedTextHelpMessage {
            get {
                return ResourceManager.GetString("FormattedTextHelpMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A4 (297 x 210).
        /// </summary>
        internal static string FourAndHalf {
            get {
                return ResourceManager.GetString("FourAndHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to delete the page?.
        /// </summary>
        internal static string FplDeletePage {
            get {
                return ResourceManager.GetString("FplDeletePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Page.
        /// </summary>
        internal static string FplDeletePageTitle {
            get {
                return ResourceManager.GetString("FplDeletePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The current layout cannot be displayed on the designer surface E2217.
        /// </summary>
        internal static string FplTextBoxHasCanGrowSet {
            get {
                return ResourceManager.GetString("FplTextBoxHasCanGrowSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert from File....
        /// </summary>
        internal static string FromFileEditorAction {
            get {
                return ResourceManager.GetString("FromFileEditorAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Funnel.
        /// </summary>
        internal static string Funnel {
            get {
                return ResourceManager.GetString("Funnel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gantt.
        /// </summary>
        internal static string Gantt {
            get {
                return ResourceManager.GetString("Gantt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gauge.
        /// </summary>
        internal static string Gauge {
            get {
                return ResourceManager.GetString("Gauge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate Schema.
        /// </summary>
        internal static string GenerateSchema {
            get {
                return ResourceManager.GetString("GenerateSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting.
        /// </summary>
        internal static string GlobalSettings {
            get {
                return ResourceManager.GetString("GlobalSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B418721F-DBFD-42d4-AE45-31ED0BE5203E.
        /// </summary>
        internal static string GrabHandleGlyph {
            get {
                return ResourceManager.GetString("GrabHandleGlyph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GridDotIcon {
            get {
                object obj = ResourceManager.GetObject("GridDotIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GridEmptyIcon {
            get {
                object obj = ResourceManager.GetObject("GridEmptyIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GridLinesIcon {
            get {
                object obj = ResourceManager.GetObject("GridLinesIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableExtCustomComponent.
        /// </summary>
        internal static string GridOperationCaption {
            get {
                return ResourceManager.GetString("GridOperationCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The operation can not be Performed.
        /// </summary>
        internal static string GridOperationRollbackMessage {
            get {
                return ResourceManager.GetString("GridOperationRollbackMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GridSettings {
            get {
                object obj = ResourceManager.GetObject("GridSettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GroupEditor {
            get {
                object obj = ResourceManager.GetObject("GroupEditor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap groupFooter {
            get {
                object obj = ResourceManager.GetObject("groupFooter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap groupHeader {
            get {
                object obj = ResourceManager.GetObject("groupHeader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Hand1 {
            get {
                object obj = ResourceManager.GetObject("Hand1", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Hand2 {
            get {
                object obj = ResourceManager.GetObject("Hand2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap header {
            get {
                object obj = ResourceManager.GetObject("header", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Header.
        /// </summary>
        internal static string HeaderTitle {
            get {
                return ResourceManager.GetString("HeaderTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help Contexts.
        /// </summary>
        internal static string HelpContexts {
            get {
                return ResourceManager.GetString("HelpContexts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Library Item.
        /// </summary>
        internal static string HideLibraryItem {
            get {
                return ResourceManager.GetString("HideLibraryItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High-Low-Close.
        /// </summary>
        internal static string HighLowClose {
            get {
                return ResourceManager.GetString("HighLowClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High-Low-Open-Close.
        /// </summary>
        internal static string HighLowOpenClose {
            get {
                return ResourceManager.GetString("HighLowOpenClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed to find body tag in the source HTML.
        /// </summary>
        internal static string HtmlBodyNodeNotFound {
            get {
                return ResourceManager.GetString("HtmlBodyNodeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;All Image Files&gt;|png;jpg;jpeg;gif;tiff;bmp|Portable Network Graphics (*.png)|png|JPEG (*.jpg;*.jpeg)|jpg;jpeg|GIF (*.gif)|gif|TIFF (*.tiff)|tiff|Windows Bitmap (*.bmp)|bmp|Windows Media Photo(*.wdp)|wdp|Vector Image (*.svg)|svg;svgz.
        /// </summary>
        internal static string ImageFilesFilter {
            get {
                return ResourceManager.GetString("ImageFilesFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesCaptionIDE {
            get {
                object obj = ResourceManager.GetObject("ImagesCaptionIDE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesCaptionPlain {
            get {
                object obj = ResourceManager.GetObject("ImagesCaptionPlain", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesMenuControl {
            get {
                object obj = ResourceManager.GetObject("ImagesMenuControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesPopupMenu {
            get {
                object obj = ResourceManager.GetObject("ImagesPopupMenu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesTabbedGroups {
            get {
                object obj = ResourceManager.GetObject("ImagesTabbedGroups", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImagesTabControl {
            get {
                object obj = ResourceManager.GetObject("ImagesTabControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ImageToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ImageToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] IncrementalSearch {
            get {
                object obj = ResourceManager.GetObject("IncrementalSearch", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index is outside page range..
        /// </summary>
        internal static string IndexOutOfRange {
            get {
                return ResourceManager.GetString("IndexOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap InertButton {
            get {
                object obj = ResourceManager.GetObject("InertButton", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to maxLength should be larger than 0.
        /// </summary>
        internal static string InputFieldMaxLengthError {
            get {
                return ResourceManager.GetString("InputFieldMaxLengthError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cascading Style Sheet (*.css)|*.css;|All Files (*.*)|*.*.
        /// </summary>
        internal static string InsertStyleDialogFilter {
            get {
                return ResourceManager.GetString("InsertStyleDialogFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style Sheet Text.
        /// </summary>
        internal static string InsertStyleText {
            get {
                return ResourceManager.GetString("InsertStyleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Error.
        /// </summary>
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: &apos;{1}&apos; is not a valid value. {2}.
        /// </summary>
        internal static string Invalid_Grid_Value_Exception {
            get {
                return ResourceManager.GetString("Invalid_Grid_Value_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid border color.
        /// </summary>
        internal static string InvalidBorderColor {
            get {
                return ResourceManager.GetString("InvalidBorderColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid border style.
        /// </summary>
        internal static string InvalidBorderStyle {
            get {
                return ResourceManager.GetString("InvalidBorderStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid border width.
        /// </summary>
        internal static string InvalidBorderWidth {
            get {
                return ResourceManager.GetString("InvalidBorderWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The DataSetName name property should point to a valid dataset in the report..
        /// </summary>
        internal static string InvalidDataMember {
            get {
                return ResourceManager.GetString("InvalidDataMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The DataSetName specified is invalid..
        /// </summary>
        internal static string InvalidDataSetName {
            get {
                return ResourceManager.GetString("InvalidDataSetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The enum value is not valid.
        /// </summary>
        internal static string InvalidEnumValue {
            get {
                return ResourceManager.GetString("InvalidEnumValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid boolean value.
        /// </summary>
        internal static string InvalidExpressionBoolean {
            get {
                return ResourceManager.GetString("InvalidExpressionBoolean", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or contains a constant which is invalid HTML color literal.
        /// </summary>
        internal static string InvalidExpressionColor {
            get {
                return ResourceManager.GetString("InvalidExpressionColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid number.
        /// </summary>
        internal static string InvalidExpressionDouble {
            get {
                return ResourceManager.GetString("InvalidExpressionDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid enumeration value.
        /// </summary>
        internal static string InvalidExpressionEnumerator {
            get {
                return ResourceManager.GetString("InvalidExpressionEnumerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid string format.
        /// </summary>
        internal static string InvalidExpressionFormat {
            get {
                return ResourceManager.GetString("InvalidExpressionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression {0} is not valid in the connection string..
        /// </summary>
        internal static string InvalidExpressionInConnectionString {
            get {
                return ResourceManager.GetString("InvalidExpressionInConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid integer.
        /// </summary>
        internal static string InvalidExpressionInteger {
            get {
                return ResourceManager.GetString("InvalidExpressionInteger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to the circumscribed language.
        /// </summary>
        internal static string InvalidExpressionLanguage {
            get {
                return ResourceManager.GetString("InvalidExpressionLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to a valid Unit string.
        /// </summary>
        internal static string InvalidExpressionLength {
            get {
                return ResourceManager.GetString("InvalidExpressionLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or does not evaluate to valid NumeralLanguageVariant.
        /// </summary>
        internal static string InvalidExpressionNumeralVariant {
            get {
                return ResourceManager.GetString("InvalidExpressionNumeralVariant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expression is not defined or expressions do not evaluate to a valid string.
        /// </summary>
        internal static string InvalidExpressionString {
            get {
                return ResourceManager.GetString("InvalidExpressionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the source HTML is invalid..
        /// </summary>
        internal static string InvalidHTML {
            get {
                return ResourceManager.GetString("InvalidHTML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Image.
        /// </summary>
        internal static string InvalidImage {
            get {
                return ResourceManager.GetString("InvalidImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Integer value must be an integer in the range {0} to {1}.
        /// </summary>
        internal static string InvalidIntegerRange {
            get {
                return ResourceManager.GetString("InvalidIntegerRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be integer.
        /// </summary>
        internal static string InvalidIntegerValue {
            get {
                return ResourceManager.GetString("InvalidIntegerValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid JSON data..
        /// </summary>
        internal static string InvalidJsonData {
            get {
                return ResourceManager.GetString("InvalidJsonData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to get the document.
        /// </summary>
        internal static string InvalidJsonPath {
            get {
                return ResourceManager.GetString("InvalidJsonPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        internal static string InvalidJsonSchemaAction {
            get {
                return ResourceManager.GetString("InvalidJsonSchemaAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reason.
        /// </summary>
        internal static string InvalidJsonSchemaReason {
            get {
                return ResourceManager.GetString("InvalidJsonSchemaReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Argument must evaluate to a valid unit value..
        /// </summary>
        internal static string InvalidLengthArgument {
            get {
                return ResourceManager.GetString("InvalidLengthArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Unit.
        /// </summary>
        internal static string InvalidLengthUnit {
            get {
                return ResourceManager.GetString("InvalidLengthUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} must be between {1} mm and {2} mm..
        /// </summary>
        internal static string InvalidLengthUnitRange {
            get {
                return ResourceManager.GetString("InvalidLengthUnitRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifying a master report changes the language settings, so the property will not be changed..
        /// </summary>
        internal static string InvalidMasterReportDialogCaption {
            get {
                return ResourceManager.GetString("InvalidMasterReportDialogCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifying a master report changes the language settings of the report, so the property will not be changed.
        ///If you specify a master report, you should specify all the layout settings in the submaster report explicitly..
        /// </summary>
        internal static string InvalidMasterReportDialogText {
            get {
                return ResourceManager.GetString("InvalidMasterReportDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be integer or empty space..
        /// </summary>
        internal static string InvalidNullableInteger {
            get {
                return ResourceManager.GetString("InvalidNullableInteger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Query.
        /// </summary>
        internal static string InvalidQuery {
            get {
                return ResourceManager.GetString("InvalidQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No sections have been defined in this report. Add headers, footers, or a detail section before continuing..
        /// </summary>
        internal static string InvalidReportNoSections {
            get {
                return ResourceManager.GetString("InvalidReportNoSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Style Sheet.
        /// </summary>
        internal static string InvalidThemeFileCaption {
            get {
                return ResourceManager.GetString("InvalidThemeFileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for the following violations:
        ///    1. The file may be invalid and you need to check for embedded Json Tags.
        ///    2. The file might be corrupt or invalid..
        /// </summary>
        internal static string InvalidThemeFileText {
            get {
                return ResourceManager.GetString("InvalidThemeFileText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The page numbering may be inconsistent in the report. Use ExecutionTime and PageNumber either together or none at all. Correct the problem and click Run..
        /// </summary>
        internal static string InvalidUsingPageNumberReference {
            get {
                return ResourceManager.GetString("InvalidUsingPageNumberReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Xml.
        /// </summary>
        internal static string InvalidXmlAction {
            get {
                return ResourceManager.GetString("InvalidXmlAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Xml.
        /// </summary>
        internal static string InvalidXmlReason {
            get {
                return ResourceManager.GetString("InvalidXmlReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Zoom Value. Valid Zoom values are between 25 and 400 inclusive..
        /// </summary>
        internal static string InvalidZoomValue {
            get {
                return ResourceManager.GetString("InvalidZoomValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Json file invalid..
        /// </summary>
        internal static string JsonBodyInvalid {
            get {
                return ResourceManager.GetString("JsonBodyInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not properly locate json file in current directory..
        /// </summary>
        internal static string JsonDataPathInvalid {
            get {
                return ResourceManager.GetString("JsonDataPathInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Json Data Source.
        /// </summary>
        internal static string JsonDataSource {
            get {
                return ResourceManager.GetString("JsonDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Files (*.json)|*.json|All Files (*.*)|*.*.
        /// </summary>
        internal static string JsonFileTypeEditor_Filter {
            get {
                return ResourceManager.GetString("JsonFileTypeEditor_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Data File.
        /// </summary>
        internal static string JsonFileTypeEditor_OpenFileTitle {
            get {
                return ResourceManager.GetString("JsonFileTypeEditor_OpenFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Header already exists..
        /// </summary>
        internal static string JsonHeaderAlreadyExists {
            get {
                return ResourceManager.GetString("JsonHeaderAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JSON Query Designer.
        /// </summary>
        internal static string JsonQueryDesignerForm_Text {
            get {
                return ResourceManager.GetString("JsonQueryDesignerForm_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Related information: &lt;a href=&quot;{0}&quot;&gt;{1}&lt;/a&gt;.
        /// </summary>
        internal static string JsonSchemaHelpMessage {
            get {
                return ResourceManager.GetString("JsonSchemaHelpMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Troubleshooting options.
        /// </summary>
        internal static string JsonSchemaHelpMessageLinkPart {
            get {
                return ResourceManager.GetString("JsonSchemaHelpMessageLinkPart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kagi.
        /// </summary>
        internal static string Kagi {
            get {
                return ResourceManager.GetString("Kagi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report file does not contain {0} since it is not supported..
        /// </summary>
        internal static string KeywordNotSupported {
            get {
                return ResourceManager.GetString("KeywordNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accent Sensitivity.
        /// </summary>
        internal static string LabelAccentSensitivity {
            get {
                return ResourceManager.GetString("LabelAccentSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Case Sensitivity.
        /// </summary>
        internal static string LabelCaseSensitivity {
            get {
                return ResourceManager.GetString("LabelCaseSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collation.
        /// </summary>
        internal static string LabelCollation {
            get {
                return ResourceManager.GetString("LabelCollation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command Type.
        /// </summary>
        internal static string LabelCommandType {
            get {
                return ResourceManager.GetString("LabelCommandType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection String.
        /// </summary>
        internal static string LabelConnectionString {
            get {
                return ResourceManager.GetString("LabelConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credentials.
        /// </summary>
        internal static string LabelCredentials {
            get {
                return ResourceManager.GetString("LabelCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        internal static string LabelDataOptions {
            get {
                return ResourceManager.GetString("LabelDataOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Source.
        /// </summary>
        internal static string LabelDataSource {
            get {
                return ResourceManager.GetString("LabelDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Source Name.
        /// </summary>
        internal static string LabelDataSourceName {
            get {
                return ResourceManager.GetString("LabelDataSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields.
        /// </summary>
        internal static string LabelFields {
            get {
                return ResourceManager.GetString("LabelFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filters.
        /// </summary>
        internal static string LabelFilters {
            get {
                return ResourceManager.GetString("LabelFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        internal static string LabelGeneral {
            get {
                return ResourceManager.GetString("LabelGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kanatype Sensitivity.
        /// </summary>
        internal static string LabelKanatypeSensitivity {
            get {
                return ResourceManager.GetString("LabelKanatypeSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No credentials supplied.
        /// </summary>
        internal static string LabelNoCredentials {
            get {
                return ResourceManager.GetString("LabelNoCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameters.
        /// </summary>
        internal static string LabelParameters {
            get {
                return ResourceManager.GetString("LabelParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prompt for credentials.
        /// </summary>
        internal static string LabelPromptForCredentials {
            get {
                return ResourceManager.GetString("LabelPromptForCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query.
        /// </summary>
        internal static string LabelQuery {
            get {
                return ResourceManager.GetString("LabelQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query String.
        /// </summary>
        internal static string LabelQueryString {
            get {
                return ResourceManager.GetString("LabelQueryString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Contents.
        /// </summary>
        internal static string labelReportContents {
            get {
                return ResourceManager.GetString("labelReportContents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Fields.
        /// </summary>
        internal static string labelReportFields {
            get {
                return ResourceManager.GetString("labelReportFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Shared Data Source Reference.
        /// </summary>
        internal static string LabelSharedDataSource {
            get {
                return ResourceManager.GetString("LabelSharedDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Transaction.
        /// </summary>
        internal static string LabelSingleTransaction {
            get {
                return ResourceManager.GetString("LabelSingleTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout (seconds).
        /// </summary>
        internal static string LabelTimeout {
            get {
                return ResourceManager.GetString("LabelTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string LabelType {
            get {
                return ResourceManager.GetString("LabelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width Sensitivity.
        /// </summary>
        internal static string LabelWidthSensitivity {
            get {
                return ResourceManager.GetString("LabelWidthSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Authentication.
        /// </summary>
        internal static string LabelWindowsAuthentication {
            get {
                return ResourceManager.GetString("LabelWindowsAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Default&gt;.
        /// </summary>
        internal static string LanguageDefault {
            get {
                return ResourceManager.GetString("LanguageDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        internal static string LayerDataFieldVisibleColumnHeader {
            get {
                return ResourceManager.GetString("LayerDataFieldVisibleColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LayerList {
            get {
                object obj = ResourceManager.GetObject("LayerList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock.
        /// </summary>
        internal static string LayerLockColumnHeader {
            get {
                return ResourceManager.GetString("LayerLockColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer name can&apos;t be empty.
        /// </summary>
        internal static string LayerNameCanNotBeEmpty {
            get {
                return ResourceManager.GetString("LayerNameCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string LayerNameColumnHeader {
            get {
                return ResourceManager.GetString("LayerNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible per Zoom.
        /// </summary>
        internal static string LayerVisibilityColumnHeader {
            get {
                return ResourceManager.GetString("LayerVisibilityColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (None).
        /// </summary>
        internal static string LeafStaticMemberLabel {
            get {
                return ResourceManager.GetString("LeafStaticMemberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] LeftArrow {
            get {
                object obj = ResourceManager.GetObject("LeftArrow", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library.
        /// </summary>
        internal static string LibraryNodeName {
            get {
                return ResourceManager.GetString("LibraryNodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        internal static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LineChartSelector {
            get {
                object obj = ResourceManager.GetObject("LineChartSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LineToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("LineToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ListToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ListToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Error during loading layout. The following error occurred: &gt;.
        /// </summary>
        internal static string LoadLayoutError {
            get {
                return ResourceManager.GetString("LoadLayoutError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;No Layout&gt;.
        /// </summary>
        internal static string LoadLayoutString {
            get {
                return ResourceManager.GetString("LoadLayoutString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;External Layout&gt;.
        /// </summary>
        internal static string LoadLayoutString1 {
            get {
                return ResourceManager.GetString("LoadLayoutString1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Layout loaded on Design Time&gt;.
        /// </summary>
        internal static string LoadLayoutString2 {
            get {
                return ResourceManager.GetString("LoadLayoutString2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        internal static string MainMenuReport {
            get {
                return ResourceManager.GetString("MainMenuReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layers.
        /// </summary>
        internal static string MapDesigner_LayersAdornerLeftItemsLabel {
            get {
                return ResourceManager.GetString("MapDesigner_LayersAdornerLeftItemsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layers.
        /// </summary>
        internal static string MapDesigner_LayersAdornerText {
            get {
                return ResourceManager.GetString("MapDesigner_LayersAdornerText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified field name already exists..
        /// </summary>
        internal static string MapFieldDefinitionExists {
            get {
                return ResourceManager.GetString("MapFieldDefinitionExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized banner text shown on map controls.
        /// </summary>
        internal static string MapLicenseBanner {
            get {
                return ResourceManager.GetString("MapLicenseBanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MapToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("MapToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap margin_horz {
            get {
                object obj = ResourceManager.GetObject("margin_horz", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap margin_vert {
            get {
                object obj = ResourceManager.GetObject("margin_vert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master Report Files (*.mrdx)|*.mrdx; *.mrdlx|All Files (*.*)|*.*.
        /// </summary>
        internal static string MasterFilesFilter {
            get {
                return ResourceManager.GetString("MasterFilesFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master Report has invalid number of Sections for the submaster. 
        ///Here is the list of invalid sections: .
        /// </summary>
        internal static string MasterReportInvalidNumberOfSections {
            get {
                return ResourceManager.GetString("MasterReportInvalidNumberOfSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The master report referenced in this report does not exist..
        /// </summary>
        internal static string MasterReportNotFoundDialogMessage {
            get {
                return ResourceManager.GetString("MasterReportNotFoundDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MatrixToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("MatrixToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The members will display as empty cells..
        /// </summary>
        internal static string MemberHiddenDescription {
            get {
                return ResourceManager.GetString("MemberHiddenDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can toggle the visibility of the group..
        /// </summary>
        internal static string MemberToggleItemDescription {
            get {
                return ResourceManager.GetString("MemberToggleItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align to Grid.
        /// </summary>
        internal static string menuAlignToGrid {
            get {
                return ResourceManager.GetString("menuAlignToGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bring to Front.
        /// </summary>
        internal static string menuBringtoFront {
            get {
                return ResourceManager.GetString("menuBringtoFront", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MenuControl {
            get {
                object obj = ResourceManager.GetObject("MenuControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Copy.
        /// </summary>
        internal static string menuCopy {
            get {
                return ResourceManager.GetString("menuCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Report Part....
        /// </summary>
        internal static string MenuCreateReportPart {
            get {
                return ResourceManager.GetString("MenuCreateReportPart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cu&amp;t.
        /// </summary>
        internal static string menuCut {
            get {
                return ResourceManager.GetString("menuCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Delete.
        /// </summary>
        internal static string menuDelete {
            get {
                return ResourceManager.GetString("menuDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Edit.
        /// </summary>
        internal static string menuEdit {
            get {
                return ResourceManager.GetString("menuEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For&amp;mat Borders.
        /// </summary>
        internal static string menuFormatBorder {
            get {
                return ResourceManager.GetString("menuFormatBorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Insert.
        /// </summary>
        internal static string menuInsert {
            get {
                return ResourceManager.GetString("menuInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Field.
        /// </summary>
        internal static string menuInsertField {
            get {
                return ResourceManager.GetString("menuInsertField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Group Header/Footer.
        /// </summary>
        internal static string menuInsertGroupHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertGroupHeaderFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Page Header/Footer.
        /// </summary>
        internal static string menuInsertPageHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertPageHeaderFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Report Header/Footer.
        /// </summary>
        internal static string menuInsertReportHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertReportHeaderFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line &amp;Up Icons.
        /// </summary>
        internal static string menuLineUpIcons {
            get {
                return ResourceManager.GetString("menuLineUpIcons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Lock Controls.
        /// </summary>
        internal static string menuLockControls {
            get {
                return ResourceManager.GetString("menuLockControls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Style Sheet as Embedded.
        /// </summary>
        internal static string MenuOpenEmbededStyleSheet {
            get {
                return ResourceManager.GetString("MenuOpenEmbededStyleSheet", resourceCulture);
            }
        }
    }
}
