namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts of the formatted text item's smart panel and wizard.
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class FormattedTextSmartPanel {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FormattedTextSmartPanel() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.FormattedTextSmartPanel", typeof(FormattedTextSmartPanel).Assembly);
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

        internal static global::System.Drawing.Bitmap DataOutput_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DataOutput_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap General_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("General_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Navigation_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Navigation_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Visibility_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Visibility_16", resourceCulture);
            }
        }

        internal static string EncodeMailMergeFields {
            get {
                return ResourceManager.GetString("EncodeMailMergeFields", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelAppearancePageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelAppearanceTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelDataOutputTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelGeneralPageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelGeneralTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelMailMergePageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelMailMergePageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelMailMergeTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelMailMergeTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelNavigationPageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelNavigationTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }

        internal static string FormattedTextSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("FormattedTextSmartPanelVisibilityTitle", resourceCulture);
            }
        }

        internal static string MailMergeField {
            get {
                return ResourceManager.GetString("MailMergeField", resourceCulture);
            }
        }

        internal static string MailMergeFieldSmartPanelTitle {
            get {
                return ResourceManager.GetString("MailMergeFieldSmartPanelTitle", resourceCulture);
            }
        }
    }
}
