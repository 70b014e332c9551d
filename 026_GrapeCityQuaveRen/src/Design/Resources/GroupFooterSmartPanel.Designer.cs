namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts of the group footer wizard.
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class GroupFooterSmartPanel {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal GroupFooterSmartPanel() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.GroupFooterSmartPanel", typeof(GroupFooterSmartPanel).Assembly);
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

        internal static global::System.Drawing.Bitmap Appearance_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Appearance_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap General_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("General_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Layout_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Layout_16", resourceCulture);
            }
        }

        internal static string GroupFooterAppearancePageTitle {
            get {
                return ResourceManager.GetString("GroupFooterAppearancePageTitle", resourceCulture);
            }
        }

        internal static string GroupFooterAppearanceTitle {
            get {
                return ResourceManager.GetString("GroupFooterAppearanceTitle", resourceCulture);
            }
        }

        internal static string GroupFooterGeneralPageTitle {
            get {
                return ResourceManager.GetString("GroupFooterGeneralPageTitle", resourceCulture);
            }
        }

        internal static string GroupFooterGeneralTitle {
            get {
                return ResourceManager.GetString("GroupFooterGeneralTitle", resourceCulture);
            }
        }

        internal static string GroupFooterLayoutPageTitle {
            get {
                return ResourceManager.GetString("GroupFooterLayoutPageTitle", resourceCulture);
            }
        }

        internal static string GroupFooterLayoutTitle {
            get {
                return ResourceManager.GetString("GroupFooterLayoutTitle", resourceCulture);
            }
        }

        internal static string InsertNewColumn {
            get {
                return ResourceManager.GetString("InsertNewColumn", resourceCulture);
            }
        }

        internal static string KeepSectionOnSinglePage {
            get {
                return ResourceManager.GetString("KeepSectionOnSinglePage", resourceCulture);
            }
        }

        internal static string PrintAtBottom {
            get {
                return ResourceManager.GetString("PrintAtBottom", resourceCulture);
            }
        }

        internal static string SectionHeightLabel {
            get {
                return ResourceManager.GetString("SectionHeightLabel", resourceCulture);
            }
        }

        internal static string UseColumnLayout {
            get {
                return ResourceManager.GetString("UseColumnLayout", resourceCulture);
            }
        }
    }
}
