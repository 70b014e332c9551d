namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MatrixSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MatrixSmartPanel() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.MatrixSmartPanel", typeof(MatrixSmartPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cell.
        /// </summary>
        internal static string CellElementName {
            get {
                return ResourceManager.GetString("CellElementName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cell.
        /// </summary>
        internal static string CellElementOutput {
            get {
                return ResourceManager.GetString("CellElementOutput", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Column_Groups_16 {
            get {
                object obj = ResourceManager.GetObject("Column_Groups_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Column_Groups_32 {
            get {
                object obj = ResourceManager.GetObject("Column_Groups_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Column_Groups_Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Column_Groups_Visibility_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Data_Output_16 {
            get {
                object obj = ResourceManager.GetObject("Data_Output_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Data_Output_32 {
            get {
                object obj = ResourceManager.GetObject("Data_Output_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document Map properties.
        /// </summary>
        internal static string DocumentMapProperties {
            get {
                return ResourceManager.GetString("DocumentMapProperties", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Filters_16 {
            get {
                object obj = ResourceManager.GetObject("Filters_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Filters_32 {
            get {
                object obj = ResourceManager.GetObject("Filters_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fit matrix on a single page.
        /// </summary>
        internal static string FitMatrixOnSinglePage {
            get {
                return ResourceManager.GetString("FitMatrixOnSinglePage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Display groups before row headers.
        /// </summary>
        internal static string GroupsBeforeRowHeaders {
            get {
                return ResourceManager.GetString("GroupsBeforeRowHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert a page break after this matrix.
        /// </summary>
        internal static string InsertPageBreakAfterMatrix {
            get {
                return ResourceManager.GetString("InsertPageBreakAfterMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert a page break before this matrix.
        /// </summary>
        internal static string InsertPageBreakBeforeMatrix {
            get {
                return ResourceManager.GetString("InsertPageBreakBeforeMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Left to right.
        /// </summary>
        internal static string LeftToRight {
            get {
                return ResourceManager.GetString("LeftToRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data Output.
        /// </summary>
        internal static string MatrixColumnGroupsDataOutputPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsDataOutputPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixColumnGroupsFiltersPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsFiltersPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General.
        /// </summary>
        internal static string MatrixColumnGroupsGeneralPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsGeneralPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Matrix Column Groups.
        /// </summary>
        internal static string MatrixColumnGroupsPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Column groups.
        /// </summary>
        internal static string MatrixColumnGroupsPageTitleName {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sorting.
        /// </summary>
        internal static string MatrixColumnGroupsSortingPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsSortingPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility.
        /// </summary>
        internal static string MatrixColumnGroupsVisibilityPageTitle {
            get {
                return ResourceManager.GetString("MatrixColumnGroupsVisibilityPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Repeat headers on each page until group content fills the page.
        /// </summary>
        internal static string MatrixColumnsExpand {
            get {
                return ResourceManager.GetString("MatrixColumnsExpand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data Output.
        /// </summary>
        internal static string MatrixDataOutputPageTitle {
            get {
                return ResourceManager.GetString("MatrixDataOutputPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data.
        /// </summary>
        internal static string MatrixDataOutputPageTitleName {
            get {
                return ResourceManager.GetString("MatrixDataOutputPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixFilterPageTitle {
            get {
                return ResourceManager.GetString("MatrixFilterPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixFilterPageTitleName {
            get {
                return ResourceManager.GetString("MatrixFilterPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General.
        /// </summary>
        internal static string MatrixGeneralPageTitle {
            get {
                return ResourceManager.GetString("MatrixGeneralPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General.
        /// </summary>
        internal static string MatrixGeneralPageTitleName {
            get {
                return ResourceManager.GetString("MatrixGeneralPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Home.
        /// </summary>
        internal static string MatrixHomePageTitle {
            get {
                return ResourceManager.GetString("MatrixHomePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Navigation.
        /// </summary>
        internal static string MatrixNavigationPageTitle {
            get {
                return ResourceManager.GetString("MatrixNavigationPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Navigation.
        /// </summary>
        internal static string MatrixNavigationPageTitleName {
            get {
                return ResourceManager.GetString("MatrixNavigationPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data Output.
        /// </summary>
        internal static string MatrixRowGroupsDataOutputPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsDataOutputPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixRowGroupsFiltersPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsFiltersPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General.
        /// </summary>
        internal static string MatrixRowGroupsGeneralPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsGeneralPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Layout.
        /// </summary>
        internal static string MatrixRowGroupsLayoutPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsLayoutPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Matrix Row Groups.
        /// </summary>
        internal static string MatrixRowGroupsPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row groups.
        /// </summary>
        internal static string MatrixRowGroupsPageTitleName {
            get {
                return ResourceManager.GetString("MatrixRowGroupsPageTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sorting.
        /// </summary>
        internal static string MatrixRowGroupsSortingPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsSortingPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility.
        /// </summary>
        internal static string MatrixRowGroupsVisibilityPageTitle {
            get {
                return ResourceManager.GetString("MatrixRowGroupsVisibilityPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Column Groups.
        /// </summary>
        internal static string MatrixSmartPanelColumnGroupsSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelColumnGroupsSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Column Groups.
        /// </summary>
        internal static string MatrixSmartPanelColumnGroupsTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelColumnGroupsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data Output.
        /// </summary>
        internal static string MatrixSmartPanelDataOutputSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelDataOutputSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data.
        /// </summary>
        internal static string MatrixSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixSmartPanelFiltersSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelFiltersSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filters.
        /// </summary>
        internal static string MatrixSmartPanelFiltersTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelFiltersTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Matrix Properties.
        /// </summary>
        internal static string MatrixSmartPanelGeneralSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelGeneralSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General.
        /// </summary>
        internal static string MatrixSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Matrix Properties.
        /// </summary>
        internal static string MatrixSmartPanelNavigationSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelNavigationSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Navigation.
        /// </summary>
        internal static string MatrixSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelNavigationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row Groups.
        /// </summary>
        internal static string MatrixSmartPanelRowGroupsSubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelRowGroupsSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row Groups.
        /// </summary>
        internal static string MatrixSmartPanelRowGroupsTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelRowGroupsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Matrix Properties.
        /// </summary>
        internal static string MatrixSmartPanelVisibilitySubtitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelVisibilitySubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility.
        /// </summary>
        internal static string MatrixSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("MatrixSmartPanelVisibilityTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility.
        /// </summary>
        internal static string MatrixVisibilityPageTitle {
            get {
                return ResourceManager.GetString("MatrixVisibilityPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Visibility.
        /// </summary>
        internal static string MatrixVisibilityPageTitleName {
            get {
                return ResourceManager.GetString("MatrixVisibilityPageTitleName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Navigation_16 {
            get {
                object obj = ResourceManager.GetObject("Navigation_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Navigation_32 {
            get {
                object obj = ResourceManager.GetObject("Navigation_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Right to left.
        /// </summary>
        internal static string RightToLeft {
            get {
                return ResourceManager.GetString("RightToLeft", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Row_Groups_16 {
            get {
                object obj = ResourceManager.GetObject("Row_Groups_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Row_Groups_32 {
            get {
                object obj = ResourceManager.GetObject("Row_Groups_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Row_Groups_Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Row_Groups_Visibility_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Visibility_32 {
            get {
                object obj = ResourceManager.GetObject("Visibility_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
