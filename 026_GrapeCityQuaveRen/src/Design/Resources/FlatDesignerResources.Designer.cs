namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts of the flat designer (its new-report dialog, layer list and reports library).
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class FlatDesignerResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FlatDesignerResources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.FlatDesignerResources", typeof(FlatDesignerResources).Assembly);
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

        internal static global::System.Drawing.Bitmap AddButtonIcon {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AddButtonIcon", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap BringToFront {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("BringToFront", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap CheckBox {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CheckBox", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap PageReport {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("PageReport", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap RemoveButtonIcon {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("RemoveButtonIcon", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ReportsLibrary {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ReportsLibrary", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap SectionReport {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SectionReport", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap SendToBack {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SendToBack", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap UncheckedCheckBox {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("UncheckedCheckBox", resourceCulture);
            }
        }

        internal static string NewReportDialogPageButtonCaption {
            get {
                return ResourceManager.GetString("NewReportDialogPageButtonCaption", resourceCulture);
            }
        }

        internal static string NewReportDialogPageButtonDescription {
            get {
                return ResourceManager.GetString("NewReportDialogPageButtonDescription", resourceCulture);
            }
        }

        internal static string NewReportDialogRdlButtonCaption {
            get {
                return ResourceManager.GetString("NewReportDialogRdlButtonCaption", resourceCulture);
            }
        }

        internal static string NewReportDialogRdlButtonDescription {
            get {
                return ResourceManager.GetString("NewReportDialogRdlButtonDescription", resourceCulture);
            }
        }

        internal static string NewReportDialogSectionButtonCaption {
            get {
                return ResourceManager.GetString("NewReportDialogSectionButtonCaption", resourceCulture);
            }
        }

        internal static string NewReportDialogSectionButtonDescription {
            get {
                return ResourceManager.GetString("NewReportDialogSectionButtonDescription", resourceCulture);
            }
        }

        internal static string NewReportQuestion {
            get {
                return ResourceManager.GetString("NewReportQuestion", resourceCulture);
            }
        }

        internal static string NewReportTitle {
            get {
                return ResourceManager.GetString("NewReportTitle", resourceCulture);
            }
        }

        internal static string ReportTypesLinkText {
            get {
                return ResourceManager.GetString("ReportTypesLinkText", resourceCulture);
            }
        }

        internal static string ReportTypesUrl {
            get {
                return ResourceManager.GetString("ReportTypesUrl", resourceCulture);
            }
        }
    }
}
