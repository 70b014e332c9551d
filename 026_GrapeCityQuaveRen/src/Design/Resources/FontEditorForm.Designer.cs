namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Texts of the page designer's font dialog (DdrDesigner/Tools/FontEditorForm.cs).
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class FontEditorForm {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FontEditorForm() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.FontEditorForm", typeof(FontEditorForm).Assembly);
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

        internal static string BtnCancelText {
            get {
                return ResourceManager.GetString("BtnCancelText", resourceCulture);
            }
        }

        internal static string BtnOkText {
            get {
                return ResourceManager.GetString("BtnOkText", resourceCulture);
            }
        }

        internal static string FormText {
            get {
                return ResourceManager.GetString("FormText", resourceCulture);
            }
        }

        internal static string LblFamilyText {
            get {
                return ResourceManager.GetString("LblFamilyText", resourceCulture);
            }
        }

        internal static string LblFontPreviewText {
            get {
                return ResourceManager.GetString("LblFontPreviewText", resourceCulture);
            }
        }

        internal static string LblSizeText {
            get {
                return ResourceManager.GetString("LblSizeText", resourceCulture);
            }
        }

        internal static string LblStyleText {
            get {
                return ResourceManager.GetString("LblStyleText", resourceCulture);
            }
        }

        internal static string LblWeightText {
            get {
                return ResourceManager.GetString("LblWeightText", resourceCulture);
            }
        }
    }
}
