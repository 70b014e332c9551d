namespace GrapeCity.QuaveRen.Design.Resources;

internal partial class CommonResources {

    internal static global::System.Drawing.Bitmap validate {
        get {
            object obj = ResourceManager.GetObject("validate", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static string ValidateQueryErrorTitle {
        get {
            return ResourceManager.GetString("ValidateQueryErrorTitle", resourceCulture);
        }
    }

    internal static string ValidationCaption {
        get {
            return ResourceManager.GetString("ValidationCaption", resourceCulture);
        }
    }

    internal static string ValidationErrorHeader {
        get {
            return ResourceManager.GetString("ValidationErrorHeader", resourceCulture);
        }
    }

    internal static string ValueBlank {
        get {
            return ResourceManager.GetString("ValueBlank", resourceCulture);
        }
    }

    internal static string ValueExpression {
        get {
            return ResourceManager.GetString("ValueExpression", resourceCulture);
        }
    }

    internal static string ViewportViewBindingField {
        get {
            return ResourceManager.GetString("ViewportViewBindingField", resourceCulture);
        }
    }

    internal static string ViewportViewBindingFieldTemplate {
        get {
            return ResourceManager.GetString("ViewportViewBindingFieldTemplate", resourceCulture);
        }
    }

    internal static global::System.Drawing.Bitmap wait {
        get {
            object obj = ResourceManager.GetObject("wait", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static global::System.Drawing.Bitmap WaitNotification {
        get {
            object obj = ResourceManager.GetObject("WaitNotification", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static string WarningCaption {
        get {
            return ResourceManager.GetString("WarningCaption", resourceCulture);
        }
    }

    internal static string WarningReportIsNotOpen {
        get {
            return ResourceManager.GetString("WarningReportIsNotOpen", resourceCulture);
        }
    }

    internal static global::System.Drawing.Bitmap Web_Colors {
        get {
            object obj = ResourceManager.GetObject("Web_Colors", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static global::System.Drawing.Bitmap WizardControl {
        get {
            object obj = ResourceManager.GetObject("WizardControl", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static global::System.Drawing.Bitmap WizardPicture {
        get {
            object obj = ResourceManager.GetObject("WizardPicture", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    internal static string XlsExportDesc {
        get {
            return ResourceManager.GetString("XlsExportDesc", resourceCulture);
        }
    }

    internal static string XlsFilesFilter {
        get {
            return ResourceManager.GetString("XlsFilesFilter", resourceCulture);
        }
    }

    internal static string XMLDataSource {
        get {
            return ResourceManager.GetString("XMLDataSource", resourceCulture);
        }
    }

    internal static string XmlFileTypeEditor_Filter {
        get {
            return ResourceManager.GetString("XmlFileTypeEditor_Filter", resourceCulture);
        }
    }

    internal static string XmlFileTypeEditor_OpenFileTitle {
        get {
            return ResourceManager.GetString("XmlFileTypeEditor_OpenFileTitle", resourceCulture);
        }
    }

    internal static string XmlIsNotAccessibleReason {
        get {
            return ResourceManager.GetString("XmlIsNotAccessibleReason", resourceCulture);
        }
    }

    internal static string XmlIsNotAccissibleAction {
        get {
            return ResourceManager.GetString("XmlIsNotAccissibleAction", resourceCulture);
        }
    }

    internal static string XsltFileTypeEditor_Filter {
        get {
            return ResourceManager.GetString("XsltFileTypeEditor_Filter", resourceCulture);
        }
    }

    internal static string XsltFileTypeEditor_OpenFileTitle {
        get {
            return ResourceManager.GetString("XsltFileTypeEditor_OpenFileTitle", resourceCulture);
        }
    }

    internal static string Zoom {
        get {
            return ResourceManager.GetString("Zoom", resourceCulture);
        }
    }

    internal static string ZoomIn {
        get {
            return ResourceManager.GetString("ZoomIn", resourceCulture);
        }
    }

    internal static string ZoomOut {
        get {
            return ResourceManager.GetString("ZoomOut", resourceCulture);
        }
    }
}
