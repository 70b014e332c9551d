namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts of the flat group editor.
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class FlatGroupEditorResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FlatGroupEditorResources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.FlatGroupEditorResources", typeof(FlatGroupEditorResources).Assembly);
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

        internal static global::System.Drawing.Bitmap ColGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ColGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap HorizontalMode {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HorizontalMode", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap RowGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("RowGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap VerticalMode {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("VerticalMode", resourceCulture);
            }
        }

        internal static string ColumnGroups {
            get {
                return ResourceManager.GetString("ColumnGroups", resourceCulture);
            }
        }

        internal static string HorizontalModeTooltip {
            get {
                return ResourceManager.GetString("HorizontalModeTooltip", resourceCulture);
            }
        }

        internal static string RowGroups {
            get {
                return ResourceManager.GetString("RowGroups", resourceCulture);
            }
        }

        internal static string VerticalModeTooltip {
            get {
                return ResourceManager.GetString("VerticalModeTooltip", resourceCulture);
            }
        }
    }
}
