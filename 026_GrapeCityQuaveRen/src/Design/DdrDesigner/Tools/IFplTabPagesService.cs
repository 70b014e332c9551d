/*
 * Manages tabs by index: add, remove and select tabs, and observe changes to the selected tab.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal interface IFplTabPagesService
    {
        void AddNewTab();
        void RemoveTab(int index);
        void SelectTab(int index);

        int SelectedTabIndex { get; }
        event EventHandler SelectedTabIndexChanged;
    }
}
