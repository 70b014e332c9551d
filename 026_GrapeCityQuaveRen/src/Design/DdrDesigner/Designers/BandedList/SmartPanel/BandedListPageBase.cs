/*
 * Common base for banded-list smart-panel pages that captures the designer, its
 * BandedListComponent and a PropertyItemProvider for the designer's component at construction. By
 * default it also attaches a vertical StackLayoutManager that is disposed with the page. Derived
 * pages read these through protected properties and can call RaiseComponentChanged to notify the
 * designer host.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal class BandedListPageBase : DesignerActionPage
    {
        private readonly BandedListDesigner _bandedListDesigner;
        private readonly BandedListComponent _bandedList;
        private readonly PropertyItemProvider _properties;

        protected BandedListPageBase(BandedListDesigner bandedListDesigner, string panelName)
            : this(bandedListDesigner, true, panelName)
        {
        }

        /// <summary>
        /// bandedListDesigner and its Component are dereferenced here, so neither may be null.
        /// </summary>
        protected BandedListPageBase(BandedListDesigner bandedListDesigner, bool useStackLayoutManager,
                                   string panelName)
            : base(bandedListDesigner.Component.Site, panelName)
        {
            _bandedListDesigner = bandedListDesigner;
            _bandedList = bandedListDesigner.BandedListComponent;
            _properties = PropertyItemProvider.Create(bandedListDesigner.Component);
            if (useStackLayoutManager)
            {
                var stackLayoutManager = new StackLayoutManager(this, ServiceProvider);
                stackLayoutManager.Direction = StackLayoutDirection.Vertical;
                ComponentsToDispose.Add(stackLayoutManager);
            }
        }

        protected BandedListComponent BandedListComponent
        {
            get { return _bandedList; }
        }

        protected CustomReportItem ReportItem
        {
            // Read through the component on each access, so it reflects the component's current
            // CustomReportItem.
            get { return _bandedList.CustomReportItem; }
        }

        protected BandedListDesigner BandedListDesigner
        {
            get { return _bandedListDesigner; }
        }

        protected PropertyItemProvider Properties
        {
            get { return _properties; }
        }

        protected void RaiseComponentChanged()
        {
            // Returns without notifying when the component is unsited or the site offers no
            // IComponentChangeService; the null member and values mark a change to the component
            // as a whole.
            if (_bandedListDesigner.Component != null && _bandedListDesigner.Component.Site != null)
            {
                var changeService =
                    _bandedListDesigner.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService != null)
                {
                    changeService.OnComponentChanged(_bandedListDesigner.Component, null, null, null);
                }
            }
        }
    }
}
