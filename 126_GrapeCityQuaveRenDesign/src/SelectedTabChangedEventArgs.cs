/*
 * Event data carrying the designer tab that became current when the selected tab changed; the tab
 * is fixed at construction.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    internal class SelectedTabChangedEventArgs: EventArgs
    {
        private readonly DesignerTab _currentTab;

        public SelectedTabChangedEventArgs(DesignerTab currentTab)
        {
            _currentTab = currentTab;
        }

        public DesignerTab CurrentTab
        {
            get { return _currentTab; }
        }
    }
}
