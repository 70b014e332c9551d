namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts of the group editor (its commands, menus and orientation button).
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class GroupEditorResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal GroupEditorResources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.GroupEditorResources", typeof(GroupEditorResources).Assembly);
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

        internal static global::System.Drawing.Bitmap AddGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AddGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap AddGroupLight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AddGroupLight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ColGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ColGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap DeleteGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DeleteGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap DeleteGroupLight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DeleteGroupLight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap EditGroup {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EditGroup", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap EditGroupLight {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EditGroupLight", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Group {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Group", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupAfter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupAfter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupBefore {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupBefore", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupChild {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupChild", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupParent {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupParent", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupRowAfter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupRowAfter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupRowBefore {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupRowBefore", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupRowChild {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupRowChild", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap GroupRowParent {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GroupRowParent", resourceCulture);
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

        internal static global::System.Drawing.Bitmap Total {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Total", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap TotalAfter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TotalAfter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap TotalBefore {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TotalBefore", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap TotalRowAfter {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TotalRowAfter", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap TotalRowBefore {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TotalRowBefore", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap VerticalMode {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("VerticalMode", resourceCulture);
            }
        }

        internal static string AddCommandToolTip {
            get {
                return ResourceManager.GetString("AddCommandToolTip", resourceCulture);
            }
        }

        internal static string AddGroupAfter {
            get {
                return ResourceManager.GetString("AddGroupAfter", resourceCulture);
            }
        }

        internal static string AddGroupBefore {
            get {
                return ResourceManager.GetString("AddGroupBefore", resourceCulture);
            }
        }

        internal static string AddGroupChild {
            get {
                return ResourceManager.GetString("AddGroupChild", resourceCulture);
            }
        }

        internal static string AddGroupLeft {
            get {
                return ResourceManager.GetString("AddGroupLeft", resourceCulture);
            }
        }

        internal static string AddGroupMenuItem {
            get {
                return ResourceManager.GetString("AddGroupMenuItem", resourceCulture);
            }
        }

        internal static string AddGroupParent {
            get {
                return ResourceManager.GetString("AddGroupParent", resourceCulture);
            }
        }

        internal static string AddGroupRight {
            get {
                return ResourceManager.GetString("AddGroupRight", resourceCulture);
            }
        }

        internal static string AddTotalAfter {
            get {
                return ResourceManager.GetString("AddTotalAfter", resourceCulture);
            }
        }

        internal static string AddTotalBefore {
            get {
                return ResourceManager.GetString("AddTotalBefore", resourceCulture);
            }
        }

        internal static string AddTotalMenuItem {
            get {
                return ResourceManager.GetString("AddTotalMenuItem", resourceCulture);
            }
        }

        internal static string DeleteCommandToolTip {
            get {
                return ResourceManager.GetString("DeleteCommandToolTip", resourceCulture);
            }
        }

        internal static string GroupEditor_Column_Groups {
            get {
                return ResourceManager.GetString("GroupEditor_Column_Groups", resourceCulture);
            }
        }

        internal static string GroupEditor_Row_Groups {
            get {
                return ResourceManager.GetString("GroupEditor_Row_Groups", resourceCulture);
            }
        }

        internal static string SwitchToHorizontalMode {
            get {
                return ResourceManager.GetString("SwitchToHorizontalMode", resourceCulture);
            }
        }

        internal static string SwitchToVerticalMode {
            get {
                return ResourceManager.GetString("SwitchToVerticalMode", resourceCulture);
            }
        }
    }
}
