/*
 * Builds WinForms editing controls for a custom report item's grouping and sorting settings. The
 * group editors wrap the grouping together with its owning item in a GroupingWrapper and seed a
 * default group name from the item's name, while the sorting editor receives a provider that holds
 * the owner and its sort collection.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// Factory for widgets
    /// </summary>
    public static class DesignerActionContainersFactory
    {
        public static Control CreateGroupsEditor(IServiceProvider serviceProvider, Grouping groupping, CustomReportItem reportItem)
        {
            var grpEditor = new GeneralGroupsEditor(serviceProvider, new GroupingWrapper(groupping, reportItem), true, true);
            // An item named Chart1 gives the initial group name Chart1_Detail_Group.
            grpEditor.SetInitialGroupName(String.Format(CultureInfo.InvariantCulture, "{0}_Detail_Group", reportItem.Name));
            return grpEditor;
        }

        public static Control CreateGroupsEditor(IServiceProvider serviceProvider, Grouping groupping, CustomReportItem reportItem, string caption)
        {
            // Same as the other overload, except the caption string takes the place of the first
            // boolean flag.
            var grpEditor = new GeneralGroupsEditor(serviceProvider, new GroupingWrapper(groupping, reportItem), caption, true);
            grpEditor.SetInitialGroupName(String.Format(CultureInfo.InvariantCulture, "{0}_Detail_Group", reportItem.Name));
            return grpEditor;
        }

        public static Control CreateSortingEditor(IServiceProvider serviceProvider, SortByCollection sortingCollection, CustomReportItem reportItem)
        {
            // Both properties are set before the provider is handed to the editor's constructor.
            var provider = new SortingPropertyProvider() { Owner = reportItem, Sorting = sortingCollection };
            return new SortingEditor(serviceProvider, provider);
        }

        public interface IGroupsEditor
        {
            void SetGridHeight(int height);
        }
    }
}
