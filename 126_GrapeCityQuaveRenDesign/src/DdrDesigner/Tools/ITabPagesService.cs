using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// This service is needed to prevent dependency TextLink => TextEditor => UI.
    /// </summary>
    internal interface ITabPagesService
    {
        /// <summary>
        /// Keeps tab handling apart so text editing code does not depend on UI types.
        /// </summary>
        void AddNewTab();
        void RemoveTab(int index);
        void SelectTab(int index);
        /// <summary>
        /// Tab indexes are zero-based positions; SelectedTabIndexChanged follows selection changes.
        /// </summary>
        int SelectedTabIndex { get; }
        event EventHandler SelectedTabIndexChanged;
        event EventHandler TabClicked;
        void Update();
    }
}
